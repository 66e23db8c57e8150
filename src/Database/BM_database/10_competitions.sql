-- Competitions: the club and national-team competitions, their phases and the rule tables read by
-- LibMETIER.Competitions (ReglesCompetition.Charger, Phases_SVC) and the NCAA conference table.

-- Club competitions (CompetitionClub; filtered by country and type in CompetitionsClubs_SVC).
-- type and joue are the first-commit names of the competition type (0 = league) and simulation type.
CREATE TABLE DYN_championnat (
    id INTEGER PRIMARY KEY,
    nom TEXT,
    abrev TEXT,
    nom_organisateur TEXT,
    abrev_logo TEXT,
    sexe INTEGER NOT NULL DEFAULT 0,
    reputation INTEGER NOT NULL DEFAULT 0,
    type INTEGER NOT NULL DEFAULT 0,
    joue INTEGER NOT NULL DEFAULT 0,
    categorie_age INTEGER NOT NULL DEFAULT 0,
    id_competition_associee INTEGER NOT NULL DEFAULT 0,
    type_association INTEGER NOT NULL DEFAULT 0,
    is_active INTEGER NOT NULL DEFAULT 1,
    championnat_pays INTEGER NOT NULL DEFAULT 0,
    division INTEGER NOT NULL DEFAULT 1,
    id_continent INTEGER NOT NULL DEFAULT 0,
    min_budget INTEGER NOT NULL DEFAULT 0,
    min_ms INTEGER NOT NULL DEFAULT 0,
    -- 1 when the clubs of the league pay their staff salaries out of their budget (Banque_SVC)
    salaries_staff_in_payroll INTEGER NOT NULL DEFAULT 1,
    -- match rules and quotas (ReglesCompetition); defaults are those of a friendly
    nb_quart_temps INTEGER NOT NULL DEFAULT 4,
    quart_temps_duree INTEGER NOT NULL DEFAULT 10,
    faute_max INTEGER NOT NULL DEFAULT 5,
    points_victoire INTEGER NOT NULL DEFAULT 2,
    points_defaite INTEGER NOT NULL DEFAULT 1,
    usa_max INTEGER NOT NULL DEFAULT 100,
    etranger_max INTEGER NOT NULL DEFAULT 100,
    age_min_espoirs INTEGER NOT NULL DEFAULT 18,
    age_max_espoirs INTEGER NOT NULL DEFAULT 22,
    nombre_joueurs_autorises INTEGER NOT NULL DEFAULT 12,
    a_un_cursus INTEGER NOT NULL DEFAULT 0,
    nombre_annees_max_cursus INTEGER NOT NULL DEFAULT 0,
    nationalite_joueurs_nationaux INTEGER NOT NULL DEFAULT 0,
    duree_min_pigistes_medicaux INTEGER NOT NULL DEFAULT 255,
    schedule_over_several_years INTEGER NOT NULL DEFAULT 0,
    date_debut INTEGER NOT NULL DEFAULT 0 -- seconds (DateMetier)
);

