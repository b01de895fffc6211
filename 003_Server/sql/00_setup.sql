-- Server settings, databases and the user named in ME/Database/Database.cs.
-- run.sh loads every file of this folder on each start, so all statements may run again.

-- The code groups by non-aggregated columns, quotes numbers, writes 14-digit timestamps into
-- date columns and escapes with backslashes: the non-strict mode the old MySQL had.
SET GLOBAL sql_mode = 'NO_ENGINE_SUBSTITUTION';

CREATE DATABASE IF NOT EXISTS server;
CREATE DATABASE IF NOT EXISTS logdb;
CREATE DATABASE IF NOT EXISTS item_interface;

CREATE USER IF NOT EXISTS 'user'@'localhost' IDENTIFIED BY 'password';
GRANT ALL PRIVILEGES ON server.* TO 'user'@'localhost';
GRANT ALL PRIVILEGES ON logdb.* TO 'user'@'localhost';
GRANT ALL PRIVILEGES ON item_interface.* TO 'user'@'localhost';
