-- Coaches and staff. attribut_controle_user = 1 marks the user's coach; equipe_id / equipe_nationale_id are
-- the club and national team (0 = none).
CREATE TABLE DYN_person (
    id_person INTEGER PRIMARY KEY,
    nom TEXT NOT NULL DEFAULT '',
    prenom TEXT NOT NULL DEFAULT '',
    equipe_id INTEGER NOT NULL DEFAULT 0,
    equipe_nationale_id INTEGER NOT NULL DEFAULT 0,
    retraite INTEGER NOT NULL DEFAULT 0,
    is_Alive INTEGER NOT NULL DEFAULT 1,
    attribut_controle_user INTEGER NOT NULL DEFAULT 0
);
