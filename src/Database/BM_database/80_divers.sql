-- Miscellaneous: career settings, geography, languages, image resources, plays, mail and awards.

-- Settings of the career (one row). path_mod_associe / id_mod_associe name the mod it was created with.
CREATE TABLE DYN_param_partie (
    entrainement_on INTEGER NOT NULL DEFAULT 0,
    display_important_messages INTEGER NOT NULL DEFAULT 0,
    frequence_auto_save INTEGER NOT NULL DEFAULT 0,
    avoid_club_offers INTEGER NOT NULL DEFAULT 0,
    avoid_international_offers INTEGER NOT NULL DEFAULT 0,
    path_mod_associe TEXT NOT NULL DEFAULT '',
    id_mod_associe TEXT NOT NULL DEFAULT ''
);

CREATE TABLE STA_continent (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL DEFAULT '',
    id_continent_parent INTEGER NOT NULL DEFAULT 0
);

-- Countries. pays_composes lists the member countries of a composite country, separated by ';'.
CREATE TABLE DYN_pays (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL DEFAULT '',
    abreviation TEXT NOT NULL DEFAULT '',
    nationalite_masculine TEXT NOT NULL DEFAULT '',
    nationalite_feminine TEXT NOT NULL DEFAULT '',
    id_continent INTEGER NOT NULL DEFAULT 0,
    superficie INTEGER NOT NULL DEFAULT 0,
    id_capitale INTEGER NOT NULL DEFAULT 0,
    est_nationalite INTEGER NOT NULL DEFAULT 1,
    coefficient_salaire REAL NOT NULL DEFAULT 1,
    coefficient_loyer INTEGER NOT NULL DEFAULT 1,
    pays_composes TEXT NOT NULL DEFAULT ''
);

CREATE TABLE DYN_region (
    id INTEGER PRIMARY KEY,
    id_pays INTEGER NOT NULL,
    nom TEXT NOT NULL DEFAULT ''
);

CREATE TABLE DYN_ville (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL DEFAULT '',
    id_pays INTEGER NOT NULL,
    id_region INTEGER NOT NULL DEFAULT 0,
    latitude REAL NOT NULL DEFAULT 0,
    longitude REAL NOT NULL DEFAULT 0
);

-- Map outlines: points is the serialized polygon, type_affichage the display kind.
CREATE TABLE DYN_frontiere_pays (
    id_pays INTEGER NOT NULL,
    type_affichage INTEGER NOT NULL DEFAULT 0,
    points TEXT NOT NULL DEFAULT ''
);

CREATE TABLE DYN_frontiere_region (
    id_region INTEGER NOT NULL,
    type_affichage INTEGER NOT NULL DEFAULT 0,
    points TEXT NOT NULL DEFAULT ''
);

CREATE TABLE DYN_affichage_ile (
    id_pays INTEGER NOT NULL,
    points TEXT NOT NULL DEFAULT ''
);

CREATE TABLE DYN_langue (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL DEFAULT ''
);

-- Languages of a country with the share of speakers (percent).
CREATE TABLE DYN_langue_pays (
    id_pays INTEGER NOT NULL,
    id_langue INTEGER NOT NULL,
    pourcentage INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_pays, id_langue)
);

-- Images used to generate logos and faces (type 1 = city shapes, 2 = motifs).
CREATE TABLE STA_ressource_generation_image (
    id INTEGER PRIMARY KEY,
    nom_image TEXT NOT NULL DEFAULT '',
    type INTEGER NOT NULL DEFAULT 0
);

-- Offensive plays (Systemes_SVC, DatabaseSystem): content is the play XML, fichier the play file it
-- is reloaded from.
CREATE TABLE DYN_systemes (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL DEFAULT '',
    fichier TEXT NOT NULL DEFAULT '',
    protection INTEGER NOT NULL DEFAULT 0,
    formation_depart INTEGER NOT NULL DEFAULT 0,
    defense INTEGER NOT NULL DEFAULT 0,
    type INTEGER NOT NULL DEFAULT 0,
    player_shooting INTEGER NOT NULL DEFAULT 0,
    content TEXT NOT NULL DEFAULT ''
);

-- In-game mail (MessageEmail); date in seconds (DateMetier), info_complet and info2..info9 are the
-- arguments of the mail type.
CREATE TABLE DYN_messagerie (
    id INTEGER PRIMARY KEY,
    sujet TEXT NOT NULL DEFAULT '',
    auteur TEXT NOT NULL DEFAULT '',
    type INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL DEFAULT 0,
    lu INTEGER NOT NULL DEFAULT 0,
    info_complet TEXT NOT NULL DEFAULT '',
    info2 INTEGER NOT NULL DEFAULT 0,
    info3 INTEGER NOT NULL DEFAULT 0,
    info4 INTEGER NOT NULL DEFAULT 0,
    info5 INTEGER NOT NULL DEFAULT 0,
    info6 INTEGER NOT NULL DEFAULT 0,
    info7 INTEGER NOT NULL DEFAULT 0,
    info8 INTEGER NOT NULL DEFAULT 0,
    info9 INTEGER NOT NULL DEFAULT 0,
    interaction INTEGER NOT NULL DEFAULT 0
);

