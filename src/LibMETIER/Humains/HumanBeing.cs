using System;
using System.Collections.Generic;
using System.Linq;
using LibSVC.Joueurs;

namespace LibMETIER.Humains
{
    /// <summary>
    /// A human (coach, staff member, referee): identity, birth, nationality and appearance.
    /// </summary>
    [Serializable]
    public class HumanBeing
    {
        /// <summary>Value of the retraite column.</summary>
        public enum Status : byte
        {
            actif = 0,
            retraite = 1
        }

        private static readonly byte[] CouleursDePeau = { 0, 10, 20, 30, 40, 50, 60 };

        public string Prenom { get; set; } = string.Empty;
        public string Nom { get; set; } = string.Empty;
        /// <summary>First name as typed by the user.</summary>
        public string PrenomDefault { get => Prenom; set => Prenom = value; }
        /// <summary>Last name as typed by the user.</summary>
        public string NomDefault { get => Nom; set => Nom = value; }
        public string NomComplet => string.IsNullOrEmpty(Prenom) ? Nom : Prenom + " " + Nom;
        /// <summary>Initial of the first name and last name, e.g. "J. Smith".</summary>
        public string NomCourt => string.IsNullOrEmpty(Prenom) ? Nom : Prenom.Substring(0, 1) + ". " + Nom;
        public byte Sexe { get; set; }
        public int Age { get; set; }
        public byte JourNaissance { get; set; }
        public byte MoisNaissance { get; set; }
        public short AnneeNaissance { get; set; }
        public int NationaliteId { get; set; }
        public int NationaliteBisId { get; set; }
        public byte CouleurDePeau { get; set; }
        public byte CouleurCheveux { get; set; }
        public byte TypeBarbe { get; set; }
        public byte TypeCoiffure { get; set; }

        /// <summary>Age at the given date from the birth date.</summary>
        public void CalculAge(DateTime date)
        {
            int age = date.Year - AnneeNaissance;
            if (date.Month < MoisNaissance || (date.Month == MoisNaissance && date.Day < JourNaissance))
                age--;
            Age = Math.Max(0, age);
        }

        /// <summary>
        /// Random adult of the given sex (30 to 54 years old), named from the world's names of that sex (of his nationality, or
        /// of every country when it has none), with a random look; the hairstyle is taken from those of that sex.
        /// </summary>
        public void GenererPersonneAleatoire(Random random, byte sexe, List<Coiffure> coiffures)
        {
            Sexe = sexe;
            Prenom = Joueurs_SVC.rechercherUnPrenomAuHasard(NationaliteId, sexe);
            Nom = Joueurs_SVC.rechercherUnNomAuHasard(NationaliteId, sexe);
            Age = random.Next(30, 55);
            CouleurDePeau = CouleursDePeau[random.Next(0, CouleursDePeau.Length)];
            CouleurCheveux = (byte)random.Next(0, 7);
            // Beards are for men only (sex 0).
            TypeBarbe = sexe == 0 ? (byte)random.Next(0, 7) : (byte)0;
            List<Coiffure> possibles = coiffures == null ? new List<Coiffure>() : coiffures.Where(u => u.Sexe == sexe).ToList();
            TypeCoiffure = possibles.Count > 0 ? possibles[random.Next(0, possibles.Count)].TypeCoiffure : (byte)0;
        }
    }
}
