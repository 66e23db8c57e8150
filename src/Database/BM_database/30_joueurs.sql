-- Players, the list of followed players, shooting permissions and prospect scouting reports.

-- team_id 0 = free agent. NouvellePartie_SVC fills loyaute/joueur_valeur/blesse when NULL with these defaults.
CREATE TABLE DYN_joueur (
    joueur_id INTEGER PRIMARY KEY,
    team_id INTEGER NOT NULL DEFAULT 0,
    retraite INTEGER NOT NULL DEFAULT 0,
    fatigue INTEGER NOT NULL DEFAULT 0,
    forme INTEGER NOT NULL DEFAULT 0,
    loyaute INTEGER DEFAULT 10,
    joueur_valeur INTEGER DEFAULT 0,
    blesse INTEGER DEFAULT 0
);

-- Players followed by the user (JoueursSuivis_SVC).
CREATE TABLE DYN_Liste (
    id_joueur INTEGER PRIMARY KEY
);

-- Shots a player may take in a team (flags 0/1, Tactiques_SVC.Shoots_Autorises).
CREATE TABLE DYN_shoot (
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    Tpts INTEGER NOT NULL DEFAULT 0,
    Dpts INTEGER NOT NULL DEFAULT 0,
    Ins INTEGER NOT NULL DEFAULT 0,
    Pen INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_joueur, id_equipe)
);

-- Scouting report on a prospect; fini = 1 once the report is complete.
CREATE TABLE DYN_rapport_espoir (
    id_espoir INTEGER NOT NULL,
    fini INTEGER NOT NULL DEFAULT 0
);

-- A player's retirement wish (Retraite_DAO).
CREATE TABLE DYN_retraite (
    id_joueur INTEGER PRIMARY KEY,
    choix_retraite INTEGER NOT NULL DEFAULT 0
);

-- Languages a player speaks; apprentissage is the learning progress (Langues_DAO).
CREATE TABLE DYN_langue_joueur (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_langue INTEGER NOT NULL,
    apprentissage INTEGER NOT NULL DEFAULT 0
);