-- Individual awards (RecompenseIndividuelle): periodicite 0 day, 1 week, 2 month, 3 season, 4 phase;
-- 255 = none for phase, day or month.
CREATE TABLE DYN_recompense_joueur (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_competition INTEGER NOT NULL DEFAULT 0,
    id_equipe INTEGER NOT NULL DEFAULT 0,
    type_recompense INTEGER NOT NULL,
    id_phase INTEGER NOT NULL DEFAULT 255,
    id_conference INTEGER NOT NULL DEFAULT 0,
    groupe INTEGER NOT NULL DEFAULT 0,
    annee INTEGER NOT NULL,
    mois INTEGER NOT NULL DEFAULT 255,
    journee INTEGER NOT NULL DEFAULT 255,
    periodicite INTEGER NOT NULL DEFAULT 3,
    date INTEGER NOT NULL DEFAULT 0 -- game date the award was given on, seconds (DateMetier)
);

CREATE TABLE DYN_recompense_coach (
    id INTEGER PRIMARY KEY,
    id_coach INTEGER NOT NULL,
    id_competition INTEGER NOT NULL DEFAULT 0,
    id_equipe INTEGER NOT NULL DEFAULT 0,
    type_recompense INTEGER NOT NULL,
    id_phase INTEGER NOT NULL DEFAULT 255,
    id_conference INTEGER NOT NULL DEFAULT 0,
    groupe INTEGER NOT NULL DEFAULT 0,
    annee INTEGER NOT NULL,
    mois INTEGER NOT NULL DEFAULT 255,
    journee INTEGER NOT NULL DEFAULT 255,
    periodicite INTEGER NOT NULL DEFAULT 3,
    date INTEGER NOT NULL DEFAULT 0 -- game date the award was given on, seconds (DateMetier)
);

-- Tutorial steps per screen (Tutoriel) and the championships a tutorial is limited to.
CREATE TABLE STA_tutoriel (
    id INTEGER PRIMARY KEY,
    ordre INTEGER NOT NULL DEFAULT 0,
    id_page TEXT NOT NULL DEFAULT '',
    est_realise INTEGER NOT NULL DEFAULT 0,
    annee INTEGER NOT NULL DEFAULT 0 -- game year the tutorials were last set for
);

CREATE TABLE STA_tutoriel_championnat (
    id_tutoriel INTEGER NOT NULL,
    id_championnat INTEGER NOT NULL
);

-- Face generation: skin colours by country with their weight, hair styles by sex (Couleurs_Peau_DAO, Coiffures_DAO).
CREATE TABLE STA_couleur_peau_pays (
    id_pays INTEGER NOT NULL,
    couleur_peau INTEGER NOT NULL,
    poids INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE STA_coiffure (
    type_coiffure INTEGER NOT NULL,
    sexe INTEGER NOT NULL
);

-- Patterns (STA_ressource_generation_image.type 3) and outline (type 4) drawn with a shape (type 1); type 2 = symbols
-- (Ressources_Generation_Images_DAO).
CREATE TABLE STA_ressource_generation_image_forme (
    id_forme INTEGER NOT NULL,
    id_ressource INTEGER NOT NULL,
    PRIMARY KEY (id_forme, id_ressource)
);

-- Press interviews (Interview_DAO; date in seconds) and their questions and answers in order.
CREATE TABLE DYN_interview (
    id INTEGER PRIMARY KEY,
    date INTEGER NOT NULL DEFAULT 0,
    id_match INTEGER NOT NULL DEFAULT 0,
    id_coach INTEGER NOT NULL DEFAULT 0,
    type_interview TEXT NOT NULL DEFAULT '',
    id_titre_interview TEXT NOT NULL DEFAULT '',
    info1 INTEGER NOT NULL DEFAULT 0,
    info2 INTEGER NOT NULL DEFAULT 0,
    info3 INTEGER NOT NULL DEFAULT 0,
    info4 INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_interview_question (
    id_interview INTEGER NOT NULL,
    ordre INTEGER NOT NULL DEFAULT 0,
    id_question TEXT NOT NULL DEFAULT '',
    id_reponse TEXT NOT NULL DEFAULT '',
    info1 INTEGER NOT NULL DEFAULT 0,
    info2 INTEGER NOT NULL DEFAULT 0,
    info3 INTEGER NOT NULL DEFAULT 0,
    info4 INTEGER NOT NULL DEFAULT 0
);
