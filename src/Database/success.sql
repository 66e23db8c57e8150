-- The achievements list read by Achievements_SVC.
VACUUM;
