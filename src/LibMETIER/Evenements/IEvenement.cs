/*
 * An abstract scheduled event whose day is stored as three separate day, month and year fields,
 * with a handler of type FonctionEvenement and ten arguments whose meaning is left to that
 * handler. The Date property converts between those fields and a DateTime, and subclasses decide
 * how Persist stores the event.
 */
using System;

namespace LibMETIER.Evenements
{
    /// <summary>
    /// Abstract base of a scheduled event: a calendar day, a handler, nine integer arguments and one string argument.
    /// </summary>
    public abstract class IEvenement
    {
        public int Id { get; set; }
        public byte Date_jour { get; set; }
        public byte Date_mois { get; set; }
        public short Date_annee { get; set; }
        public FonctionEvenement Fonction { get; set; }
        public int Arg_id { get; set; }
        public int Arg_id2 { get; set; }
        public int Arg_id3 { get; set; }
        public int Arg_id4 { get; set; }
        public int Arg_id5 { get; set; }
        public int Arg_id6 { get; set; }
        public int Arg_id7 { get; set; }
        public int Arg_id8 { get; set; }
        public int Arg_id9 { get; set; }
        public string Arg_id10 { get; set; }

        /// <summary>The event day, built from and written back to Date_jour/Date_mois/Date_annee.</summary>
        public DateTime Date
        {
            // Throws ArgumentOutOfRangeException when the three fields do not form a real date,
            // for instance on an event made with the parameterless constructor whose fields are
            // still 0.
            get { return new DateTime(Date_annee, Date_mois, Date_jour); }
            set
            {
                // These casts cannot overflow: Day is 1-31 and Month 1-12, which fit a byte, and
                // Year is 1-9999, which fits a short.
                Date_jour = (byte)value.Day;
                Date_mois = (byte)value.Month;
                Date_annee = (short)value.Year;
            }
        }

        /// <summary>
        /// Leaves every field at its default, so Date must be set before it is read.
        /// </summary>
        protected IEvenement()
        {
        }

        protected IEvenement(int id, byte date_jour, byte date_mois, short date_annee, FonctionEvenement fonction, int arg_id, int arg_id2, int arg_id3, int arg_id4, int arg_id5, int arg_id6, int arg_id7, int arg_id8, int arg_id9, string arg_id10)
        {
            Id = id;
            Date_jour = date_jour;
            Date_mois = date_mois;
            Date_annee = date_annee;
            Fonction = fonction;
            Arg_id = arg_id;
            Arg_id2 = arg_id2;
            Arg_id3 = arg_id3;
            Arg_id4 = arg_id4;
            Arg_id5 = arg_id5;
            Arg_id6 = arg_id6;
            Arg_id7 = arg_id7;
            Arg_id8 = arg_id8;
            Arg_id9 = arg_id9;
            Arg_id10 = arg_id10;
        }

        /// <summary>Inserts (Id 0) or updates the stored event.</summary>
        public abstract void Persist();
    }
}
