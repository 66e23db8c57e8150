using System;

namespace LibMETIER.Geographie
{
    /// <summary>
    /// A language spoken by a coach or staff member (table DYN_langue_person).
    /// </summary>
    public class LangueDuCoach : LangueDeLHumain
    {
        public LangueDuCoach(int idPerson, int idLangue, float apprentissage)
            : base(idPerson, idLangue, (int)Math.Round(apprentissage))
        {
        }
    }
}
