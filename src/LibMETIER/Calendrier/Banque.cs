namespace LibMETIER.Calendrier
{
    /// <summary>
    /// One line of a club's bank account: an income (positive Prix) or a charge (negative Prix) on a day.
    /// </summary>
    public class Banque
    {
        public int Id_equipe { get; set; }
        /// <summary>Kind of line: an <see cref="EnumBanqueType"/> or a <see cref="TransactionType"/> value.</summary>
        public byte Type { get; set; }
        public int Prix { get; set; }
        public byte Jour { get; set; }
        public byte Mois { get; set; }
        public short Annee { get; set; }
        /// <summary>True once the amount has been taken from or added to the budget.</summary>
        public bool Fait { get; set; }
        /// <summary>Id of the person, player or match the line is about, depending on Type.</summary>
        public int Complement { get; set; }
        /// <summary>Extra detail (the staff job for Finance lines).</summary>
        public int Complement2 { get; set; }

        public Banque(int id_equipe, byte type, int prix, byte jour, byte mois, short annee, bool fait, int complement = 0, int complement2 = 0)
        {
            Id_equipe = id_equipe;
            Type = type;
            Prix = prix;
            Jour = jour;
            Mois = mois;
            Annee = annee;
            Fait = fait;
            Complement = complement;
            Complement2 = complement2;
        }
    }
}
