using System;
using System.Collections.Generic;
using System.Data.SQLite;
using LibTRANSVERSE.Helper;
using LibBDD;
using LibMETIER.Equipes;
using LibMEMOIRE.Partie;
using LibMETIER.Championnat;
using LibDAO.Competitions;
using LibMETIER.Competitions;
using LibMETIER.Coachs;

namespace LibSVC.Competitions
{
	public class InformationsChampionnat_SVC
	{
        /// <summary>
        /// Fonction SELECT recherchant une information par son Id
        /// </summary>
        /// <param name="id">l'id de l'information recherchée</param>
        /// <returns>L'information trouvée</returns>
        public static InformationChampionnat RechercherInformationCompetitionParId(int id)
		{
			#region Methode publique
            return InformationsChampionnat_DAO.RechercherInformationCompetitionParId(id);
			#endregion
		}

        /// <summary>
        /// Fonction SELECT recherchant la liste des informations d'une compétitions
        /// </summary>
        /// <param name="_idCompetition">l'Id de la competition</param>
        /// <returns>La liste des informations trouvées</returns>
        public static List<InformationChampionnat> RechercherLesInformationsCompetition(int _idCompetition)
		{
			#region Methode publique
            return InformationsChampionnat_DAO.RechercherLesInformationsCompetition(_idCompetition);
			#endregion
		}

        /// <summary>
        /// Fonction SELECT recherchant le nombre d'informations d'une compétitions
        /// </summary>
        /// <param name="id_competition">l'Id de la competition</param>
        /// <returns>Le nombre des informations trouvées</returns>
        public static int RechercherLeNombreDInformationsDeLaCompetition(int id_competition)
		{
			#region Methode publique
            return InformationsChampionnat_DAO.RechercherLeNombreDInformationsDeLaCompetition(id_competition);
			#endregion
		}

        /// <summary>
        /// Fonction d'envoi d'une information de ligue en BDD
        /// </summary>
        /// <param name="date">La date de l'information</param>
        /// <param name="ligue_id">L'id de la ligue</param>
        /// <param name="sujet">Le sujet de l'information</param>
        /// <param name="type">le type de l'information</param>
        /// <param name="info1">les informations annexes..</param>
		public static void envoyerInformationLigue(DateTime date, int ligue_id, string sujet, int type
            , int info1, int info2, int info3, int info4, int info5, int info6, int info7, int info8, int info9
            , string info10 = "")
		{
			#region Methode publique
            InformationsChampionnat_DAO.envoyerInformationLigue(date, ligue_id, sujet, type, info1, info2, info3, info4, info5, info6, info7, info8, info9, info10);
			#endregion
		}	  		

        /// <summary>
        /// Fonction DELETE de suppression des informations anciennes
        /// la fonction supprime les informations pour lesquelles la date d'information est inférieur à la date actuelle moins 25 jours
        /// </summary>
        /// <param name="dateTime">la date actuelle</param>
        public static void SupprimerInfosLigue(DateTime dateTime)
        {
            #region Methode publique
            InformationsChampionnat_DAO _icdao = new InformationsChampionnat_DAO();
            // The cut-off is 25 days before the date passed in; from the 30th, news dated before
            // the 5th of the same month is deleted.
            _icdao.SupprimerInfosLigue(dateTime.AddDays(-25));
            #endregion
        }
    }
}
