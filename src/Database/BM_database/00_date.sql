-- The reference world: schema and rows.
CREATE TABLE DYN_date (date_jour INTEGER NOT NULL, date_mois INTEGER NOT NULL, date_annee INTEGER NOT NULL);
INSERT INTO DYN_date VALUES (1, 7, 2024);
