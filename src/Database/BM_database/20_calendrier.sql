-- Schedule: fixtures (CalendrierMatch), their results and the links of knockout games to their series.

-- date is in seconds (DateMetier); journe is the matchday.
CREATE TABLE DYN_calendrier (
    match_id INTEGER PRIMARY KEY,
    competition_id INTEGER NOT NULL DEFAULT 0,
    equipe_home INTEGER NOT NULL,
    equipe_away INTEGER NOT NULL,
    id_salle INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL,
    pays_id INTEGER NOT NULL DEFAULT 0,
    cote_home REAL NOT NULL DEFAULT 0,
    cote_away REAL NOT NULL DEFAULT 0,
    type_competition INTEGER NOT NULL DEFAULT 0,
    journe INTEGER NOT NULL DEFAULT 0,
    archive INTEGER NOT NULL DEFAULT 0,
    id_phase INTEGER NOT NULL DEFAULT 0,
    groupe INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_calendrier_date ON DYN_calendrier (date);

-- One row per played match; homme_match is the player of the game.
CREATE TABLE DYN_resultat (
    id_match INTEGER PRIMARY KEY,
    home_score INTEGER NOT NULL DEFAULT 0,
    away_score INTEGER NOT NULL DEFAULT 0,
    homme_match INTEGER NOT NULL DEFAULT 0,
    avance_max_home INTEGER NOT NULL DEFAULT 0,
    avance_max_away INTEGER NOT NULL DEFAULT 0
);

-- Place of a knockout game in its series (round, series index, game number, conference, group, season).
CREATE TABLE DYN_playoff_correspondance (
    id_match INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    id_phase INTEGER NOT NULL,
    tour INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    index_match INTEGER NOT NULL,
    match_nb INTEGER NOT NULL DEFAULT 1,
    conference INTEGER NOT NULL DEFAULT 0,
    groupe INTEGER NOT NULL DEFAULT 0
);

-- Score of each quarter of a played match (Matchs_DAO, ScoreQT).
CREATE TABLE DYN_resultat_qt (
    id_match INTEGER NOT NULL,
    quart_temps INTEGER NOT NULL,
    score_home INTEGER NOT NULL,
    score_away INTEGER NOT NULL,
    PRIMARY KEY (id_match, quart_temps)
);

-- Shooting references by competition and match length in minutes (InformationsTirsMatchs_DAO); id_competition 0
-- holds the defaults used when a competition has no row of its own.
CREATE TABLE STA_informations_tirs_matchs (
    id_competition INTEGER NOT NULL,
    duree_match INTEGER NOT NULL,
    pourcentage_2pts REAL NOT NULL,
    pourcentage_3pts REAL NOT NULL,
    pourcentage_lf REAL NOT NULL,
    part_tirs_3pts REAL NOT NULL,
    PRIMARY KEY (id_competition, duree_match)
);
INSERT INTO STA_informations_tirs_matchs (id_competition, duree_match, pourcentage_2pts, pourcentage_3pts, pourcentage_lf, part_tirs_3pts)
    VALUES (0, 40, 0.50, 0.35, 0.75, 0.38), (0, 48, 0.52, 0.36, 0.78, 0.40);
