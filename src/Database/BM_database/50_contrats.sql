-- Contracts. accepte holds an ApprobationContrat value; dates are day/month/year columns (debut = start,
-- fin = end, emission = offer date); 0 = none.

-- Player contracts (Contrats_DAO). id_besoin is the team need (DYN_besoin_joueur_equipe) the offer answers;
-- type_contrat / type_negociation / type_exception are the contract, negotiation and NBA exception types.
CREATE TABLE DYN_contrat (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    id_besoin INTEGER NOT NULL DEFAULT 0,
    type_contrat INTEGER NOT NULL DEFAULT 0,
    type_negociation INTEGER NOT NULL DEFAULT 0,
    type_exception INTEGER NOT NULL DEFAULT 0,
    accepte INTEGER NOT NULL DEFAULT 0,
    salaire INTEGER NOT NULL DEFAULT 0,
    prime INTEGER NOT NULL DEFAULT 0,
    victoire_championnat INTEGER NOT NULL DEFAULT 0,
    victoire_coupe INTEGER NOT NULL DEFAULT 0,
    statut INTEGER NOT NULL DEFAULT 0,
    responsabilite INTEGER NOT NULL DEFAULT 0,
    promesse INTEGER NOT NULL DEFAULT 0,
    augmentation_annuelle REAL NOT NULL DEFAULT 0,
    voiture INTEGER NOT NULL DEFAULT 0,
    logement INTEGER NOT NULL DEFAULT 0,
    clause_liberatoire INTEGER NOT NULL DEFAULT 0,
    liberation_non_qualification_europe INTEGER NOT NULL DEFAULT 0,
    liberation_relegation INTEGER NOT NULL DEFAULT 0,
    id_joueur_blesse INTEGER NOT NULL DEFAULT 0,
    debut_jour INTEGER NOT NULL DEFAULT 0,
    debut_mois INTEGER NOT NULL DEFAULT 0,
    debut_annee INTEGER NOT NULL DEFAULT 0,
    fin_jour INTEGER NOT NULL DEFAULT 0,
    fin_mois INTEGER NOT NULL DEFAULT 0,
    fin_annee INTEGER NOT NULL DEFAULT 0,
    emission_jour INTEGER NOT NULL DEFAULT 0,
    emission_mois INTEGER NOT NULL DEFAULT 0,
    emission_annee INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_contrat_joueur ON DYN_contrat (id_joueur);

-- Coach and staff contracts: type_contrat is a ContratPerson.Type (club or national team), job_type a JobType.
CREATE TABLE DYN_contrat_person (
    id INTEGER PRIMARY KEY,
    id_person INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    type_contrat INTEGER NOT NULL DEFAULT 0,
    type_negociation INTEGER NOT NULL DEFAULT 0,
    job_type INTEGER NOT NULL DEFAULT 0,
    accepte INTEGER NOT NULL DEFAULT 0,
    salaire INTEGER NOT NULL DEFAULT 0,
    prime INTEGER NOT NULL DEFAULT 0,
    victoire_championnat INTEGER NOT NULL DEFAULT 0,
    victoire_coupe INTEGER NOT NULL DEFAULT 0,
    debut_jour INTEGER NOT NULL DEFAULT 0,
    debut_mois INTEGER NOT NULL DEFAULT 0,
    debut_annee INTEGER NOT NULL DEFAULT 0,
    fin_jour INTEGER NOT NULL DEFAULT 0,
    fin_mois INTEGER NOT NULL DEFAULT 0,
    fin_annee INTEGER NOT NULL DEFAULT 0,
    emission_jour INTEGER NOT NULL DEFAULT 0,
    emission_mois INTEGER NOT NULL DEFAULT 0,
    emission_annee INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_contrat_person_person ON DYN_contrat_person (id_person);

-- Names of the NBA contract exceptions and contract types (ContratsNBA_DAO).
CREATE TABLE STA_exception_nba (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL
);

CREATE TABLE STA_type_contrat_nba (
    id INTEGER PRIMARY KEY,
    nom TEXT NOT NULL
);

-- Yearly salary (euros) a player asks for by rating and sex (SalariesWanted_DAO).
CREATE TABLE STA_salary_wanted (
    average REAL NOT NULL,
    gender INTEGER NOT NULL,
    salary_year_euros INTEGER NOT NULL
);

-- Transfer and loan offers between teams (Transfert_DAO, Pret_DAO): idt_emission makes the offer to idt_reception;
-- ancien = 1 for a settled transfer; a loan's date is in seconds (DateMetier).
CREATE TABLE DYN_transfert (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    idt_emission INTEGER NOT NULL,
    idt_reception INTEGER NOT NULL,
    accepte INTEGER NOT NULL DEFAULT 0,
    montant INTEGER NOT NULL DEFAULT 0,
    ancien INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_pret (
    id INTEGER PRIMARY KEY,
    id_joueur INTEGER NOT NULL,
    idt_emission INTEGER NOT NULL,
    idt_reception INTEGER NOT NULL,
    accepte INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL DEFAULT 0
);

-- Recruitment needs of a team (BesoinJoueurEquipe_DAO): phase 0 analysis requested, 1 searching, 2 offer sent,
-- 3 trade sent, 4 met, 5 interest shown; the players considered for each need.
CREATE TABLE DYN_besoin_joueur_equipe (
    id INTEGER PRIMARY KEY,
    id_equipe INTEGER NOT NULL,
    type INTEGER NOT NULL DEFAULT 0,
    phase INTEGER NOT NULL DEFAULT 0,
    nationalite INTEGER NOT NULL DEFAULT 0,
    prix_souhaite INTEGER NOT NULL DEFAULT 0,
    prix_max INTEGER NOT NULL DEFAULT 0,
    status INTEGER NOT NULL DEFAULT 0,
    poste INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_besoin_joueur_equipe_joueur (
    id_besoin INTEGER NOT NULL,
    id_joueur INTEGER NOT NULL,
    PRIMARY KEY (id_besoin, id_joueur)
);

-- NBA trades (ContratsNBA_DAO, ContratNBA_SVC): date in seconds; etat 1 done, 2 refused, 3 sent and awaiting an
-- answer; the players (idj) or picks (id_draft) each team sends.
CREATE TABLE DYN_trade_nba (
    id INTEGER PRIMARY KEY,
    id_besoin INTEGER NOT NULL DEFAULT 0,
    date INTEGER NOT NULL DEFAULT 0,
    idt1 INTEGER NOT NULL,
    idt2 INTEGER NOT NULL,
    idt3 INTEGER NOT NULL DEFAULT 0,
    etat INTEGER NOT NULL DEFAULT 0,
    accepte_idt1 INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE DYN_trade_nba_element (
    id_trade INTEGER NOT NULL,
    idj INTEGER NOT NULL DEFAULT 0,
    id_draft INTEGER NOT NULL DEFAULT 0,
    idt_emet INTEGER NOT NULL,
    idt_recep INTEGER NOT NULL
);
