-- Teams: clubs (EquipeClub), national teams (EquipeNationale), line-ups and conference divisions.

-- Clubs. equipe_associee links a reserve/youth team to its parent club (0 = none); joue is the
-- simulation type of the club's league; colours are ARGB integers; renomee and cohesion are reals.
CREATE TABLE DYN_equipe (
    id_equipe INTEGER PRIMARY KEY,
    nom_equipe TEXT NOT NULL DEFAULT '',
    nom_court_equipe TEXT NOT NULL DEFAULT '',
    abrev_nom TEXT NOT NULL DEFAULT '',
    abrev_logo TEXT NOT NULL DEFAULT '',
    sexe INTEGER NOT NULL DEFAULT 0,
    pays_id INTEGER NOT NULL DEFAULT 0,
    championnat_id INTEGER NOT NULL DEFAULT 0,
    conference INTEGER NOT NULL DEFAULT 0,
    categorie_age_calendrier INTEGER NOT NULL DEFAULT 0,
    type_recrutement INTEGER NOT NULL DEFAULT 0,
    equipe_associee INTEGER NOT NULL DEFAULT 0,
    type_association INTEGER NOT NULL DEFAULT 0,
    age_max INTEGER NOT NULL DEFAULT 0,
    budget INTEGER NOT NULL DEFAULT 0,
    masse_salariale INTEGER NOT NULL DEFAULT 0,
    renomee REAL NOT NULL DEFAULT 0,
    renomee_nationale REAL NOT NULL DEFAULT 0,
    president TEXT NOT NULL DEFAULT '',
    id_ville INTEGER NOT NULL DEFAULT 0,
    id_salle INTEGER NOT NULL DEFAULT 0,
    capacite_salle INTEGER NOT NULL DEFAULT 0,
    couleur_home INTEGER NOT NULL DEFAULT 0,
    couleur_away INTEGER NOT NULL DEFAULT 0,
    ennemie1 INTEGER NOT NULL DEFAULT 0,
    ennemie2 INTEGER NOT NULL DEFAULT 0,
    cohesion_offensive REAL NOT NULL DEFAULT 0,
    cohesion_defensive REAL NOT NULL DEFAULT 0,
    en_vacances INTEGER NOT NULL DEFAULT 0,
    joue INTEGER NOT NULL DEFAULT 1
);
CREATE INDEX IX_DYN_equipe_championnat ON DYN_equipe (championnat_id);

-- National teams (ids of 50000 and above), one per country and sex.
CREATE TABLE DYN_equipe_nationale (
    id_equipe INTEGER PRIMARY KEY,
    nom_equipe TEXT NOT NULL DEFAULT '',
    nom_court_equipe TEXT NOT NULL DEFAULT '',
    abrev_nom TEXT NOT NULL DEFAULT '',
    abrev_logo TEXT NOT NULL DEFAULT '',
    sexe INTEGER NOT NULL DEFAULT 0,
    pays_id INTEGER NOT NULL,
    renomee REAL NOT NULL DEFAULT 0,
    couleur_home INTEGER NOT NULL DEFAULT 0,
    couleur_away INTEGER NOT NULL DEFAULT 0,
    ennemie1 INTEGER NOT NULL DEFAULT 0,
    ennemie2 INTEGER NOT NULL DEFAULT 0,
    cohesion_offensive REAL NOT NULL DEFAULT 0,
    cohesion_defensive REAL NOT NULL DEFAULT 0,
    en_selection INTEGER NOT NULL DEFAULT 0,
    effectif_modifiable INTEGER NOT NULL DEFAULT 1,
    active INTEGER NOT NULL DEFAULT 1
);

-- Line-up of a team: poste 1-5 = starters (EquipesClubs_SVC counts poste<6).
CREATE TABLE DYN_composition (
    id_equipe INTEGER NOT NULL,
    id_joueur INTEGER NOT NULL,
    temps_jeu INTEGER NOT NULL DEFAULT 0,
    tactique INTEGER NOT NULL DEFAULT 0,
    poste INTEGER NOT NULL DEFAULT 0,
    role INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_composition_equipe ON DYN_composition (id_equipe);

-- Division of a team inside the conferences of a championship (EquipeDivision).
CREATE TABLE DYN_conference_equipe (
    id_equipe INTEGER NOT NULL,
    id_competition INTEGER NOT NULL,
    division INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_equipe, id_competition)
);

-- Season objectives of a team per competition (Objectif): the board's and the coach's objective types,
-- each reached at a phase order of a competition, the competition's weight and the board's mark.
CREATE TABLE DYN_objectif (
    id_equipe INTEGER NOT NULL,
    id_competition INTEGER NOT NULL,
    objectif_dirigeant INTEGER NOT NULL DEFAULT 0,
    ordre_phase_objectif INTEGER NOT NULL DEFAULT 0,
    id_competition_objectif INTEGER NOT NULL DEFAULT 0,
    objectif_coach INTEGER NOT NULL DEFAULT 0,
    ordre_phase_objectif_coach INTEGER NOT NULL DEFAULT 0,
    id_competition_objectif_coach INTEGER NOT NULL DEFAULT 0,
    poid_competition INTEGER NOT NULL DEFAULT 1,
    note_satisfaction INTEGER NOT NULL DEFAULT 0,
    type_objectif_pre_decale INTEGER NOT NULL DEFAULT 255, -- 255 = not moved (Objectif.NON_DECALE)
    PRIMARY KEY (id_equipe, id_competition)
);

-- Collective tactics of a team (Tactiques_DAO; Tactiques_CONSTANTES enum values) and each player's shot tactic
-- (PlayerShotTactic) in a team.
CREATE TABLE DYN_tactique_equipe (
    id_equipe INTEGER PRIMARY KEY,
    type_formation INTEGER NOT NULL DEFAULT 0,
    duree_possession INTEGER NOT NULL DEFAULT 0,
    distance_tirs INTEGER NOT NULL DEFAULT 0,
    rebonds_offensifs INTEGER NOT NULL DEFAULT 0,
    pression_porteur INTEGER NOT NULL DEFAULT 0,
    pression_hors_ballon INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_tactique_individuelle (
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    autorisation_tir INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_joueur, id_equipe)
);
