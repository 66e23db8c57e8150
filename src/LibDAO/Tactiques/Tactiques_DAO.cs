/*
 * Reads and writes a team's collective tactics, its players' shot authorisations, its line-up rows
 * and the team a player is lent to, with one Requete call per statement. Enums are stored as their
 * integer values and cast back when read, so reordering an enum's members changes the meaning of
 * rows already stored. Tactics rows are written with INSERT OR REPLACE, which replaces a row only
 * on a unique-key conflict. Line-up rows are deleted and then inserted instead. Several removals
 * take id_equipe 0 to mean every team.
 */
using System;
using System.Collections.Generic;
using LibCONSTANTES.Tactiques;
using LibMETIER.Calendrier;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;

namespace LibDAO.Tactiques
{
    /// <summary>
    /// Team tactics (DYN_tactique_equipe, one row per team), individual shot tactics (DYN_tactique_individuelle),
    /// line-ups (DYN_composition) and players lent to a team (DYN_joueur.team_disposition_id).
    /// </summary>
    public static class Tactiques_DAO
    {
        /// <summary>The team's tactics with its players' individual ones; null when the team has none stored.</summary>
        public static TacticsTeam RechercherLesTactiquesDeLEquipe(int id_equipe)
        {
            // Only the first matching row is used. Each integer column is cast straight to its
            // enum, so a stored number outside the enum's members comes back as that bare number.
            TacticsTeam tactiques = Requete.Premier("SELECT * FROM DYN_tactique_equipe WHERE id_equipe=@idt", new { idt = id_equipe }, r => new TacticsTeam(id_equipe)
            {
                TypeFormation = (Tactiques_CONSTANTES.OffenseFormation)Convert.ToInt32(r["type_formation"]),
                DureePossession = (Tactiques_CONSTANTES.OffensePace)Convert.ToInt32(r["duree_possession"]),
                DistanceShots = (Tactiques_CONSTANTES.DistanceShots)Convert.ToInt32(r["distance_tirs"]),
                OffensiveRebounds = (Tactiques_CONSTANTES.OffensiveRebounds)Convert.ToInt32(r["rebonds_offensifs"]),
                OnBallPressure = (Tactiques_CONSTANTES.OnBallPressureTactic)Convert.ToInt32(r["pression_porteur"]),
                OffBallPressure = (Tactiques_CONSTANTES.OffBallPressureTactic)Convert.ToInt32(r["pression_hors_ballon"])
            });
            // When the team row is missing, no individual rows are read, even if some are stored.
            if (tactiques == null)
                return null;
            // Rows go into IndividualTactics by player id, so a second row for the same player
            // replaces the first.
            foreach (IndividualOffensiveTacticsPlayer individuelle in Requete.Lire("SELECT * FROM DYN_tactique_individuelle WHERE id_equipe=@idt", new { idt = id_equipe },
                r => new IndividualOffensiveTacticsPlayer(Convert.ToInt32(r["id_joueur"]), id_equipe)
                {
                    ShotAuthorization = (Tactiques_CONSTANTES.PlayerShotTactic)Convert.ToInt32(r["autorisation_tir"])
                }))
                tactiques.IndividualTactics[individuelle.IdJoueur] = individuelle;
            return tactiques;
        }

        /// <summary>Stores the team's tactics and, unless only the collective ones are asked, each individual one.</summary>
        public static void PersisterLesTactiques(TacticsTeam tactiques, bool persist_only_collective = false)
        {
            // The enums are written as ints, mirroring the casts in
            // RechercherLesTactiquesDeLEquipe. The team row is written even when only the
            // collective tactics are asked for.
            Requete.Modifier("INSERT OR REPLACE INTO DYN_tactique_equipe (id_equipe, type_formation, duree_possession, distance_tirs, rebonds_offensifs, pression_porteur, pression_hors_ballon) " +
                "VALUES (@idt, @formation, @possession, @distance, @rebonds, @porteur, @hors_ballon)",
                new
                {
                    idt = tactiques.IdEquipe, formation = (int)tactiques.TypeFormation, possession = (int)tactiques.DureePossession, distance = (int)tactiques.DistanceShots,
                    rebonds = (int)tactiques.OffensiveRebounds, porteur = (int)tactiques.OnBallPressure, hors_ballon = (int)tactiques.OffBallPressure
                });
            // A null IndividualTactics is handled like persist_only_collective: the team row is
            // kept and nothing else is written.
            if (persist_only_collective || tactiques.IndividualTactics == null)
                return;
            // Each individual tactic is stored by its own statement. Rows of players no longer in
            // the dictionary are not deleted here.
            foreach (IndividualOffensiveTacticsPlayer individuelle in tactiques.IndividualTactics.Values)
                PersisterTactique(individuelle);
        }

