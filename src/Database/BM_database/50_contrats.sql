-- Contracts. accepte holds an ApprobationContrat value.

-- Player contracts.
CREATE TABLE DYN_contrat (
    id_joueur INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    accepte INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_contrat_joueur ON DYN_contrat (id_joueur);

-- Coach and staff contracts: type_contrat is a ContratPerson.Type (club or national team), job_type a JobType.
CREATE TABLE DYN_contrat_person (
    id INTEGER PRIMARY KEY,
    id_person INTEGER NOT NULL,
    id_equipe INTEGER NOT NULL,
    type_contrat INTEGER NOT NULL DEFAULT 0,
    job_type INTEGER NOT NULL DEFAULT 0,
    accepte INTEGER NOT NULL DEFAULT 0
);
CREATE INDEX IX_DYN_contrat_person_person ON DYN_contrat_person (id_person);
