-- Scheduled game events (Evenement): fonction names the handler, arg_id..arg_id9 are its integer
-- arguments and arg_id10 an optional text argument.
CREATE TABLE DYN_evenement (
    id INTEGER PRIMARY KEY,
    date_jour INTEGER NOT NULL,
    date_mois INTEGER NOT NULL,
    date_annee INTEGER NOT NULL,
    fonction TEXT NOT NULL,
    arg_id INTEGER NOT NULL DEFAULT 0,
    arg_id2 INTEGER NOT NULL DEFAULT 0,
    arg_id3 INTEGER NOT NULL DEFAULT 0,
    arg_id4 INTEGER NOT NULL DEFAULT 0,
    arg_id5 INTEGER NOT NULL DEFAULT 0,
    arg_id6 INTEGER NOT NULL DEFAULT 0,
    arg_id7 INTEGER NOT NULL DEFAULT 0,
    arg_id8 INTEGER NOT NULL DEFAULT 0,
    arg_id9 INTEGER NOT NULL DEFAULT 0,
    arg_id10 TEXT
);
CREATE INDEX IX_DYN_evenement_annee ON DYN_evenement (date_annee);