        /// <summary>
        /// Upserts one player's shot authorisation, the row being identified by the pair of player
        /// id and team id.
        /// </summary>
        public static void PersisterTactique(IndividualOffensiveTacticsPlayer tactique)
        {
            Requete.Modifier("INSERT OR REPLACE INTO DYN_tactique_individuelle (id_joueur, id_equipe, autorisation_tir) VALUES (@idj, @idt, @tir)",
                new { idj = tactique.IdJoueur, idt = tactique.IdEquipe, tir = (int)tactique.ShotAuthorization });
        }

        /// <summary>Removes the player's individual tactic in that team, or in every team when id_equipe is 0.</summary>
        public static void SupprimerTactiqueIndividuelle(int idj, int id_equipe = 0)
        {
            // The OR @idt=0 branch widens the delete: with id_equipe 3 only team 3's row goes,
            // while with 0 the test holds on every row of that player.
            Requete.Modifier("DELETE FROM DYN_tactique_individuelle WHERE id_joueur=@idj AND (id_equipe=@idt OR @idt=0)", new { idj, idt = id_equipe });
        }

        /// <summary>Stores the player's line-up entry in the team, replacing the one he had there.</summary>
        public static void PersisterComposition(CompositionEquipe composition)
        {
            // One parameter object feeds both statements, so the delete targets exactly the team
            // and player the insert then writes.
            var p = new
            {
                idt = composition.IdEquipe, idj = composition.IdJoueur, temps = composition.TempsJeu, tactique = (int)composition.Tactique,
                poste = composition.Poste, role = composition.Role
            };
            // Deleting first leaves at most one line-up row per team and player, without depending
            // on a unique key.
            Requete.Modifier("DELETE FROM DYN_composition WHERE id_equipe=@idt AND id_joueur=@idj", p);
            Requete.Modifier("INSERT INTO DYN_composition (id_equipe, id_joueur, temps_jeu, tactique, poste, role) VALUES (@idt, @idj, @temps, @tactique, @poste, @role)", p);
        }

        /// <summary>
        /// Entries are saved in list order. Players left out of the list keep their old rows, so
        /// replacing a whole line-up needs SupprimerLaCompositionDUneEquipe first.
        /// </summary>
        public static void PersisterCompositions(List<CompositionEquipe> composition)
        {
            foreach (CompositionEquipe ligne in composition)
                PersisterComposition(ligne);
        }

        public static void SupprimerLaCompositionDUneEquipe(int id_equipe)
        {
            Requete.Modifier("DELETE FROM DYN_composition WHERE id_equipe=@idt", new { idt = id_equipe });
        }

        /// <summary>Removes the player from the line-up of that team, or of every team when id_equipe is 0.</summary>
        public static void SupprimerLaCompositionPourUnJoueur(int idj, int id_equipe = 0)
        {
            // Uses the same @idt=0 widening as SupprimerTactiqueIndividuelle.
            Requete.Modifier("DELETE FROM DYN_composition WHERE id_joueur=@idj AND (id_equipe=@idt OR @idt=0)", new { idj, idt = id_equipe });
        }

        public static List<CompositionEquipe> RechercherLesJoueursDeLaComposition(int id_equipe)
        {
            // Rows come back sorted by the poste column.
            return Requete.Lire("SELECT * FROM DYN_composition WHERE id_equipe=@idt ORDER BY poste", new { idt = id_equipe }, r => new CompositionEquipe(r));
        }

        /// <summary>Records the team the player is lent to (0: none).</summary>
        public static void MettreUnJoueurADispositionDUneEquipe(Joueur joueur, int id_equipe)
        {
            // Only this column changes; the player's line-up and individual tactic rows are
            // neither added nor removed.
            Requete.Modifier("UPDATE DYN_joueur SET team_disposition_id=@idt WHERE joueur_id=@idj", new { idt = id_equipe, idj = joueur.EtatCivil.IdJoueur });
        }
    }
}
