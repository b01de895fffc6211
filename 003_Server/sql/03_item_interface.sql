-- Database `item_interface`, the editing copy of the manufacture tables. The code only counts
-- manufactured items (Engines/Manufacture/ItemDropTimer.cs) and renumbers ids
-- (Misc/ManufactureIDFixer.cs, off by default); Misc/RezeptFixer.cs writes updates of rezepte
-- into a file.
USE item_interface;

CREATE TABLE IF NOT EXISTS herstellung (
	her_herstellungsid SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	ressourcen VARCHAR(255),
	anzahl_hergestellt INT UNSIGNED NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS container (
	container_herstellung_id SMALLINT UNSIGNED NOT NULL
);

CREATE TABLE IF NOT EXISTS werkzeuge (
	wer_herstellungsid SMALLINT UNSIGNED NOT NULL
);

CREATE TABLE IF NOT EXISTS herstellung_profession (
	herstellungsid SMALLINT UNSIGNED NOT NULL
);

CREATE TABLE IF NOT EXISTS herstellung_voelker (
	hv_herstellungsid SMALLINT UNSIGNED NOT NULL
);

CREATE TABLE IF NOT EXISTS endprodukte (
	end_herstellungsid SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	klassenname VARCHAR(64) NOT NULL,
	int_0 INT,
	int_1 INT,
	int_2 INT,
	int_3 INT,
	int_4 INT,
	int_5 INT,
	int_6 INT,
	int_7 INT,
	int_8 INT,
	int_9 INT,
	int_10 INT
);

CREATE TABLE IF NOT EXISTS rezepte (
	rezeptid SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	text TEXT NOT NULL
);
