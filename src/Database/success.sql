-- The achievements list read by Achievements_SVC: cle is the Steam key, type_achievement and type_icone
-- TypeDeSuccess values (Achievement).
CREATE TABLE achievement (
    cle TEXT PRIMARY KEY,
    type_achievement INTEGER NOT NULL DEFAULT 0,
    type_icone INTEGER NOT NULL DEFAULT 0
);
VACUUM;
