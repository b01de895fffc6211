-- Database `logdb`: the log tables. ME/Logging/* writes them with INSERT DELAYED, which MariaDB
-- accepts only on MyISAM tables. A failed log insert logs an error, which inserts again, so every
-- column that a logger names must exist.
USE logdb;

-- AccountLog.cs, CharLog (charlog.cs), CoreLog (corelog.cs), OtherLog.cs, ErrorLog.2.cs.
-- service is 'server' or 'core', a LoggingService name (CharLog) or its number (ErrorLog.2).
CREATE TABLE IF NOT EXISTS me_logs (
	testserver TINYINT UNSIGNED,
	zeit DATETIME,
	service VARCHAR(16),
	typ INT,
	accountid SMALLINT UNSIGNED,
	charid SMALLINT UNSIGNED,
	charname VARCHAR(64),
	x INT,
	y INT,
	z INT,
	map INT,
	ipext VARCHAR(45),
	ipint VARCHAR(45),
	port INT,
	meldung TEXT,
	spezial TEXT
) ENGINE=MyISAM;

-- errorlog.cs (the copy of ErrorLog left out of the build)
CREATE TABLE IF NOT EXISTS me_errors (
	testserver TINYINT UNSIGNED,
	zeit DATETIME,
	service VARCHAR(16),
	typ INT,
	meldung TEXT,
	spezial TEXT
) ENGINE=MyISAM;

-- ItemLog.cs
CREATE TABLE IF NOT EXISTS item_log (
	type INT,
	item_serial_1 INT,
	item_serial_2 INT,
	char_charid_1 SMALLINT UNSIGNED,
	char_charid_2 SMALLINT UNSIGNED,
	npc_ident INT,
	x INT,
	y INT,
	z INT,
	map INT,
	zeit DATETIME,
	item_1_root_serial INT,
	item_1_parent_serial INT,
	item_1_amount INT
) ENGINE=MyISAM;
