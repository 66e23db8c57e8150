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
-- (PlayerShotTactic; 0 while none is chosen) in a team.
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

-- Arenas (Salle_DAO): the stands, attendance and takings are XML (SalleXML); capacite is the total of the stands, kept
-- for ranking; id_equipe 0 = a country's arena (its country is the one of id_ville). DYN_affluence is the crowd of each
-- match (date in seconds).
CREATE TABLE DYN_salle (
    id_salle INTEGER PRIMARY KEY,
    id_equipe INTEGER NOT NULL DEFAULT 0,
    nom_salle TEXT NOT NULL DEFAULT '',
    propriete_salle TEXT NOT NULL DEFAULT '',
    affluence_salle TEXT NOT NULL DEFAULT '',
    recettes_salle TEXT NOT NULL DEFAULT '',
    id_ville INTEGER NOT NULL DEFAULT 0,
    capacite INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_salle_equipe ON DYN_salle (id_equipe);

CREATE TABLE DYN_affluence (
    id_match INTEGER PRIMARY KEY,
    id_salle INTEGER NOT NULL DEFAULT 0,
    id_equipe INTEGER NOT NULL DEFAULT 0,
    affluence INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL DEFAULT 0
);

-- Current squad of a national team (EquipesNationales_DAO); reserviste 1 for a stand-by player.
CREATE TABLE DYN_selection (
    id_equipe INTEGER NOT NULL,
    id_joueur INTEGER NOT NULL,
    reserviste INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_equipe, id_joueur)
);

-- Generated logo of a club (Logos_Equipes_DAO): colours ARGB, layers are ids of STA_ressource_generation_image
-- (0 = none), date in seconds.
CREATE TABLE DYN_logo_equipe (
    id_equipe INTEGER PRIMARY KEY,
    couleur_home INTEGER NOT NULL DEFAULT 0,
    couleur_away INTEGER NOT NULL DEFAULT 0,
    id_forme INTEGER NOT NULL DEFAULT 0,
    id_motif INTEGER NOT NULL DEFAULT 0,
    id_outline INTEGER NOT NULL DEFAULT 0,
    id_symbole INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL DEFAULT 0
);

-- Club finances: bank lines (Banque_DAO; prix > 0 income, < 0 charge, fait 1 once applied to the budget), the season
-- budget (Budget_DAO) and the monthly balance.
CREATE TABLE DYN_banque (
    id INTEGER PRIMARY KEY,
    id_equipe INTEGER NOT NULL,
    type INTEGER NOT NULL DEFAULT 0,
    prix INTEGER NOT NULL DEFAULT 0,
    jour INTEGER NOT NULL DEFAULT 1,
    mois INTEGER NOT NULL DEFAULT 1,
    annee INTEGER NOT NULL DEFAULT 0,
    fait INTEGER NOT NULL DEFAULT 0,
    complement INTEGER NOT NULL DEFAULT 0,
    complement2 INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_banque_equipe ON DYN_banque (id_equipe, annee, mois);

CREATE TABLE DYN_budget (
    id_equipe INTEGER PRIMARY KEY,
    budget_init INTEGER NOT NULL DEFAULT 0,
    budget_actuel INTEGER NOT NULL DEFAULT 0,
    sponsor INTEGER NOT NULL DEFAULT 0,
    sponsor_collectivite INTEGER NOT NULL DEFAULT 0,
    subvention INTEGER NOT NULL DEFAULT 0,
    droit_tv INTEGER NOT NULL DEFAULT 0,
    centre_formation INTEGER NOT NULL DEFAULT 0,
    masse_salariale INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_budget_mois (
    id_equipe INTEGER NOT NULL,
    budget INTEGER NOT NULL DEFAULT 0,
    mois INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    PRIMARY KEY (id_equipe, annee, mois)
);

-- Youth budget split of a youth competition for teams from a national renown upwards; id_competition 0 holds the
-- default split (Budget_DAO).
CREATE TABLE STA_repartition_budget_jeunes (
    id_competition INTEGER NOT NULL DEFAULT 0,
    reputation INTEGER NOT NULL DEFAULT 0,
    nombre_joueurs_par_equipe INTEGER NOT NULL DEFAULT 0,
    budget_par_bourse INTEGER NOT NULL DEFAULT 0,
    budget_staff INTEGER NOT NULL DEFAULT 0
);

-- Satisfaction (0-100) of the supporters and the board and the renown of each team (Satisfaction_DAO).
CREATE TABLE DYN_satisfaction (
    id_equipe INTEGER PRIMARY KEY,
    satisfaction_supporter REAL NOT NULL DEFAULT 50,
    satisfaction_dirigeant REAL NOT NULL DEFAULT 50,
    renommee_champ REAL NOT NULL DEFAULT 0,
    renommee_mondiale REAL NOT NULL DEFAULT 0
);

-- Objectives offered in a competition (ObjectifCompetition, Objectif_DAO); when a competition has none,
-- Objectifs_SVC generates them.
CREATE TABLE STA_objectif_competition (
    id_competition INTEGER NOT NULL,
    ordre_phase_objectif INTEGER NOT NULL DEFAULT 255,
    type_objectif INTEGER NOT NULL DEFAULT 0,
    position_budget_ou_renomee INTEGER NOT NULL DEFAULT 0,
    id_competition_objectif INTEGER NOT NULL DEFAULT 0
);

-- Training plan of a team (hours per day of each kind, intensity) and each player's individual plan.
CREATE TABLE DYN_entrainement (
    id_equipe INTEGER PRIMARY KEY,
    intensite INTEGER NOT NULL DEFAULT 2,
    heures_equipe INTEGER NOT NULL DEFAULT 2,
    heures_individuel INTEGER NOT NULL DEFAULT 1,
    heures_veille_match INTEGER NOT NULL DEFAULT 1,
    heures_lendemain_match INTEGER NOT NULL DEFAULT 1,
    entrainement_vacances INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_entrainement_individuel (
    id_equipe INTEGER NOT NULL,
    id_joueur INTEGER NOT NULL,
    intensite INTEGER NOT NULL DEFAULT 2,
    est_en_repos INTEGER NOT NULL DEFAULT 0,
    poste_secondaire INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_equipe, id_joueur)
);
