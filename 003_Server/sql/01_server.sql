-- Database `server`, the default database of the connection string (ME/Database/Database.cs).
-- The code unboxes the values it reads with exact casts, so each column has the type that
-- MySql.Data returns for that cast: SMALLINT UNSIGNED -> ushort, TINYINT UNSIGNED -> byte,
-- TINYINT -> sbyte, INT UNSIGNED -> uint, INT -> int, BIGINT -> long, BIGINT UNSIGNED -> ulong,
-- DOUBLE -> double, FLOAT -> float, DECIMAL -> decimal, DATETIME -> DateTime.
USE server;

-- Accounting/Account.cs, Accounting/Accounts.cs, BanCommand, ResetOTs, MakeQIGump
CREATE TABLE IF NOT EXISTS accounts (
	accountID SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	name VARCHAR(64) NOT NULL,
	password VARCHAR(64) NOT NULL,
	gs_AccessLevel VARCHAR(32),
	gs_LastLogin DATETIME,
	gs_TotalGameTime BIGINT,
	gs_OTWeek INT UNSIGNED,
	gs_BadLogins TINYINT UNSIGNED,
	gs_Block TINYINT UNSIGNED,
	rank TINYINT UNSIGNED
);

-- Mobiles/PlayerMobile.cs (DBSync reads the columns by position), Account.cs, Help/*,
-- TeleportCommands, BanCommand, StartrezeptFixCommand
CREATE TABLE IF NOT EXISTS chars (
	charid SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	serial INT NOT NULL,
	name VARCHAR(64) NOT NULL,
	titel VARCHAR(64) NOT NULL,
	accountid SMALLINT UNSIGNED NOT NULL,
	aktiviert TINYINT UNSIGNED NOT NULL,
	testserver TINYINT UNSIGNED NOT NULL,
	block TINYINT UNSIGNED NOT NULL,
	jailed TINYINT UNSIGNED NOT NULL,
	accesslevel VARCHAR(32) NOT NULL,
	chartype VARCHAR(32) NOT NULL,
	volk TINYINT UNSIGNED NOT NULL,
	geschlecht VARCHAR(16) NOT NULL,
	rp_alter SMALLINT UNSIGNED NOT NULL,
	hautfarbe INT NOT NULL,
	profession_1 SMALLINT UNSIGNED NOT NULL,
	professionsstufe_1 TINYINT UNSIGNED NOT NULL,
	profession_2 SMALLINT UNSIGNED,
	professionsstufe_2 TINYINT UNSIGNED,
	profession_3 SMALLINT UNSIGNED,
	professionsstufe_3 TINYINT UNSIGNED,
	vergebene_ausbilderpunkte SMALLINT UNSIGNED NOT NULL,
	verfuegbare_ausbilderpunkte TINYINT UNSIGNED NOT NULL,
	letzter_ausbildungszeitpunkt DATETIME NOT NULL,
	level TINYINT UNSIGNED NOT NULL,
	xp INT UNSIGNED NOT NULL,
	leben TINYINT UNSIGNED NOT NULL,
	forschungspunkte TINYINT UNSIGNED NOT NULL,
	dyn_profil TEXT NOT NULL,
	fix_profil TEXT NOT NULL,
	klugheit TINYINT UNSIGNED NOT NULL,
	intuition TINYINT UNSIGNED NOT NULL,
	fingerfertigkeit TINYINT UNSIGNED NOT NULL,
	gewandtheit TINYINT UNSIGNED NOT NULL,
	konstitution TINYINT UNSIGNED NOT NULL,
	koerperkraft TINYINT UNSIGNED NOT NULL,
	fernkampf TINYINT UNSIGNED NOT NULL,
	klingenwaffen TINYINT UNSIGNED NOT NULL,
	schaftwaffen TINYINT UNSIGNED NOT NULL,
	stangenwaffen TINYINT UNSIGNED NOT NULL,
	waffenlos TINYINT UNSIGNED NOT NULL,
	parieren TINYINT UNSIGNED NOT NULL,
	taktik TINYINT UNSIGNED NOT NULL,
	waffenkunde TINYINT UNSIGNED NOT NULL,
	ruestungskunde TINYINT UNSIGNED NOT NULL,
	alchemie TINYINT UNSIGNED NOT NULL,
	giftkunde TINYINT UNSIGNED NOT NULL,
	pflanzenkraeuterkunde TINYINT UNSIGNED NOT NULL,
	anatomie TINYINT UNSIGNED NOT NULL,
	identifizieren TINYINT UNSIGNED NOT NULL,
	stofflederkunde TINYINT UNSIGNED NOT NULL,
	lebensmittelkunde TINYINT UNSIGNED NOT NULL,
	werkzeugkunde TINYINT UNSIGNED NOT NULL,
	forstwirtschaft TINYINT UNSIGNED NOT NULL,
	tierzucht TINYINT UNSIGNED NOT NULL,
	naturkunde TINYINT UNSIGNED NOT NULL,
	ackerbau TINYINT UNSIGNED NOT NULL,
	orientierung TINYINT UNSIGNED NOT NULL,
	fischen TINYINT UNSIGNED NOT NULL,
	tierehueten TINYINT UNSIGNED NOT NULL,
	spurenlesen TINYINT UNSIGNED NOT NULL,
	finden TINYINT UNSIGNED NOT NULL,
	verstecken TINYINT UNSIGNED NOT NULL,
	schleichen TINYINT UNSIGNED NOT NULL,
	spezialfertigkeit TINYINT UNSIGNED NOT NULL,
	kartographie TINYINT UNSIGNED NOT NULL,
	schreibenzeichnen TINYINT UNSIGNED NOT NULL,
	musizieren TINYINT UNSIGNED NOT NULL,
	kunstfertigkeit TINYINT UNSIGNED NOT NULL,
	schmecken TINYINT UNSIGNED NOT NULL,
	heilen TINYINT UNSIGNED NOT NULL,
	heilentiere TINYINT UNSIGNED NOT NULL,
	schloesserknacken TINYINT UNSIGNED NOT NULL,
	taschendiebstahl TINYINT UNSIGNED NOT NULL,
	durchsuchen TINYINT UNSIGNED NOT NULL,
	schmieden TINYINT UNSIGNED NOT NULL,
	bergbau TINYINT UNSIGNED NOT NULL,
	schneidern TINYINT UNSIGNED NOT NULL,
	steinbearbeitung TINYINT UNSIGNED NOT NULL,
	feinwerken TINYINT UNSIGNED NOT NULL,
	holzbearbeitung TINYINT UNSIGNED NOT NULL,
	kochenbacken TINYINT UNSIGNED NOT NULL,
	gravieren TINYINT UNSIGNED NOT NULL,
	holzfaellen TINYINT UNSIGNED NOT NULL,
	entschaerfen TINYINT UNSIGNED NOT NULL,
	tierezaehmen TINYINT UNSIGNED NOT NULL,
	accessflags BIGINT UNSIGNED NOT NULL,
	bodyid SMALLINT UNSIGNED NOT NULL,
	professionssteigerungspunkte TINYINT UNSIGNED NOT NULL,
	haare INT NOT NULL,
	bart INT NOT NULL,
	haarfarbe INT NOT NULL,
	bartfarbe INT NOT NULL
);

-- PlayerMobile (start recipes, CanGetSpecialXPFor), Instruction, AlleAnleitungenCommand,
-- StartrezeptFixCommand, BaseCategorizedAddGump.2. Rows may repeat (inserted without a check).
CREATE TABLE IF NOT EXISTS chars_rezepte (
	charid SMALLINT UNSIGNED NOT NULL,
	rezeptid SMALLINT UNSIGNED NOT NULL,
	benutzt INT UNSIGNED NOT NULL DEFAULT 0,
	letzte_benutzung DATETIME
);

-- Education/LearningHandler, PlayerMobile.GetEducationUnitCountFor
CREATE TABLE IF NOT EXISTS ausbildungseinheiten (
	charid SMALLINT UNSIGNED NOT NULL,
	profession SMALLINT UNSIGNED NOT NULL,
	lerneinheiten TINYINT UNSIGNED NOT NULL,
	PRIMARY KEY (charid, profession)
);

-- PlayerMobile.RaiseProfessionLevel reads `{PeopleID}_max` where `{PeopleID}_mw` is set, so
-- there is one pair per people id (0 to 12).
CREATE TABLE IF NOT EXISTS professionen (
	id SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	0_max TINYINT UNSIGNED, 0_mw TINYINT UNSIGNED,
	1_max TINYINT UNSIGNED, 1_mw TINYINT UNSIGNED,
	2_max TINYINT UNSIGNED, 2_mw TINYINT UNSIGNED,
	3_max TINYINT UNSIGNED, 3_mw TINYINT UNSIGNED,
	4_max TINYINT UNSIGNED, 4_mw TINYINT UNSIGNED,
	5_max TINYINT UNSIGNED, 5_mw TINYINT UNSIGNED,
	6_max TINYINT UNSIGNED, 6_mw TINYINT UNSIGNED,
	7_max TINYINT UNSIGNED, 7_mw TINYINT UNSIGNED,
	8_max TINYINT UNSIGNED, 8_mw TINYINT UNSIGNED,
	9_max TINYINT UNSIGNED, 9_mw TINYINT UNSIGNED,
	10_max TINYINT UNSIGNED, 10_mw TINYINT UNSIGNED,
	11_max TINYINT UNSIGNED, 11_mw TINYINT UNSIGNED,
	12_max TINYINT UNSIGNED, 12_mw TINYINT UNSIGNED
);

-- Skill.cs (SkillInfo reads one row per skill id; without a row it uses 0 and logs an error)
CREATE TABLE IF NOT EXISTS skills (
	id TINYINT UNSIGNED NOT NULL PRIMARY KEY,
	kl_mod DOUBLE NOT NULL,
	ko_mod DOUBLE NOT NULL,
	kk_mod DOUBLE NOT NULL,
	in_mod DOUBLE NOT NULL,
	ff_mod DOUBLE NOT NULL,
	ge_mod DOUBLE NOT NULL
);

-- ME/Network/MACAddress.cs
CREATE TABLE IF NOT EXISTS banned_macs (
	address BIGINT NOT NULL PRIMARY KEY
);

-- ME/Database/DatabaseAliveThread.cs: the database counts as alive again once this holds a row.
CREATE TABLE IF NOT EXISTS stats (
	id TINYINT UNSIGNED NOT NULL PRIMARY KEY
);
INSERT IGNORE INTO stats (id) VALUES (1);

-- Help/SpielerGump, SpielerPageVerwaltung, GmPageVerwaltung, GMPG, GMPageDetail, GMCaseDetail,
-- TicketReader. SpielerGump writes call_type as 1, 2 or 3 (Allgemein, Technik, Quest), which
-- the enum stores as its 1st, 2nd and 3rd member, the codes that the readers filter on.
CREATE TABLE IF NOT EXISTS calls (
	callid INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
	charid SMALLINT UNSIGNED NOT NULL,
	charid_accusator SMALLINT UNSIGNED,
	call_type ENUM('A', 'T', 'Q', 'HP', 'B') NOT NULL,
	call_time DATETIME NOT NULL,
	message VARCHAR(255) NOT NULL,
	comment VARCHAR(255),
	responsible INT,
	x SMALLINT UNSIGNED,
	y SMALLINT UNSIGNED,
	z SMALLINT,
	map TINYINT UNSIGNED,
	status TINYINT UNSIGNED,
	visible TINYINT NOT NULL DEFAULT 1
);

-- Commands/AVCommand.cs
CREATE TABLE IF NOT EXISTS cases (
	charid SMALLINT UNSIGNED NOT NULL,
	accountid SMALLINT UNSIGNED NOT NULL,
	responsible SMALLINT UNSIGNED NOT NULL,
	case_type VARCHAR(8) NOT NULL,
	filed DATETIME NOT NULL,
	filed_by SMALLINT UNSIGNED NOT NULL,
	lastchangedby SMALLINT UNSIGNED NOT NULL,
	short_report TEXT NOT NULL
);

-- Gumps/MakeQIGump.cs
CREATE TABLE IF NOT EXISTS quest_items (
	lastchanged DATETIME NOT NULL,
	lastchangedby SMALLINT UNSIGNED NOT NULL,
	name VARCHAR(255) NOT NULL,
	serial INT NOT NULL,
	grafikid INT NOT NULL,
	empfaenger INT NOT NULL,
	zeit DATETIME NOT NULL,
	gm SMALLINT UNSIGNED NOT NULL,
	erklaerung TEXT NOT NULL,
	authorisierender_gm SMALLINT UNSIGNED NOT NULL,
	authorisierung_zeitpunkt DATETIME NOT NULL,
	kommentar TEXT NOT NULL
);

-- Engines/HPCommunication (the shard homepage writes commands, the server runs and deletes them)
CREATE TABLE IF NOT EXISTS hp_commands (
	id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	testserver TINYINT UNSIGNED NOT NULL,
	ausfuehrungszeitpunkt DATETIME NOT NULL,
	befehl VARCHAR(64) NOT NULL,
	stringparam_0 VARCHAR(255),
	stringparam_1 VARCHAR(255),
	stringparam_2 VARCHAR(255),
	intparam_0 INT,
	intparam_1 INT,
	intparam_2 INT,
	intparam_3 INT,
	intparam_4 INT,
	floatparam_0 FLOAT,
	absender_account SMALLINT UNSIGNED NOT NULL DEFAULT 0
);

-- HPCommunication/HPCharUpdateThread.cs
CREATE TABLE IF NOT EXISTS charsonline (
	charid SMALLINT UNSIGNED NOT NULL,
	charname VARCHAR(64) NOT NULL,
	accountid SMALLINT UNSIGNED NOT NULL,
	server TINYINT UNSIGNED NOT NULL,
	x SMALLINT UNSIGNED NOT NULL,
	y SMALLINT UNSIGNED NOT NULL,
	z SMALLINT NOT NULL,
	map TINYINT UNSIGNED NOT NULL,
	region_id INT NOT NULL
);

-- HPCharUpdateThread.cs, HPCommunicationThread.cs (REPLACE INTO ... SET)
CREATE TABLE IF NOT EXISTS serverstatus (
	statusvariable TINYINT UNSIGNED NOT NULL,
	server TINYINT UNSIGNED NOT NULL,
	value INT NOT NULL,
	PRIMARY KEY (statusvariable, server)
);

-- Commands/AddDeathItem.cs, Engines/Death/DeathHandler.cs (by id 1..DeathItemPositionCount),
-- Death/ItemPlaceThread.cs
CREATE TABLE IF NOT EXISTS tod_item_positionen (
	id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
	x SMALLINT UNSIGNED NOT NULL,
	y SMALLINT UNSIGNED NOT NULL,
	z SMALLINT NOT NULL
);

-- Commands/AddDeathGate.cs, Death/ItemPlaceThread.cs
CREATE TABLE IF NOT EXISTS tod_portal_positionen (
	x SMALLINT UNSIGNED NOT NULL,
	y SMALLINT UNSIGNED NOT NULL,
	z SMALLINT NOT NULL
);

-- Commands/SpawnPunktCommand.cs
CREATE TABLE IF NOT EXISTS regionen_spawnpunkte (
	region_id INT NOT NULL,
	x SMALLINT UNSIGNED NOT NULL,
	y SMALLINT UNSIGNED NOT NULL,
	z SMALLINT NOT NULL,
	map TINYINT UNSIGNED NOT NULL,
	calculated DATETIME NOT NULL
);

-- Commands/EventChar.cs
CREATE TABLE IF NOT EXISTS eventchartemplates (
	id SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	templatename VARCHAR(64) NOT NULL,
	body INT NOT NULL,
	farbe INT NOT NULL,
	profession_1 SMALLINT UNSIGNED NOT NULL,
	professionsstufe_1 TINYINT UNSIGNED NOT NULL,
	profession_2 SMALLINT UNSIGNED NOT NULL,
	professionsstufe_2 TINYINT UNSIGNED NOT NULL,
	profession_3 SMALLINT UNSIGNED NOT NULL,
	professionsstufe_3 TINYINT UNSIGNED NOT NULL,
	titel VARCHAR(64) NOT NULL,
	defaultname VARCHAR(64) NOT NULL,
	fix_profil TEXT NOT NULL,
	dyn_profil TEXT NOT NULL,
	geschlecht VARCHAR(16) NOT NULL,
	volk TINYINT UNSIGNED NOT NULL
);

-- Commands/EventChar.cs
CREATE TABLE IF NOT EXISTS eventcharitems (
	templateid SMALLINT UNSIGNED NOT NULL,
	herstellungsid SMALLINT UNSIGNED NOT NULL,
	farbe INT NOT NULL,
	menge TINYINT UNSIGNED NOT NULL,
	equipped TINYINT UNSIGNED NOT NULL
);

-- Misc/StartItemCreator.cs, Commands/StartItemFixer.cs, ManufactureIDFixer
CREATE TABLE IF NOT EXISTS startitems (
	charid SMALLINT UNSIGNED NOT NULL,
	herstellungsid SMALLINT UNSIGNED NOT NULL,
	farbe INT NOT NULL,
	anzahl SMALLINT UNSIGNED NOT NULL,
	equipped TINYINT UNSIGNED NOT NULL
);

-- Items/Faerbebottich.cs
CREATE TABLE IF NOT EXISTS startitem_farben (
	farbe INT NOT NULL,
	bezeichnung VARCHAR(64) NOT NULL
);

-- Manufacture: MEAddCommand, ManufactureUtility, ResourceUtility, Instruction, Identifizieren,
-- BaseCategorizedAddGump.2, ManufactureOOCInfoGump, MESBBase, PalanthirWindowPackets, ...
CREATE TABLE IF NOT EXISTS herstellung (
	her_herstellungsid SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	kategorie SMALLINT UNSIGNED,
	ist_endprodukt TINYINT UNSIGNED NOT NULL,
	ist_werkzeug TINYINT UNSIGNED NOT NULL,
	ist_container TINYINT UNSIGNED,
	anzahl SMALLINT UNSIGNED NOT NULL,
	maximale_anzahl SMALLINT UNSIGNED,
	rezeptid SMALLINT UNSIGNED,
	bildid_1 INT NOT NULL,
	bildid_2 INT,
	bildid_3 INT,
	bildid_4 INT,
	name VARCHAR(255) NOT NULL,
	name_interface VARCHAR(255),
	beschreibung TEXT NOT NULL,
	geschlecht VARCHAR(16) NOT NULL,
	plural VARCHAR(255),
	farbe INT,
	gewicht INT UNSIGNED,
	volumen INT UNSIGNED,
	dauer SMALLINT UNSIGNED,
	geldwert INT UNSIGNED NOT NULL,
	sound_erfolg INT,
	sound_misserfolg INT,
	sound_dazwischen INT,
	skill_1 TINYINT UNSIGNED, skill_1_hoehe TINYINT UNSIGNED, skill_1_gewichtung TINYINT UNSIGNED,
	skill_2 TINYINT UNSIGNED, skill_2_hoehe TINYINT UNSIGNED, skill_2_gewichtung TINYINT UNSIGNED,
	skill_3 TINYINT UNSIGNED, skill_3_hoehe TINYINT UNSIGNED, skill_3_gewichtung TINYINT UNSIGNED,
	stat_1 TINYINT UNSIGNED, stat_1_hoehe TINYINT UNSIGNED, stat_1_gewichtung TINYINT UNSIGNED,
	stat_2 TINYINT UNSIGNED, stat_2_hoehe TINYINT UNSIGNED, stat_2_gewichtung TINYINT UNSIGNED,
	xp_klasse TINYINT UNSIGNED,
	werkzeug SMALLINT UNSIGNED NOT NULL,
	container SMALLINT UNSIGNED NOT NULL,
	freigeschalten TINYINT UNSIGNED,
	ressourcen VARCHAR(255)
);

-- Joined with herstellung by ManufactureUtility, ResourceUtility
CREATE TABLE IF NOT EXISTS xp_klassen (
	id TINYINT UNSIGNED NOT NULL PRIMARY KEY,
	min_xp SMALLINT UNSIGNED,
	max_xp SMALLINT UNSIGNED,
	einmalbonus_min SMALLINT UNSIGNED,
	einmalbonus_max SMALLINT UNSIGNED
);

-- Instruction, Identifizieren, ManufactureUtility, BaseCategorizedAddGump.2, ManufactureIDFixer
CREATE TABLE IF NOT EXISTS herstellung_profession (
	herstellungsid SMALLINT UNSIGNED NOT NULL,
	profession SMALLINT UNSIGNED NOT NULL,
	stufe TINYINT UNSIGNED NOT NULL
);

-- ManufactureUtility, BaseCategorizedAddGump.2, ManufactureIDFixer
CREATE TABLE IF NOT EXISTS herstellung_voelker (
	hv_herstellungsid SMALLINT UNSIGNED NOT NULL,
	hv_volkid TINYINT UNSIGNED NOT NULL
);

-- CategoryDataCache, BaseCategorizedAddGump.2
CREATE TABLE IF NOT EXISTS herstellung_kategorie (
	id SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	bezeichnung VARCHAR(255) NOT NULL,
	ebene_1 SMALLINT UNSIGNED NOT NULL,
	ebene_2 SMALLINT UNSIGNED,
	ebene_3 SMALLINT UNSIGNED,
	ebene_4 SMALLINT UNSIGNED,
	ebene_5 SMALLINT UNSIGNED,
	ebene_6 SMALLINT UNSIGNED
);

-- Lichtquelle, ChooseToolTarget, ManufactureUtility, ResourceUtility, BaseCategorizedAddGump.2,
-- ManufactureOOCInfoGump, ManufactureIDFixer
CREATE TABLE IF NOT EXISTS werkzeuge (
	wer_herstellungsid SMALLINT UNSIGNED NOT NULL,
	typ SMALLINT UNSIGNED NOT NULL
);

-- ManufactureUtility, ResourceUtility, ManufactureOOCInfoGump
CREATE TABLE IF NOT EXISTS werkzeug_typen (
	typ SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	werkzeug_name VARCHAR(64) NOT NULL,
	anim_id INT NOT NULL
);

-- ChooseContainerTarget, ManufactureUtility, BaseCategorizedAddGump.2, ManufactureOOCInfoGump,
-- ManufactureIDFixer
CREATE TABLE IF NOT EXISTS container (
	container_herstellung_id SMALLINT UNSIGNED NOT NULL,
	container_typ SMALLINT UNSIGNED NOT NULL
);

-- ManufactureOOCInfoGump
CREATE TABLE IF NOT EXISTS container_typen (
	container_typen_id SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	container_typen_name VARCHAR(64) NOT NULL
);

-- Resources/ResourceUtility.cs
CREATE TABLE IF NOT EXISTS rohstoffklassen_werkzeug_typen (
	rohstoffklasse TINYINT UNSIGNED NOT NULL,
	werkzeug_typ SMALLINT UNSIGNED NOT NULL
);

-- Targeting/ToolTarget.cs, ResourceUtility, Resources/RessourceList.cs, ManufactureIDFixer
CREATE TABLE IF NOT EXISTS rohstoffabbau (
	x SMALLINT UNSIGNED NOT NULL,
	y SMALLINT UNSIGNED NOT NULL,
	z SMALLINT NOT NULL,
	map TINYINT UNSIGNED NOT NULL,
	herstellungsid SMALLINT UNSIGNED NOT NULL,
	rohstoffklasse TINYINT UNSIGNED NOT NULL,
	verfuegbare_menge SMALLINT UNSIGNED NOT NULL,
	verfaellt DATETIME NOT NULL,
	letzter_abbau DATETIME NOT NULL
);

-- Manufacture/EndProduct.cs, Kriegsgeraet, ManufactureIDFixer
CREATE TABLE IF NOT EXISTS endprodukte (
	end_herstellungsid SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	klassenname VARCHAR(64) NOT NULL,
	string_0 VARCHAR(255),
	string_1 VARCHAR(255),
	string_2 VARCHAR(255),
	string_3 VARCHAR(255),
	string_4 VARCHAR(255),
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
	int_10 INT,
	float_0 FLOAT,
	float_1 FLOAT
);

-- Instruction, AnleitungCommand, AlleAnleitungenCommand, ManufactureOOCInfoGump
CREATE TABLE IF NOT EXISTS rezepte (
	rezeptid SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	name VARCHAR(255) NOT NULL,
	text TEXT NOT NULL,
	id_skill TINYINT UNSIGNED NOT NULL
);

-- Items/Kriegsgeraet.cs, Misc/WeaponSkillStatCache.cs
CREATE TABLE IF NOT EXISTS waffengattungen (
	id SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	waffenklasse TINYINT UNSIGNED NOT NULL,
	at_skill_1 TINYINT UNSIGNED, at_skill_1_hoehe TINYINT UNSIGNED, at_skill_1_gewichtung TINYINT UNSIGNED,
	at_skill_2 TINYINT UNSIGNED, at_skill_2_hoehe TINYINT UNSIGNED, at_skill_2_gewichtung TINYINT UNSIGNED,
	at_skill_3 TINYINT UNSIGNED, at_skill_3_hoehe TINYINT UNSIGNED, at_skill_3_gewichtung TINYINT UNSIGNED,
	pa_skill_1 TINYINT UNSIGNED, pa_skill_1_hoehe TINYINT UNSIGNED, pa_skill_1_gewichtung TINYINT UNSIGNED,
	pa_skill_2 TINYINT UNSIGNED, pa_skill_2_hoehe TINYINT UNSIGNED, pa_skill_2_gewichtung TINYINT UNSIGNED,
	pa_skill_3 TINYINT UNSIGNED, pa_skill_3_hoehe TINYINT UNSIGNED, pa_skill_3_gewichtung TINYINT UNSIGNED,
	s_skill_1 TINYINT UNSIGNED, s_skill_1_hoehe TINYINT UNSIGNED, s_skill_1_gewichtung TINYINT UNSIGNED,
	s_skill_2 TINYINT UNSIGNED, s_skill_2_hoehe TINYINT UNSIGNED, s_skill_2_gewichtung TINYINT UNSIGNED,
	s_skill_3 TINYINT UNSIGNED, s_skill_3_hoehe TINYINT UNSIGNED, s_skill_3_gewichtung TINYINT UNSIGNED,
	at_kl_hoehe TINYINT UNSIGNED, at_kl_gewichtung TINYINT UNSIGNED,
	at_in_hoehe TINYINT UNSIGNED, at_in_gewichtung TINYINT UNSIGNED,
	at_ff_hoehe TINYINT UNSIGNED, at_ff_gewichtung TINYINT UNSIGNED,
	at_ge_hoehe TINYINT UNSIGNED, at_ge_gewichtung TINYINT UNSIGNED,
	at_ko_hoehe TINYINT UNSIGNED, at_ko_gewichtung TINYINT UNSIGNED,
	at_kk_hoehe TINYINT UNSIGNED, at_kk_gewichtung TINYINT UNSIGNED,
	pa_kl_hoehe TINYINT UNSIGNED, pa_kl_gewichtung TINYINT UNSIGNED,
	pa_in_hoehe TINYINT UNSIGNED, pa_in_gewichtung TINYINT UNSIGNED,
	pa_ff_hoehe TINYINT UNSIGNED, pa_ff_gewichtung TINYINT UNSIGNED,
	pa_ge_hoehe TINYINT UNSIGNED, pa_ge_gewichtung TINYINT UNSIGNED,
	pa_ko_hoehe TINYINT UNSIGNED, pa_ko_gewichtung TINYINT UNSIGNED,
	pa_kk_hoehe TINYINT UNSIGNED, pa_kk_gewichtung TINYINT UNSIGNED,
	s_kl_hoehe TINYINT UNSIGNED, s_kl_gewichtung TINYINT UNSIGNED,
	s_in_hoehe TINYINT UNSIGNED, s_in_gewichtung TINYINT UNSIGNED,
	s_ff_hoehe TINYINT UNSIGNED, s_ff_gewichtung TINYINT UNSIGNED,
	s_ge_hoehe TINYINT UNSIGNED, s_ge_gewichtung TINYINT UNSIGNED,
	s_ko_hoehe TINYINT UNSIGNED, s_ko_gewichtung TINYINT UNSIGNED,
	s_kk_hoehe TINYINT UNSIGNED, s_kk_gewichtung TINYINT UNSIGNED
);

-- Misc/BaseNPCDBSyncBooster.cs (BaseNPC.DBSync reads the columns by position), AddNPCCommand,
-- Items/Spawnstein.cs
CREATE TABLE IF NOT EXISTS npc_type (
	id SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	name_interface VARCHAR(64) NOT NULL,
	freigeschalten TINYINT UNSIGNED,
	reittier_id SMALLINT UNSIGNED,
	kleidungsset SMALLINT UNSIGNED,
	emote_set SMALLINT UNSIGNED,
	xp_klassen TINYINT UNSIGNED NOT NULL,
	kis_id SMALLINT UNSIGNED NOT NULL,
	name VARCHAR(64) NOT NULL,
	geschlecht VARCHAR(16),
	bodyid INT NOT NULL,
	farbe INT,
	farbe_speech INT,
	farbe_emote INT,
	basis_sound_id INT,
	kl_min TINYINT UNSIGNED, kl_max TINYINT UNSIGNED,
	in_min TINYINT UNSIGNED, in_max TINYINT UNSIGNED,
	ge_min TINYINT UNSIGNED, ge_max TINYINT UNSIGNED,
	ff_min TINYINT UNSIGNED, ff_max TINYINT UNSIGNED,
	kk_min TINYINT UNSIGNED, kk_max TINYINT UNSIGNED,
	ko_min TINYINT UNSIGNED, ko_max TINYINT UNSIGNED,
	skill_0_id TINYINT UNSIGNED, skill_0_min TINYINT UNSIGNED, skill_0_max TINYINT UNSIGNED,
	skill_1_id TINYINT UNSIGNED, skill_1_min TINYINT UNSIGNED, skill_1_max TINYINT UNSIGNED,
	skill_2_id TINYINT UNSIGNED, skill_2_min TINYINT UNSIGNED, skill_2_max TINYINT UNSIGNED,
	skill_3_id TINYINT UNSIGNED, skill_3_min TINYINT UNSIGNED, skill_3_max TINYINT UNSIGNED,
	skill_4_id TINYINT UNSIGNED, skill_4_min TINYINT UNSIGNED, skill_4_max TINYINT UNSIGNED,
	skill_5_id TINYINT UNSIGNED, skill_5_min TINYINT UNSIGNED, skill_5_max TINYINT UNSIGNED,
	skill_6_id TINYINT UNSIGNED, skill_6_min TINYINT UNSIGNED, skill_6_max TINYINT UNSIGNED,
	skill_7_id TINYINT UNSIGNED, skill_7_min TINYINT UNSIGNED, skill_7_max TINYINT UNSIGNED,
	skill_8_id TINYINT UNSIGNED, skill_8_min TINYINT UNSIGNED, skill_8_max TINYINT UNSIGNED,
	skill_9_id TINYINT UNSIGNED, skill_9_min TINYINT UNSIGNED, skill_9_max TINYINT UNSIGNED,
	skill_rest TINYINT UNSIGNED NOT NULL,
	kann_schwimmen TINYINT UNSIGNED NOT NULL,
	lebensenergie_max SMALLINT UNSIGNED NOT NULL,
	lebensenergie_min SMALLINT UNSIGNED NOT NULL,
	ausdauer_max SMALLINT UNSIGNED NOT NULL,
	ausdauer_min SMALLINT UNSIGNED NOT NULL,
	geschwindigkeit_normal SMALLINT UNSIGNED NOT NULL,
	geschwindigkeit_max SMALLINT UNSIGNED NOT NULL,
	regeneration_trefferpunkte SMALLINT UNSIGNED,
	regeneration_ausdauer SMALLINT UNSIGNED,
	zaehmen_tierkunde TINYINT UNSIGNED,
	zaehmen_zaehmen TINYINT UNSIGNED,
	zaehmen_rezept SMALLINT UNSIGNED,
	sichtweite TINYINT UNSIGNED,
	hoerweite TINYINT UNSIGNED,
	virtueller_ruestungswert SMALLINT UNSIGNED NOT NULL,
	animation_hoehe SMALLINT UNSIGNED NOT NULL,
	animation_breite SMALLINT UNSIGNED NOT NULL,
	beschreibung TEXT,
	schaden_min TINYINT UNSIGNED NOT NULL,
	schaden_max TINYINT UNSIGNED NOT NULL,
	reitbar TINYINT UNSIGNED NOT NULL,
	reit_itemid INT,
	delay_gehen SMALLINT UNSIGNED NOT NULL,
	delay_rennen SMALLINT UNSIGNED NOT NULL
);

-- Misc/SpawnedNPCDBSyncBooster.cs, Mobiles/SpawnedNPC.cs
CREATE TABLE IF NOT EXISTS spawn_npc (
	id SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	kis_override_id SMALLINT UNSIGNED NOT NULL,
	npc_type SMALLINT UNSIGNED NOT NULL,
	profil TEXT NOT NULL
);

-- Mobiles/BaseNPC.cs (loot)
CREATE TABLE IF NOT EXISTS spawn_npc_lootlisten (
	spawn_npc_id SMALLINT UNSIGNED NOT NULL,
	lootlisten SMALLINT UNSIGNED NOT NULL,
	wkeit SMALLINT UNSIGNED NOT NULL
);

-- Mobiles/MEVendor.cs, Misc/VendorManager.cs, Mobiles/MESBBase.cs
CREATE TABLE IF NOT EXISTS vendoren (
	id SMALLINT UNSIGNED NOT NULL PRIMARY KEY,
	serial INT NOT NULL,
	name VARCHAR(64) NOT NULL,
	titel VARCHAR(64) NOT NULL,
	profil TEXT NOT NULL,
	startx SMALLINT UNSIGNED NOT NULL,
	starty SMALLINT UNSIGNED NOT NULL,
	startz SMALLINT NOT NULL,
	startmap TINYINT UNSIGNED NOT NULL,
	restock_typ TINYINT UNSIGNED,
	verkaufszeiten VARCHAR(255),
	max_distanz_zu_start SMALLINT UNSIGNED NOT NULL,
	npc_type_id SMALLINT UNSIGNED,
	kis_override_id SMALLINT UNSIGNED NOT NULL
);

-- Mobiles/MESBBase.cs
CREATE TABLE IF NOT EXISTS vendoren_sellbuy_lists (
	vendoren_id SMALLINT UNSIGNED NOT NULL,
	sellbuy_lists_id SMALLINT UNSIGNED NOT NULL,
	ist_verkaufsliste TINYINT UNSIGNED NOT NULL,
	min_preis_multiplikator DECIMAL(6,2) NOT NULL,
	max_preis_multiplikator DECIMAL(6,2) NOT NULL,
	min_mengen_multiplikator DECIMAL(6,2) NOT NULL,
	max_mengen_multiplikator DECIMAL(6,2) NOT NULL
);

-- Mobiles/MESBBase.cs
CREATE TABLE IF NOT EXISTS sellbuy_lists (
	id SMALLINT UNSIGNED NOT NULL PRIMARY KEY
);

-- Mobiles/MESBBase.cs, ManufactureIDFixer
CREATE TABLE IF NOT EXISTS sellbuy_list_herstellung (
	sellbuy_lists_id SMALLINT UNSIGNED NOT NULL,
	herstellung_her_herstellungsid SMALLINT UNSIGNED NOT NULL,
	menge SMALLINT UNSIGNED NOT NULL
);

-- Mobiles/MEVendor.cs, Engines/Quests/Questbaustein.cs
CREATE TABLE IF NOT EXISTS questbausteine (
	id INT UNSIGNED NOT NULL PRIMARY KEY,
	vorgaenger INT UNSIGNED,
	aktion VARCHAR(32) NOT NULL,
	`trigger` VARCHAR(255) NOT NULL,
	trigger_satz TEXT NOT NULL,
	vorgaenger_nicht_erfuellt_satz TEXT,
	gib_items_nicht_vorhanden_satz TEXT
);

-- Mobiles/MEVendor.cs
CREATE TABLE IF NOT EXISTS vendoren_questbausteine (
	questbausteine_id INT UNSIGNED NOT NULL,
	vendoren_ID SMALLINT UNSIGNED NOT NULL
);

-- Engines/Quests/Questbaustein.cs
CREATE TABLE IF NOT EXISTS questbausteine_herstellung (
	questbausteine_id INT UNSIGNED NOT NULL,
	herstellungsid SMALLINT UNSIGNED NOT NULL,
	amount SMALLINT UNSIGNED NOT NULL,
	nimm TINYINT UNSIGNED NOT NULL
);

-- Loot/Loot.cs (the items of a loot list); renumbered by Misc/ManufactureIDFixer.cs
CREATE TABLE IF NOT EXISTS lootitems (
	lootliste_id SMALLINT UNSIGNED NOT NULL,
	herstellung_her_herstellungsid SMALLINT UNSIGNED NOT NULL,
	anzahl SMALLINT UNSIGNED NOT NULL
);
-- Region.GetResourceExploitationInfosFor (the resources a region yields, for ToolTarget);
-- renumbered by Misc/ManufactureIDFixer.cs. region_id = Region.UId, rohstoffklasse = ResourceClass,
-- chance out of 10000.
CREATE TABLE IF NOT EXISTS regionen_herstellung (
	region_id INT NOT NULL,
	rohstoffklasse TINYINT UNSIGNED NOT NULL,
	herstellungsid SMALLINT UNSIGNED NOT NULL,
	chance SMALLINT UNSIGNED NOT NULL,
	min_menge TINYINT UNSIGNED NOT NULL,
	max_menge TINYINT UNSIGNED NOT NULL
);
-- Kleidungsset/Kleidungsset.cs (the items of an NPC clothing set); renumbered by ManufactureIDFixer
CREATE TABLE IF NOT EXISTS kleidungsset_herstellung (
	kleidungsset_id SMALLINT UNSIGNED NOT NULL,
	herstellung_her_herstellungsid SMALLINT UNSIGNED NOT NULL
);
-- Only renumbered by Misc/ManufactureIDFixer.cs (off by default)
CREATE TABLE IF NOT EXISTS einkaufsliste (
	herstellungsid SMALLINT UNSIGNED NOT NULL
);
