-- The statistics database of the reference world (attached to a career's connection as "stats").
VACUUM;
