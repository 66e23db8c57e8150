using System;
using LibMETIER.Contrats;

namespace LibDAO.Contrats
{
    /// <summary>
    /// NBA-style contract names (tables STA_exception_nba and STA_type_contrat_nba: id, nom) and the new-game repair of
    /// the contracts of NBA teams (DYN_contrat joined to DYN_equipe).
    /// </summary>
    public static class ContratsNBA_DAO
    {
        /// <summary>Competition id of the NBA-style league.</summary>
        private const int ID_COMPETITION_NBA = 44;

        /// <summary>Name of a salary-cap exception, empty when unknown.</summary>
        public static string RechercherLeNomDeLException(byte type_exception)
        {
            return Convert.ToString(RequetesDAO.Scalaire("SELECT nom FROM STA_exception_nba WHERE id=@id", "@id", type_exception));
        }

        /// <summary>Name of an NBA contract type, empty when unknown.</summary>
        public static string RechercherLeNomDuTypeDeContrat(byte type_contrat)
        {
            return Convert.ToString(RequetesDAO.Scalaire("SELECT nom FROM STA_type_contrat_nba WHERE id=@id", "@id", type_contrat));
        }

        /// <summary>
        /// Contracts of NBA teams stored with a European type get the normal NBA type, and those without a salary-cap
        /// exception are marked as signed within the cap.
        /// </summary>
        public static void CorrigerLesContratsNBAEnDebutDePartie()
        {
            const string equipesNba = "id_equipe IN (SELECT id_equipe FROM DYN_equipe WHERE championnat_id=@nba)";
            RequetesDAO.EnTransaction(cnx =>
            {
                RequetesDAO.Ecrire(cnx, "UPDATE DYN_contrat SET type_contrat=@nba_normal WHERE type_contrat IN (@normal, @transfert) AND " + equipesNba,
                    "@nba_normal", (byte)TypeContrat.NBA_Normal, "@normal", (byte)TypeContrat.Normal, "@transfert", (byte)TypeContrat.Transfert, "@nba", ID_COMPETITION_NBA);
                RequetesDAO.Ecrire(cnx, "UPDATE DYN_contrat SET type_contrat=@nba_espoir WHERE type_contrat=@espoir AND " + equipesNba,
                    "@nba_espoir", (byte)TypeContrat.NBA_Espoir, "@espoir", (byte)TypeContrat.Espoir, "@nba", ID_COMPETITION_NBA);
                RequetesDAO.Ecrire(cnx, "UPDATE DYN_contrat SET type_exception=@cap WHERE type_exception=0 AND " + equipesNba,
                    "@cap", (byte)ContratType.Normal, "@nba", ID_COMPETITION_NBA);
            });
        }
    }
}
