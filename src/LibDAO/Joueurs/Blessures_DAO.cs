using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibMETIER.Calendrier;
using LibMETIER.Joueurs.Blessures;

namespace LibDAO.Joueurs
{
    /// <summary>
    /// Kinds of injury (table STA_blessure: id, nom, gravite, jour_mini, jour_max, increase_injury_risk_value), players'
    /// injury history (table DYN_blessure_historique: id, id_joueur, id_blessure, date_debut, duree) and the blesse column of DYN_joueur.
    /// </summary>
    public static class Blessures_DAO
    {
        public static List<Blessure> RechercherToutesLesBlessures()
        {
            return Requete.Lire("SELECT * FROM STA_blessure ORDER BY id", null, r => new Blessure
            {
                Id = Convert.ToInt32(r["id"]),
                NomBlessure = Convert.ToString(r["nom"]),
                Seriousness = (SeriousnessInjury)Convert.ToByte(r["gravite"]),
                JourMini = Convert.ToInt32(r["jour_mini"]),
                JourMax = Convert.ToInt32(r["jour_max"]),
                IncreaseInjuryRiskValue = Convert.ToSingle(r["increase_injury_risk_value"])
            });
        }

        // The kind of injury (BlessureObjet) is filled by the caller from the reference list.
        private static BlessureHistorique LireHistorique(SQLiteDataReader r)
        {
            return new BlessureHistorique(Convert.ToInt32(r["id_joueur"]), Requete.Date(r["date_debut"]), Convert.ToInt16(r["duree"]), null)
            {
                Id = Convert.ToInt32(r["id"]),
                IdBlessure = Convert.ToInt32(r["id_blessure"])
            };
        }

        public static BlessureHistorique RechercherDerniereBlessureDuJoueur(int id_joueur)
        {
            return Requete.Premier("SELECT * FROM DYN_blessure_historique WHERE id_joueur=@id_joueur ORDER BY date_debut DESC, id DESC LIMIT 1",
                new { id_joueur }, LireHistorique);
        }

        /// <summary>The player's injuries, latest first.</summary>
        public static List<BlessureHistorique> RechercherToutesLesBlessuresDuJoueur(int id_joueur)
        {
            return Requete.Lire("SELECT * FROM DYN_blessure_historique WHERE id_joueur=@id_joueur ORDER BY date_debut DESC, id DESC",
                new { id_joueur }, LireHistorique);
        }

        /// <summary>Inserts the injury in the history and gives it its id.</summary>
        public static void AjouterBlessureHistorique(BlessureHistorique blessure)
        {
            blessure.Id = Requete.Inserer("INSERT INTO DYN_blessure_historique (id_joueur, id_blessure, date_debut, duree) VALUES (@id_joueur, @id_blessure, @debut, @duree)",
                new { id_joueur = blessure.IdJoueur, id_blessure = blessure.IdBlessure, debut = blessure.DateDebutBlessure, duree = blessure.DureeBlessure });
        }

        /// <summary>Stores the player's injury state (0 healthy, else the seriousness).</summary>
        public static void UpdateBlessureJoueur(int id_joueur, byte blessure)
        {
            Requete.Modifier("UPDATE DYN_joueur SET blesse=@blesse WHERE joueur_id=@id_joueur", new { blesse = blessure, id_joueur });
        }
    }
}
