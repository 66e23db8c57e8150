/*
 * Loads every hairstyle from STA_coiffure, ordered by sex then type, as Coiffure objects built
 * from the two byte columns.
 */
using System;
using System.Collections.Generic;
using LibMETIER.Humains;

namespace LibDAO.Humains
{
    /// <summary>
    /// Hairstyles available for faces (table STA_coiffure: type_coiffure, sexe).
    /// </summary>
    public static class Coiffures_DAO
    {
        public static List<Coiffure> RechercherToutesLesCoiffures()
        {
            return Requete.Lire("SELECT type_coiffure, sexe FROM STA_coiffure ORDER BY sexe, type_coiffure",
                null, r => new Coiffure(Convert.ToByte(r["type_coiffure"]), Convert.ToByte(r["sexe"])));
        }
    }
}