-- National-team competitions (CompetitionInternationale); type is the tournament family.
CREATE TABLE DYN_championnat_international (
    id INTEGER PRIMARY KEY,
    nom TEXT,
    abrev TEXT,
    nom_organisateur TEXT,
    abrev_logo TEXT,
    sexe INTEGER NOT NULL DEFAULT 0,
    reputation INTEGER NOT NULL DEFAULT 0,
    type_competition INTEGER NOT NULL DEFAULT 0,
    type_simulation INTEGER NOT NULL DEFAULT 0,
    categorie_age INTEGER NOT NULL DEFAULT 0,
    id_competition_associee INTEGER NOT NULL DEFAULT 0,
    type_association INTEGER NOT NULL DEFAULT 0,
    is_active INTEGER NOT NULL DEFAULT 1,
    type INTEGER NOT NULL DEFAULT 0,
    id_continent INTEGER NOT NULL DEFAULT 0,
    frequence INTEGER NOT NULL DEFAULT 1,
    generate_schedule_on_july_1st INTEGER NOT NULL DEFAULT 0,
    a_un_pays_organisateur INTEGER NOT NULL DEFAULT 0,
    nb_quart_temps INTEGER NOT NULL DEFAULT 4,
    quart_temps_duree INTEGER NOT NULL DEFAULT 10,
    faute_max INTEGER NOT NULL DEFAULT 5,
    points_victoire INTEGER NOT NULL DEFAULT 2,
    points_defaite INTEGER NOT NULL DEFAULT 1,
    usa_max INTEGER NOT NULL DEFAULT 100,
    etranger_max INTEGER NOT NULL DEFAULT 100,
    age_min_espoirs INTEGER NOT NULL DEFAULT 18,
    age_max_espoirs INTEGER NOT NULL DEFAULT 22,
    nombre_joueurs_autorises INTEGER NOT NULL DEFAULT 12,
    a_un_cursus INTEGER NOT NULL DEFAULT 0,
    nombre_annees_max_cursus INTEGER NOT NULL DEFAULT 0,
    nationalite_joueurs_nationaux INTEGER NOT NULL DEFAULT 0,
    duree_min_pigistes_medicaux INTEGER NOT NULL DEFAULT 255,
    schedule_over_several_years INTEGER NOT NULL DEFAULT 0,
    date_debut INTEGER NOT NULL DEFAULT 0 -- seconds (DateMetier)
);

