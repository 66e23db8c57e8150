-- Players, the list of followed players, shooting permissions and prospect scouting reports.

-- team_id 0 = free agent. NouvellePartie_SVC fills loyaute/joueur_valeur/blesse when NULL with these defaults.
-- team_disposition_id is the team a player is lent to (0 = none); birth date as day/month/year; attribut_* are
-- the ratings (reals), aptitude_* the position skills; forme and fatigue are reals (JoueurEtat).
CREATE TABLE DYN_joueur (
    joueur_id INTEGER PRIMARY KEY,
    team_id INTEGER NOT NULL DEFAULT 0,
    team_disposition_id INTEGER NOT NULL DEFAULT 0,
    joueur_nom TEXT NOT NULL DEFAULT '',
    nom_court TEXT NOT NULL DEFAULT '',
    nom_complet TEXT NOT NULL DEFAULT '',
    sexe INTEGER NOT NULL DEFAULT 0,
    age INTEGER NOT NULL DEFAULT 0,
    jour_naissance INTEGER NOT NULL DEFAULT 1,
    mois_naissance INTEGER NOT NULL DEFAULT 1,
    annee_naissance INTEGER NOT NULL DEFAULT 0,
    id_ville_naissance INTEGER NOT NULL DEFAULT 0,
    nationalite INTEGER NOT NULL DEFAULT 0,
    nationalite_bis INTEGER NOT NULL DEFAULT 0,
    id_pays_selection INTEGER NOT NULL DEFAULT 0,
    equipe_nationale_choisie INTEGER NOT NULL DEFAULT 0,
    retraite INTEGER NOT NULL DEFAULT 0,
    retraite_internationale INTEGER NOT NULL DEFAULT 0,
    moyenne REAL NOT NULL DEFAULT 0,
    taille INTEGER NOT NULL DEFAULT 0,
    numero_club INTEGER NOT NULL DEFAULT 255,
    numero_favori INTEGER NOT NULL DEFAULT 255,
    disponibilite_transfert INTEGER NOT NULL DEFAULT 0,
    couleur_peau INTEGER NOT NULL DEFAULT 0,
    couleur_cheveux INTEGER NOT NULL DEFAULT 0,
    type_barbe INTEGER NOT NULL DEFAULT 0,
    type_coiffure INTEGER NOT NULL DEFAULT 0,
    statut INTEGER NOT NULL DEFAULT 0,
    blesse INTEGER DEFAULT 0,
    aptitude_meneur INTEGER NOT NULL DEFAULT 0,
    aptitude_arriere INTEGER NOT NULL DEFAULT 0,
    aptitude_ailier INTEGER NOT NULL DEFAULT 0,
    aptitude_interieur INTEGER NOT NULL DEFAULT 0,
    aptitude_pivot INTEGER NOT NULL DEFAULT 0,
    joueur_valeur INTEGER DEFAULT 0,
    forme REAL NOT NULL DEFAULT 0,
    fatigue REAL NOT NULL DEFAULT 0,
    loyaute INTEGER DEFAULT 10,
    sociabilite INTEGER NOT NULL DEFAULT 10,
    besoin_sociabilite INTEGER NOT NULL DEFAULT 10,
    travail INTEGER NOT NULL DEFAULT 10,
    patience INTEGER NOT NULL DEFAULT 10,
    diplomatie INTEGER NOT NULL DEFAULT 10,
    confiance INTEGER NOT NULL DEFAULT 10,
    comprehension INTEGER NOT NULL DEFAULT 10,
    interet_ville INTEGER NOT NULL DEFAULT 3,
    interet_argent INTEGER NOT NULL DEFAULT 3,
    interet_renommee INTEGER NOT NULL DEFAULT 3,
    attribut_defense_int REAL NOT NULL DEFAULT 0,
    attribut_defense_ext REAL NOT NULL DEFAULT 0,
    attribut_2_points REAL NOT NULL DEFAULT 0,
    attribut_3_points REAL NOT NULL DEFAULT 0,
    attribut_lancer_franc REAL NOT NULL DEFAULT 0,
    attribut_tir_interieur REAL NOT NULL DEFAULT 0,
    attribut_penetration REAL NOT NULL DEFAULT 0,
    attribut_passe REAL NOT NULL DEFAULT 0,
    attribut_dribble REAL NOT NULL DEFAULT 0,
    attribut_rebond_off REAL NOT NULL DEFAULT 0,
    attribut_rebond_def REAL NOT NULL DEFAULT 0,
    attribut_vitesse REAL NOT NULL DEFAULT 0,
    attribut_acc REAL NOT NULL DEFAULT 0,
    attribut_explosivite REAL NOT NULL DEFAULT 0,
    attribut_endurance REAL NOT NULL DEFAULT 0,
    attribut_frequence_blessure REAL NOT NULL DEFAULT 0,
    attribut_regularite REAL NOT NULL DEFAULT 0,
    attribut_motivation REAL NOT NULL DEFAULT 0,
    attribut_experience REAL NOT NULL DEFAULT 0,
    attribut_collectif REAL NOT NULL DEFAULT 0,
    attribut_potentiel REAL NOT NULL DEFAULT 0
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

-- Which of a player's ratings a team sees, by category (0 attack, 1 defence, 2 physical, 3 mental) and index, with
-- the visible range (Joueurs_DAO).
CREATE TABLE DYN_affichage_notes (
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL DEFAULT 0,
    categorie INTEGER NOT NULL,
    indice INTEGER NOT NULL,
    visible INTEGER NOT NULL DEFAULT 0,
    min INTEGER NOT NULL DEFAULT 0,
    max INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_joueur, categorie, indice)
);

