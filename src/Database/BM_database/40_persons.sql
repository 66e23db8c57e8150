-- Coaches and staff. attribut_controle_user = 1 marks the user's coach; equipe_id / equipe_nationale_id are
-- the club and national team (0 = none). Skills are reals; id_country_visited is the country a scout
-- visits (-1 = none); preference_* are JobPreferences values per job.
CREATE TABLE DYN_person (
    id_person INTEGER PRIMARY KEY,
    nom TEXT NOT NULL DEFAULT '',
    prenom TEXT NOT NULL DEFAULT '',
    sexe INTEGER NOT NULL DEFAULT 0,
    jour_naissance INTEGER NOT NULL DEFAULT 0,
    mois_naissance INTEGER NOT NULL DEFAULT 0,
    annee_naissance INTEGER NOT NULL DEFAULT 0,
    age INTEGER NOT NULL DEFAULT 0,
    nationalite_id INTEGER NOT NULL DEFAULT 0,
    nationalite_bis_id INTEGER NOT NULL DEFAULT 0,
    couleur_peau INTEGER NOT NULL DEFAULT 0,
    couleur_cheveux INTEGER NOT NULL DEFAULT 0,
    type_barbe INTEGER NOT NULL DEFAULT 0,
    type_coiffure INTEGER NOT NULL DEFAULT 0,
    equipe_id INTEGER NOT NULL DEFAULT 0,
    equipe_nationale_id INTEGER NOT NULL DEFAULT 0,
    retraite INTEGER NOT NULL DEFAULT 0,
    is_Alive INTEGER NOT NULL DEFAULT 0,
    attribut_controle_user INTEGER NOT NULL DEFAULT 0,
    attribut_experience REAL NOT NULL DEFAULT 0,
    home_reputation REAL NOT NULL DEFAULT 0,
    valeur REAL NOT NULL DEFAULT 0,
    id_country_visited INTEGER NOT NULL DEFAULT -1,
    preference_coach INTEGER NOT NULL DEFAULT 0,
    preference_assistant_coach INTEGER NOT NULL DEFAULT 0,
    preference_offense_coach INTEGER NOT NULL DEFAULT 0,
    preference_defense_coach INTEGER NOT NULL DEFAULT 0,
    preference_physical_trainer INTEGER NOT NULL DEFAULT 0,
    preference_physio INTEGER NOT NULL DEFAULT 0,
    preference_scout INTEGER NOT NULL DEFAULT 0,
    attribut_attaque REAL NOT NULL DEFAULT 0,
    attribut_defense REAL NOT NULL DEFAULT 0,
    attribut_tactique REAL NOT NULL DEFAULT 0,
    attribut_motivation REAL NOT NULL DEFAULT 0,
    attribut_formation_jeunes REAL NOT NULL DEFAULT 0,
    attribut_preparation_physique REAL NOT NULL DEFAULT 0,
    attribut_jugement_niveau REAL NOT NULL DEFAULT 0,
    attribut_jugement_potentiel REAL NOT NULL DEFAULT 0
);

-- Languages a coach or staff member speaks (LangueDuCoach, Langues_DAO).
CREATE TABLE DYN_langue_person (
    id INTEGER PRIMARY KEY,
    id_person INTEGER NOT NULL,
    id_langue INTEGER NOT NULL,
    apprentissage INTEGER NOT NULL DEFAULT 0
);

-- Affinities between people (Affinites_DAO): who likes whom (type_personne_* = player or person) and how much.
CREATE TABLE DYN_affinite (
    id INTEGER PRIMARY KEY,
    type_affinite INTEGER NOT NULL DEFAULT 0,
    valeur_affinite INTEGER NOT NULL DEFAULT 0,
    type_personne_qui_aime INTEGER NOT NULL,
    id_personne_qui_aime INTEGER NOT NULL,
    type_personne_aimee INTEGER NOT NULL,
    id_personne_aimee INTEGER NOT NULL
);
