/*
 * Passes interview persistence and date-range lookups per championship straight to Interview_DAO,
 * adding no checks or transformation of its own.
 */
using LibMEMOIRE.Partie;
using LibMETIER.Journal;
using System;
using System.Collections.Generic;

namespace LibSVC
{
    public class Interview_SVC
    {
        public static bool persisterInterview(Interview interview)
        {
            return LibDAO.Journals.Interview_DAO.persisterInterview(interview);           
        }

        /// <summary>
        /// Returns the list the DAO gives for the given start date, end date and championship id.
        /// </summary>
        public static List<Interview> recupererInterviewChampionnatEntreDeuxDates(DateTime dateDeDepart, DateTime dateDeFin, int id_championnat)
        {
            return LibDAO.Journals.Interview_DAO.recupererInterviewChampionnatEntreDeuxDates(dateDeDepart, dateDeFin, id_championnat);
        }
    }
}