-- Surnames and first names by country and sex, drawn at random for generated players (Joueurs_DAO).
CREATE TABLE STA_nom (
    id_pays INTEGER NOT NULL,
    sexe INTEGER NOT NULL DEFAULT 0,
    nom TEXT NOT NULL
);

CREATE TABLE STA_prenom (
    id_pays INTEGER NOT NULL,
    sexe INTEGER NOT NULL DEFAULT 0,
    prenom TEXT NOT NULL
);

-- Injuries (Blessures_DAO): the kinds with their severity and range of days out, and each player's history
-- (date_debut in seconds, duree in days).
CREATE TABLE STA_blessure (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL,
    gravite INTEGER NOT NULL,
    jour_mini INTEGER NOT NULL,
    jour_max INTEGER NOT NULL,
    increase_injury_risk_value REAL NOT NULL DEFAULT 0
);

CREATE TABLE DYN_blessure_historique (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_blessure INTEGER NOT NULL,
    date_debut INTEGER NOT NULL,
    duree INTEGER NOT NULL
);

-- College years of a player in a competition that has a cursus, and the name of each year (Cursus_DAO).
CREATE TABLE DYN_cursus_joueur (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_competition INTEGER NOT NULL,
    annees_effectuees INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE STA_cursus_nom (
    id_competition INTEGER NOT NULL,
    nombre_annees INTEGER NOT NULL,
    nom TEXT NOT NULL,
    PRIMARY KEY (id_competition, nombre_annees)
);

-- Interest of a team in a player and the approaches it made (Interets_Equipes_DAO); dates in seconds.
CREATE TABLE DYN_interet_joueur (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    valeur_interet INTEGER NOT NULL DEFAULT 0,
    nombre_approches INTEGER NOT NULL DEFAULT 0,
    date_fin INTEGER NOT NULL DEFAULT 0,
    nombre_propositions INTEGER NOT NULL DEFAULT 0,
    nombre_heures INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_manifestation_interet (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    date_action INTEGER NOT NULL,
    semaine INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    type_manifestation INTEGER NOT NULL,
    cout_en_heures INTEGER NOT NULL DEFAULT 0,
    cout_en_euros INTEGER NOT NULL DEFAULT 0,
    effet INTEGER NOT NULL DEFAULT 0,
    reponse_du_joueur TEXT NOT NULL DEFAULT '',
    orientation_sujet_conversation INTEGER NOT NULL DEFAULT 0,
    informations_complementaires INTEGER NOT NULL DEFAULT 255
);

-- Factors of a player's morale (Moral_DAO): a value applied by iterations between two dates (seconds).
CREATE TABLE DYN_facteur_moral (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    type_facteur INTEGER NOT NULL,
    signe_facteur INTEGER NOT NULL,
    valeur_facteur INTEGER NOT NULL DEFAULT 0,
    valeur_par_iteration INTEGER NOT NULL DEFAULT 0,
    iteration INTEGER NOT NULL DEFAULT 0,
    nombre_iteration_max INTEGER NOT NULL DEFAULT 0,
    duree_en_jours INTEGER NOT NULL DEFAULT 0,
    jours_par_iteration INTEGER NOT NULL DEFAULT 0,
    date_debut INTEGER NOT NULL DEFAULT 0,
    date_fin INTEGER NOT NULL DEFAULT 0,
    date_derniere_iteration INTEGER NOT NULL DEFAULT 0,
    date_dernier_mail INTEGER NOT NULL DEFAULT 0,
    id_joueur_associe INTEGER NOT NULL DEFAULT 0,
    id_coach_associe INTEGER NOT NULL DEFAULT 0,
    id_equipe_associee INTEGER NOT NULL DEFAULT 0,
    id_competition_associee INTEGER NOT NULL DEFAULT 0,
    complement_facteur INTEGER NOT NULL DEFAULT 0
);

-- Player profiles (ProfilsJoueur_DAO): name, position (255 = any) and the attributes that define each.
CREATE TABLE STA_profil_joueur (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL,
    poste INTEGER NOT NULL DEFAULT 255
);

CREATE TABLE STA_profil_joueur_attribut (
    id_profil INTEGER NOT NULL,
    type_attribut INTEGER NOT NULL
);

-- History of a player's rating changes (Progression_Joueur_DAO); date in seconds.
CREATE TABLE DYN_progression_joueur (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    type_caracteristique INTEGER NOT NULL,
    valeur REAL NOT NULL,
    type_valeur INTEGER NOT NULL DEFAULT 0,
    type_evolution INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL
);

-- Scouting (Scouting_DAO): the reports of a scout on a player, the players a scout is watching and the countries
-- a scout is searching with the wanted profile; dates in seconds.
CREATE TABLE DYN_rapport_scouting (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_scout INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL DEFAULT 0,
    id_pays INTEGER NOT NULL DEFAULT 0,
    date_rapport INTEGER NOT NULL,
    nb INTEGER NOT NULL DEFAULT 0,
    is_rapport_automatique INTEGER NOT NULL DEFAULT 0,
    niveau_joueur REAL NOT NULL DEFAULT 0,
    potentiel INTEGER NOT NULL DEFAULT 0,
    frequence_blessure INTEGER NOT NULL DEFAULT 0,
    interet_ville INTEGER NOT NULL DEFAULT 0,
    interet_argent INTEGER NOT NULL DEFAULT 0,
    interet_renomee INTEGER NOT NULL DEFAULT 0,
    mental_besoin_social INTEGER NOT NULL DEFAULT 0,
    mental_comprehension INTEGER NOT NULL DEFAULT 0,
    mental_confiance INTEGER NOT NULL DEFAULT 0,
    mental_sociabilite INTEGER NOT NULL DEFAULT 0,
    mental_patience INTEGER NOT NULL DEFAULT 0,
    mental_diplomatie INTEGER NOT NULL DEFAULT 0,
    mental_travail INTEGER NOT NULL DEFAULT 0
);

-- The remarks of a report (ItemScouting): type_item is the remark's class, id_associe its league, city, person or
-- competition (0 if none).
CREATE TABLE DYN_item_scouting (
    id INTEGER PRIMARY KEY,
    id_rapport INTEGER NOT NULL,
    type_item TEXT NOT NULL,
    note INTEGER NOT NULL DEFAULT 0,
    id_associe INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_observation_joueur (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_scout INTEGER NOT NULL,
    date_debut INTEGER NOT NULL,
    date_fin INTEGER NOT NULL
);

CREATE TABLE DYN_scouting_pays (
    id INTEGER PRIMARY KEY,
    id_scout INTEGER NOT NULL,
    id_pays INTEGER NOT NULL,
    date_debut INTEGER NOT NULL,
    date_fin INTEGER NOT NULL,
    age_minimum INTEGER NOT NULL DEFAULT 0,
    age_maximum INTEGER NOT NULL DEFAULT 0,
    sexe INTEGER NOT NULL DEFAULT 0,
    recherche_meneur INTEGER NOT NULL DEFAULT 0,
    recherche_arriere INTEGER NOT NULL DEFAULT 0,
    recherche_ailier INTEGER NOT NULL DEFAULT 0,
    recherche_interieur INTEGER NOT NULL DEFAULT 0,
    recherche_pivot INTEGER NOT NULL DEFAULT 0,
    exclure_joueurs_faibles INTEGER NOT NULL DEFAULT 0,
    exclure_joueurs_forts INTEGER NOT NULL DEFAULT 0,
    agents_libres INTEGER NOT NULL DEFAULT 0,
    statut_joueurs INTEGER NOT NULL DEFAULT 255,
    fini INTEGER NOT NULL DEFAULT 0
);
