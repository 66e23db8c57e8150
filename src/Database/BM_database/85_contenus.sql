-- Content shipped with the game: the plays library (files in Includes/plays, reloaded from them by
-- Systemes_SVC.FixAllSystems; protection 1 = shipped, not editable) and the images that team logos are generated from
-- (files images/generation/<nom_image>.png; type 1 shape, 2 symbol, 3 pattern, 4 outline, patterns and outline linked
-- to their shape).
INSERT INTO DYN_systemes (id, nom, fichier, protection, formation_depart, defense, type, player_shooting, content) VALUES
(1, 'Flex', 'flex.xml', 1, 0, 0, 0, 2, '<systeme><objectif joueur="4" type="deplacement" x="-2.5" y="1.5" /><objectif joueur="2" type="deplacement" x="2" y="1" /><objectif joueur="5" type="deplacement" x="0" y="6" /><objectif joueur="2" type="deplacement" x="1.5" y="2" /></systeme>'),
(2, 'Horns', 'horns.xml', 1, 0, 0, 1, 1, '<systeme><objectif joueur="4" type="deplacement" x="-2.4" y="5.8" /><objectif joueur="5" type="deplacement" x="2.4" y="5.8" /><objectif joueur="2" type="deplacement" x="-6.5" y="1" /><objectif joueur="3" type="deplacement" x="6.5" y="1" /><objectif joueur="1" type="penetration" x="0" y="1.2" /></systeme>'),
(3, 'Pick and roll', 'pick_and_roll.xml', 1, 0, 0, 0, 5, '<systeme><objectif joueur="5" type="deplacement" x="0.8" y="7" /><objectif joueur="1" type="deplacement" x="-1.5" y="6.5" /><objectif joueur="5" type="deplacement" x="0" y="2" /></systeme>');
INSERT INTO STA_ressource_generation_image (id, nom_image, type) VALUES
(1, 'forme1', 1),
(2, 'symbole1', 2),
(3, 'motif1', 3),
(4, 'outline1', 4);
INSERT INTO STA_ressource_generation_image_forme (id_forme, id_ressource) VALUES
(1, 3),
(1, 4);
