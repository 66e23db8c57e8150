-- The statistics database of the reference world (attached to a career's connection as "stats").

-- Box score of a player in a match, as read by simulation.cs (player of the game, top scorer,
-- rebounder and passer).
CREATE TABLE DYN_stat (
    match_id INTEGER NOT NULL,
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    evaluation INTEGER NOT NULL DEFAULT 0,
    points INTEGER NOT NULL DEFAULT 0,
    rebond_def INTEGER NOT NULL DEFAULT 0,
    rebond_off INTEGER NOT NULL DEFAULT 0,
    passe_decisive INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (match_id, id_joueur)
);

-- Points scored (attaque) and conceded (defense) per game by a team in a competition; coupe = 0 for
-- league games (tie-breaks in EgaliteClassement).
CREATE TABLE DYN_stat_equipe_moyenne (
    id_championnat INTEGER NOT NULL,
    coupe INTEGER NOT NULL DEFAULT 0,
    id_equipe INTEGER NOT NULL,
    attaque INTEGER NOT NULL DEFAULT 0,
    defense INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_championnat, coupe, id_equipe)
);

-- A player's box score in one match (StatistiquesJoueur, summed per team by StatistiquesEquipe);
-- temps_de_jeu in milliseconds, cinq_majeur = 1 for a starter.
CREATE TABLE DYN_statistiques_joueur (
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    id_match INTEGER NOT NULL,
    id_competition INTEGER NOT NULL DEFAULT 0,
    id_phase INTEGER NOT NULL DEFAULT 0,
    type_competition INTEGER NOT NULL DEFAULT 0,
    cinq_majeur INTEGER NOT NULL DEFAULT 0,
    temps_de_jeu INTEGER NOT NULL DEFAULT 0,
    points INTEGER NOT NULL DEFAULT 0,
    tirs_tentes INTEGER NOT NULL DEFAULT 0,
    tirs_reussis INTEGER NOT NULL DEFAULT 0,
    trois_pts_tentes INTEGER NOT NULL DEFAULT 0,
    trois_pts_reussis INTEGER NOT NULL DEFAULT 0,
    lf_tentes INTEGER NOT NULL DEFAULT 0,
    lf_reussis INTEGER NOT NULL DEFAULT 0,
    rebonds_off INTEGER NOT NULL DEFAULT 0,
    rebonds_def INTEGER NOT NULL DEFAULT 0,
    passes_decisives INTEGER NOT NULL DEFAULT 0,
    interceptions INTEGER NOT NULL DEFAULT 0,
    contres INTEGER NOT NULL DEFAULT 0,
    balles_perdues INTEGER NOT NULL DEFAULT 0,
    fautes INTEGER NOT NULL DEFAULT 0,
    fautes_provoquees INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_match, id_joueur)
);
CREATE INDEX IX_DYN_statistiques_joueur_joueur ON DYN_statistiques_joueur (id_joueur);

-- Season totals of a player per team, competition and phase (StatistiquesArchivesJoueur); secondes
-- is the playing time.
CREATE TABLE DYN_statistiques_archives_joueur (
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    id_competition INTEGER NOT NULL,
    type_competition INTEGER NOT NULL DEFAULT 0,
    id_phase INTEGER NOT NULL DEFAULT 0,
    nb_matchs INTEGER NOT NULL DEFAULT 0,
    secondes INTEGER NOT NULL DEFAULT 0,
    points INTEGER NOT NULL DEFAULT 0,
    tirs_tentes INTEGER NOT NULL DEFAULT 0,
    tirs_reussis INTEGER NOT NULL DEFAULT 0,
    trois_pts_tentes INTEGER NOT NULL DEFAULT 0,
    trois_pts_reussis INTEGER NOT NULL DEFAULT 0,
    lf_tentes INTEGER NOT NULL DEFAULT 0,
    lf_reussis INTEGER NOT NULL DEFAULT 0,
    rebonds_off INTEGER NOT NULL DEFAULT 0,
    rebonds_def INTEGER NOT NULL DEFAULT 0,
    passes_decisives INTEGER NOT NULL DEFAULT 0,
    interceptions INTEGER NOT NULL DEFAULT 0,
    contres INTEGER NOT NULL DEFAULT 0,
    balles_perdues INTEGER NOT NULL DEFAULT 0,
    fautes INTEGER NOT NULL DEFAULT 0,
    fautes_provoquees INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_statistiques_archives_joueur_joueur ON DYN_statistiques_archives_joueur (id_joueur);

-- Single-match records of a team's players and of a competition (StatistiquesRecordJoueur); date in
-- seconds (DateMetier).
CREATE TABLE DYN_records_equipe (
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    id_competition INTEGER NOT NULL DEFAULT 0,
    id_phase INTEGER NOT NULL DEFAULT 0,
    type_record INTEGER NOT NULL,
    valeur INTEGER NOT NULL DEFAULT 0,
    id_equipe_contre INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_records_competition (
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    id_competition INTEGER NOT NULL,
    id_phase INTEGER NOT NULL DEFAULT 0,
    type_record INTEGER NOT NULL,
    valeur INTEGER NOT NULL DEFAULT 0,
    id_equipe_contre INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL DEFAULT 0
);

-- Running figures of a team in a competition (StatistiqueComplementaireEquipe): serie is the current
-- streak; emptied at the end of each season.
CREATE TABLE DYN_statistique_complementaire_equipe (
    id_equipe INTEGER NOT NULL,
    id_competition INTEGER NOT NULL,
    serie INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (id_equipe, id_competition)
);

VACUUM;
