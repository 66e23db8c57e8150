using System;

namespace LibMETIER.Messagerie
{
    /// <summary>
    /// A mail that stops the day-by-day simulation until it has been read.
    /// </summary>
    public class MessageEmailImportant : MessageEmail
    {
        public MessageEmailImportant(int id, string sujet, string auteur, int typeEmail, DateTime date, byte lu, string infoComplet, int info2, int info3, int info4, int info5, int info6, int info7, int info8, int info9, bool interactionEffectuee)
            : base(id, sujet, auteur, typeEmail, date, lu, infoComplet, info2, info3, info4, info5, info6, info7, info8, info9, interactionEffectuee)
        {
        }
    }
}