-- Phases of a competition (PhaseCompetition, PhaseElimination); type_phase picks the class in Phases_SVC.
CREATE TABLE STA_competition_phase (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    ordre INTEGER NOT NULL DEFAULT 0,
    type_phase INTEGER NOT NULL,
    type_classement INTEGER NOT NULL DEFAULT 0,
    provenance_equipes INTEGER NOT NULL DEFAULT 0,
    type_date_debut INTEGER NOT NULL DEFAULT 0,
    date_debut INTEGER NOT NULL DEFAULT 0,
    ecart_matchs INTEGER NOT NULL DEFAULT 0,
    nombre_matchs INTEGER NOT NULL DEFAULT 0,
    nombre_groupes INTEGER NOT NULL DEFAULT 0,
    nombre_equipes_par_groupe INTEGER NOT NULL DEFAULT 0,
    nombre_equipes_total INTEGER NOT NULL DEFAULT 0,
    nombre_equipes_qualifiees_par_groupe INTEGER NOT NULL DEFAULT 0,
    numero_depart_groupes INTEGER NOT NULL DEFAULT 0,
    type_nommage_groupes INTEGER NOT NULL DEFAULT 0,
    type_repartition INTEGER NOT NULL DEFAULT 0,
    type_groupe INTEGER NOT NULL DEFAULT 0,
    report_classement INTEGER NOT NULL DEFAULT 0,
    is_active INTEGER NOT NULL DEFAULT 1,
    nom_phase TEXT,
    description_phase TEXT,
    recompenses_journee_annulees INTEGER NOT NULL DEFAULT 0,
    recompenses_semaine_annulees INTEGER NOT NULL DEFAULT 0,
    recompenses_mois_annulees INTEGER NOT NULL DEFAULT 0,
    type_mvp_phase INTEGER NOT NULL DEFAULT 0,
    autorise_selections_nationales INTEGER NOT NULL DEFAULT 1,
    priorite_matchs INTEGER NOT NULL DEFAULT 0,
    -- knockout phases only
    nombre_equipes_qualifiees INTEGER NOT NULL DEFAULT 0,
    nombre_matchs_finale INTEGER NOT NULL DEFAULT 0,
    tour_max INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE STA_competition_phase_concurrente (
    id_phase INTEGER NOT NULL,
    id_phase_concurrente INTEGER NOT NULL
);

CREATE TABLE STA_competition_schedules_to_generate_after (
    id_phase INTEGER NOT NULL,
    id_competition_to_generate INTEGER NOT NULL,
    nb_days_to_wait INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE STA_phase_start_meeting_national_team (
    id_phase INTEGER NOT NULL,
    journee INTEGER NOT NULL,
    nb_days_before INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE STA_phase_end_meeting_national_team (
    id_phase INTEGER NOT NULL,
    journee INTEGER NOT NULL,
    nb_days_after INTEGER NOT NULL DEFAULT 0,
    end_phase_all_teams INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE STA_competition_phase_nom_tours (
    id_phase INTEGER NOT NULL,
    tour INTEGER NOT NULL,
    cle_localisation TEXT NOT NULL DEFAULT ''
);

CREATE TABLE STA_competition_a_attendre (
    id INTEGER PRIMARY KEY,
    id_phase INTEGER NOT NULL,
    id_competition_a_attendre INTEGER NOT NULL,
    ordre_phase_a_attendre INTEGER NOT NULL DEFAULT 0,
    type_attente INTEGER NOT NULL DEFAULT 0,
    journee_a_attendre INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE STA_competition_phase_equipes_qualifiees (
    id INTEGER PRIMARY KEY,
    id_phase INTEGER NOT NULL,
    id_competition_origine INTEGER NOT NULL DEFAULT 0,
    phase_origine INTEGER NOT NULL DEFAULT 0,
    position_origine INTEGER NOT NULL DEFAULT 0,
    type_position_origine INTEGER NOT NULL DEFAULT 0,
    groupe_origine INTEGER NOT NULL DEFAULT 0,
    id_conference_origine INTEGER NOT NULL DEFAULT 0,
    type_qualification INTEGER NOT NULL DEFAULT 0,
    type_anteriorite INTEGER NOT NULL DEFAULT 0,
    est_ce_optionnel INTEGER NOT NULL DEFAULT 0,
    id_equipe_origine INTEGER NOT NULL DEFAULT 0
);

-- Draw slots (CompetitionBracket). type_provenance_equipe and id_competition_equipe_qualifiee (the team
-- of a fixed slot) are the names used by NouvellePartie_SVC.
CREATE TABLE STA_competition_phase_brackets (
    id INTEGER PRIMARY KEY,
    id_phase INTEGER NOT NULL,
    tour INTEGER NOT NULL DEFAULT 0,
    position_equipe_phase_precedente INTEGER NOT NULL DEFAULT 0,
    position_adversaire INTEGER NOT NULL DEFAULT 0,
    groupe_equipe_phase_precedente INTEGER NOT NULL DEFAULT 0,
    id_competition_phase_precedente INTEGER NOT NULL DEFAULT 0,
    ordre_phase_precedente INTEGER NOT NULL DEFAULT 0,
    type_provenance_equipe INTEGER NOT NULL DEFAULT 0,
    index_match_tour_precedent INTEGER NOT NULL DEFAULT 0,
    tour_precedent INTEGER NOT NULL DEFAULT 0,
    index_match INTEGER NOT NULL DEFAULT 0,
    type_position_phase_precedente INTEGER NOT NULL DEFAULT 0,
    id_conference INTEGER NOT NULL DEFAULT 0,
    id_groupe INTEGER NOT NULL DEFAULT 0,
    id_competition_equipe_qualifiee INTEGER NOT NULL DEFAULT 0
);

-- Breaks in a phase's schedule, as day/month.
CREATE TABLE STA_competition_coupure (
    id_phase INTEGER NOT NULL,
    jour_debut INTEGER NOT NULL,
    mois_debut INTEGER NOT NULL,
    jour_fin INTEGER NOT NULL,
    mois_fin INTEGER NOT NULL
);

CREATE TABLE STA_competition_jours_matchs (
    id_phase INTEGER NOT NULL,
    journee INTEGER NOT NULL DEFAULT 0,
    tour INTEGER NOT NULL DEFAULT 0,
    numero_match INTEGER NOT NULL DEFAULT 0,
    jour_semaine INTEGER NOT NULL DEFAULT 0,
    numero_semaine INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE STA_competition_relegation_promotion (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    type INTEGER NOT NULL,
    ordre_phase INTEGER NOT NULL DEFAULT 0,
    position INTEGER NOT NULL,
    id_competition_future INTEGER NOT NULL DEFAULT 0,
    id_conference INTEGER NOT NULL DEFAULT 0,
    groupe INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE STA_competition_equipe_non_relegable (
    id_competition INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    peut_monter INTEGER NOT NULL DEFAULT 0,
    peut_descendre INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_competition, id_equipe)
);

CREATE TABLE STA_competition_classement_final_impose (
    id_competition INTEGER NOT NULL,
    position_finale INTEGER NOT NULL,
    ordre_phase INTEGER NOT NULL DEFAULT 0,
    position_equipe_phase INTEGER NOT NULL,
    groupe_equipe INTEGER NOT NULL DEFAULT 0,
    conference_equipe INTEGER NOT NULL DEFAULT 0
);

-- Individual awards handed out by a competition (one row per competition).
CREATE TABLE STA_competition_informations_recompenses (
    id_competition INTEGER PRIMARY KEY,
    type_recompense_mvp_journee INTEGER NOT NULL DEFAULT 0,
    type_repartition_mvp_journee INTEGER NOT NULL DEFAULT 0,
    type5a_generer_journee INTEGER NOT NULL DEFAULT 0,
    nombre5a_generer_journee INTEGER NOT NULL DEFAULT 0,
    type_recompense_mvp_semaine INTEGER NOT NULL DEFAULT 0,
    type_repartition_mvp_semaine INTEGER NOT NULL DEFAULT 0,
    type5a_generer_semaine INTEGER NOT NULL DEFAULT 0,
    nombre5a_generer_semaine INTEGER NOT NULL DEFAULT 0,
    type_repartition_mvp_mois INTEGER NOT NULL DEFAULT 0,
    type_recompense_jeune_mois INTEGER NOT NULL DEFAULT 0,
    type_repartition_mvp_jeune_mois INTEGER NOT NULL DEFAULT 0,
    type5a_generer_mois INTEGER NOT NULL DEFAULT 0,
    nombre5a_generer_mois INTEGER NOT NULL DEFAULT 0,
    type_recompense_mvp_phase INTEGER NOT NULL DEFAULT 0,
    type_recompense_mvp_annee INTEGER NOT NULL DEFAULT 0,
    type_repartition_mvp_annee INTEGER NOT NULL DEFAULT 0,
    type_recompense_jeune_annee INTEGER NOT NULL DEFAULT 0,
    type_repartition_mvp_jeune_annee INTEGER NOT NULL DEFAULT 0,
    type_recompense_defenseur_annee INTEGER NOT NULL DEFAULT 0,
    type_repartition_defenseur_annee INTEGER NOT NULL DEFAULT 0,
    type_recompense6eme_homme_annee INTEGER NOT NULL DEFAULT 0,
    type_repartition6eme_homme_annee INTEGER NOT NULL DEFAULT 0,
    type_recompense_coach_annee INTEGER NOT NULL DEFAULT 0,
    type5a_generer_annee INTEGER NOT NULL DEFAULT 0,
    nombre5a_generer_annee INTEGER NOT NULL DEFAULT 0,
    type5jeune_a_generer_annee INTEGER NOT NULL DEFAULT 0,
    nombre5jeune_a_generer_annee INTEGER NOT NULL DEFAULT 0,
    type_choix_jeune INTEGER NOT NULL DEFAULT 0,
    age_max_jeune INTEGER NOT NULL DEFAULT 0,
    ordre_phase_generer_recompenses_annuelles INTEGER NOT NULL DEFAULT 0,
    -- localisation keys naming the yearly awards of this competition ('' = the generic name)
    cle_loca_mvp_annee TEXT NOT NULL DEFAULT '',
    cle_loca_jeune_annee TEXT NOT NULL DEFAULT '',
    cle_loca6eme_homme_annee TEXT NOT NULL DEFAULT '',
    cle_loca_defenseur_annee TEXT NOT NULL DEFAULT '',
    cle_loca_meilleure_progression TEXT NOT NULL DEFAULT '',
    cle_loca_coach_annee TEXT NOT NULL DEFAULT ''
);

-- Phases currently waiting for another competition.
CREATE TABLE DYN_competition_en_attente (
    id_competition INTEGER NOT NULL,
    id_phase INTEGER NOT NULL,
    id_attente INTEGER NOT NULL
);

-- Divisions of a championship's conferences (DivisionChampionnat); DYN_conference_equipe.division points here.
CREATE TABLE DYN_division_championnat (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    id_conference INTEGER NOT NULL DEFAULT 0,
    nom TEXT NOT NULL DEFAULT ''
);

-- Conference of each team in the NCAA standings (Ncaa_SVC): idt = team id.
CREATE TABLE DYN_classement_divisions (
    idt INTEGER NOT NULL,
    conf INTEGER NOT NULL
);

-- Standings per competition, phase and season (Classements_DAO): one row per team (idt); historique is the
-- text form of the standings history (ClassementX.EtatsHistoriqueString). Plain leagues, groups, conferences.
CREATE TABLE DYN_classement_classique (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    id_phase INTEGER NOT NULL,
    idt INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    position INTEGER NOT NULL DEFAULT 0,
    points INTEGER NOT NULL DEFAULT 0,
    victoires INTEGER NOT NULL DEFAULT 0,
    defaites INTEGER NOT NULL DEFAULT 0,
    historique TEXT NOT NULL DEFAULT ''
);

CREATE TABLE DYN_classement_poules (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    id_phase INTEGER NOT NULL,
    idt INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    groupe INTEGER NOT NULL DEFAULT 0,
    position INTEGER NOT NULL DEFAULT 0,
    points INTEGER NOT NULL DEFAULT 0,
    victoires INTEGER NOT NULL DEFAULT 0,
    defaites INTEGER NOT NULL DEFAULT 0,
    historique TEXT NOT NULL DEFAULT ''
);

CREATE TABLE DYN_classement_conferences (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    id_phase INTEGER NOT NULL,
    idt INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    conference INTEGER NOT NULL DEFAULT 0,
    division INTEGER NOT NULL DEFAULT 0,
    position INTEGER NOT NULL DEFAULT 0,
    position_conference INTEGER NOT NULL DEFAULT 0,
    position_division INTEGER NOT NULL DEFAULT 0,
    points INTEGER NOT NULL DEFAULT 0,
    victoires INTEGER NOT NULL DEFAULT 0,
    defaites INTEGER NOT NULL DEFAULT 0,
    victoires_conference INTEGER NOT NULL DEFAULT 0,
    defaites_conference INTEGER NOT NULL DEFAULT 0,
    historique TEXT NOT NULL DEFAULT ''
);

-- Final ranking of a competition per season; phase_elimination is the knockout phase a team went out in.
CREATE TABLE DYN_classement_final (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    idt INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    position INTEGER NOT NULL DEFAULT 0,
    phase_elimination INTEGER NOT NULL DEFAULT 0,
    victoires INTEGER NOT NULL DEFAULT 0,
    defaites INTEGER NOT NULL DEFAULT 0
);

-- Progress of each competition through its season (Championnats_DAO).
CREATE TABLE DYN_avancement_championnat (
    id_competition INTEGER PRIMARY KEY,
    avancement INTEGER NOT NULL DEFAULT 0
);

-- Average level of the players of a league by reputation and sex, per tier (stars, good players, bench, weak),
-- with the yearly salaries of each tier (CompetitionNiveauMoyen_DAO); the youth table is also by age.
CREATE TABLE STA_competition_niveau_moyen_pro (
    reputation INTEGER NOT NULL,
    sexe INTEGER NOT NULL,
    nb_joueur INTEGER NOT NULL DEFAULT 12,
    min_star REAL NOT NULL DEFAULT 0,
    max_star REAL NOT NULL DEFAULT 0,
    min_bon REAL NOT NULL DEFAULT 0,
    max_bon REAL NOT NULL DEFAULT 0,
    min_remplacant REAL NOT NULL DEFAULT 0,
    max_remplacant REAL NOT NULL DEFAULT 0,
    min_mauvais REAL NOT NULL DEFAULT 0,
    max_mauvais REAL NOT NULL DEFAULT 0,
    nb_stars_approx INTEGER NOT NULL DEFAULT 0,
    nb_bons_approx INTEGER NOT NULL DEFAULT 0,
    nb_remplacants_approx INTEGER NOT NULL DEFAULT 0,
    nb_mauvais_approx INTEGER NOT NULL DEFAULT 0,
    salaire_annuel_star INTEGER NOT NULL DEFAULT 0,
    salaire_annuel_bon INTEGER NOT NULL DEFAULT 0,
    salaire_annuel_remplacant INTEGER NOT NULL DEFAULT 0,
    salaire_annuel_mauvais INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (reputation, sexe)
);

CREATE TABLE STA_competition_niveau_moyen_espoir (
    reputation INTEGER NOT NULL,
    sexe INTEGER NOT NULL,
    age INTEGER NOT NULL,
    nb_joueur INTEGER NOT NULL DEFAULT 12,
    min_star REAL NOT NULL DEFAULT 0,
    max_star REAL NOT NULL DEFAULT 0,
    min_bon REAL NOT NULL DEFAULT 0,
    max_bon REAL NOT NULL DEFAULT 0,
    min_remplacant REAL NOT NULL DEFAULT 0,
    max_remplacant REAL NOT NULL DEFAULT 0,
    min_mauvais REAL NOT NULL DEFAULT 0,
    max_mauvais REAL NOT NULL DEFAULT 0,
    nb_stars_approx INTEGER NOT NULL DEFAULT 0,
    nb_bons_approx INTEGER NOT NULL DEFAULT 0,
    nb_remplacants_approx INTEGER NOT NULL DEFAULT 0,
    nb_mauvais_approx INTEGER NOT NULL DEFAULT 0,
    taille_moyenne INTEGER NOT NULL DEFAULT 190,
    PRIMARY KEY (reputation, sexe, age)
);

-- League news items (InformationsChampionnat_DAO); date in seconds (DateMetier), info1..info10 the item arguments.
CREATE TABLE DYN_information_championnat (
    id INTEGER PRIMARY KEY,
    date INTEGER NOT NULL,
    ligue_id INTEGER NOT NULL,
    sujet TEXT NOT NULL DEFAULT '',
    type INTEGER NOT NULL DEFAULT 0,
    info1 INTEGER NOT NULL DEFAULT 0,
    info2 INTEGER NOT NULL DEFAULT 0,
    info3 INTEGER NOT NULL DEFAULT 0,
    info4 INTEGER NOT NULL DEFAULT 0,
    info5 INTEGER NOT NULL DEFAULT 0,
    info6 INTEGER NOT NULL DEFAULT 0,
    info7 INTEGER NOT NULL DEFAULT 0,
    info8 INTEGER NOT NULL DEFAULT 0,
    info9 INTEGER NOT NULL DEFAULT 0,
    info10 TEXT NOT NULL DEFAULT ''
);

-- Host country of a national-team competition per season, and the teams qualified for it (CompetitionsNationales_DAO).
CREATE TABLE DYN_lieu_competition (
    id_competition INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    id_pays INTEGER NOT NULL,
    PRIMARY KEY (id_competition, annee)
);

CREATE TABLE DYN_equipe_qualifiee (
    id_competition INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    type_qualification INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_competition, id_equipe, annee)
);

-- Conferences of a championship (ConferenceChampionnat); their divisions are DYN_division_championnat.
CREATE TABLE DYN_conference_championnat (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    nom TEXT NOT NULL DEFAULT '',
    has_playoffs INTEGER NOT NULL DEFAULT 0,
    nombre_equipes_playoffs INTEGER NOT NULL DEFAULT 0
);

-- NBA rookie salary scale by draft pick and contract year (NBA_DAO).
CREATE TABLE STA_nba_rookie_scale (
    position INTEGER NOT NULL,
    annee_contrat INTEGER NOT NULL,
    salaire INTEGER NOT NULL,
    PRIMARY KEY (position, annee_contrat)
);

-- Recruitment windows (PeriodesRecrutement_DAO): the theoretical ones of each competition (dates as text rules,
-- limites_contrats "type:limit;...", types_contrats_sans_limites "type;...") and the dated ones of the season
-- (dates in seconds).
CREATE TABLE STA_periode_recrutement_theorique (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    type_date_debut_negociations INTEGER NOT NULL DEFAULT 0,
    date_debut_negociations TEXT NOT NULL DEFAULT '',
    type_date_debut_signature INTEGER NOT NULL DEFAULT 0,
    date_debut_signature TEXT NOT NULL DEFAULT '',
    type_date_fin INTEGER NOT NULL DEFAULT 0,
    date_fin TEXT NOT NULL DEFAULT '',
    limites_contrats TEXT NOT NULL DEFAULT '',
    types_contrats_sans_limites TEXT NOT NULL DEFAULT '',
    limite_nb_joueurs INTEGER NOT NULL DEFAULT 255,
    renouvellement INTEGER NOT NULL DEFAULT 1,
    limite_nb_joueurs_etrangers INTEGER NOT NULL DEFAULT 255,
    trades INTEGER NOT NULL DEFAULT 0,
    type_periode INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_periode_recrutement (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    id_periode_theorique INTEGER NOT NULL DEFAULT 0,
    date_debut_negociations INTEGER NOT NULL,
    date_debut_signature INTEGER NOT NULL,
    date_fin INTEGER NOT NULL,
    limites_contrats TEXT NOT NULL DEFAULT '',
    types_contrats_sans_limites TEXT NOT NULL DEFAULT '',
    limite_nb_joueurs INTEGER NOT NULL DEFAULT 255,
    renouvellement INTEGER NOT NULL DEFAULT 1,
    limite_renouvellements INTEGER NOT NULL DEFAULT 255,
    trades INTEGER NOT NULL DEFAULT 0,
    type_periode INTEGER NOT NULL DEFAULT 0
);

-- Trophies (places 1-3) of the teams and their coaches per season of a competition (Trophée_DAO).
CREATE TABLE DYN_trophee (
    id INTEGER PRIMARY KEY,
    id_equipe INTEGER NOT NULL,
    id_competition INTEGER NOT NULL,
    position INTEGER NOT NULL DEFAULT 1,
    pays_id INTEGER NOT NULL DEFAULT 0,
    saison_debut INTEGER NOT NULL,
    saison_fin INTEGER NOT NULL,
    id_coach INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_trophee_competition ON DYN_trophee (id_competition, saison_debut);

-- NBA drafts (NBA_DAO, Drafts_SVC): the picks of each draft (annee = year of the draft), their owner (idt), the team
-- whose record sets the position (idt_origine), round, position (0 before the draw), the player chosen and the team
-- he came from; and the players who declared for a draft.
CREATE TABLE DYN_draft_pick (
    id INTEGER PRIMARY KEY,
    id_competition INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    idt INTEGER NOT NULL,
    idt_origine INTEGER NOT NULL,
    tour INTEGER NOT NULL,
    position INTEGER NOT NULL DEFAULT 0,
    joueur_choisi INTEGER NOT NULL DEFAULT 0,
    idt_origine_joueur INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_draft_inscrit (
    id_competition INTEGER NOT NULL,
    annee INTEGER NOT NULL,
    id_joueur INTEGER NOT NULL,
    PRIMARY KEY (id_competition, annee, id_joueur)
);
