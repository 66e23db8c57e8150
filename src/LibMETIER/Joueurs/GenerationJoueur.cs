/*
 * Creates batches of random players from a recipe: country, sex, age, level range, and lists of
 * names, cities and hairstyles. GenererTousLesJoueurs keeps only the hairstyles of the recipe's
 * sex, then calls GenererUnJoueur once per player. GenererUnJoueur picks a position and fills the
 * civil status, then the aptitudes, the attributes (through an optional profile) and the mind, and
 * finally sets form and fatigue. Attributes are drawn around a level, rescaled so that the
 * position average matches that level, and clamped to 1-20 by Borner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Geographie;
using LibMETIER.Humains;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Recipe for a batch of new players of one country, sex, age and level range, and the generator that creates them.
    /// </summary>
    public class GenerationJoueur
    {
        /// <summary>
        /// Value of a profile's Poste meaning the profile fits any position; ChoisirUnProfil keeps
        /// such profiles for every position.
        /// </summary>
        private const byte POSTE_QUELCONQUE = 255;
        /// <summary>
        /// When IdProfil has this value, each player gets a random profile matching his position
        /// instead of a fixed one.
        /// </summary>
        private const byte PROFIL_QUELCONQUE = 255;
        // Height shift (cm) of each position from the country's average height.
        private static readonly int[] DecalageTailleParPoste = { 0, -12, -6, 0, 6, 12 };

        public byte Sexe { get; }
        /// <summary>0 = pro players, 1 = youth players (Joueur.Statut).</summary>
        public byte TypeJoueur { get; }
        public short NombreDeJoueurs { get; }
        public Pays Pays { get; }
        /// <summary>Position 1-5, 255 for a random one per player.</summary>
        public byte Poste { get; }
        public byte TailleMoyenne { get; }
        public float MoyenneMin { get; }
        public float MoyenneMax { get; }
        public byte Age { get; }
        /// <summary>Profile id to give the players, 255 for a random profile of the position.</summary>
        public byte IdProfil { get; }
        public int IdEquipe { get; }
        public byte DisponibiliteTransfert { get; }
        /// <summary>Largest gap between the potential and the level at creation.</summary>
        public byte MargePotentiel { get; }
        public byte Reputation { get; }
        public byte Division { get; }
        public RepartitionCouleurPeau RepartitionCouleurPeau { get; }
        public List<Ville> Villes { get; }
        public List<string> Prenoms { get; }
        public List<string> Noms { get; }

        public GenerationJoueur(byte sexe, byte type_joueur, short nombre_de_joueurs, Pays pays, byte poste, byte taille_moyenne, float moyenne_min, float moyenne_max, byte age,
            byte id_profil, int id_equipe, byte disponibilite_transfert, byte marge_potentiel, byte reputation, byte division,
            RepartitionCouleurPeau repartition_couleur_peau, List<Ville> villes, List<string> prenoms, List<string> noms)
        {
            Sexe = sexe;
            TypeJoueur = type_joueur;
            NombreDeJoueurs = nombre_de_joueurs;
            Pays = pays;
            Poste = poste;
            TailleMoyenne = taille_moyenne;
            // The two bounds are swapped when given in reverse, so 14 and 10 become min 10 and max
            // 14, and the level drawn in GenererLesAttributs stays inside the range.
            MoyenneMin = Math.Min(moyenne_min, moyenne_max);
            MoyenneMax = Math.Max(moyenne_min, moyenne_max);
            Age = age;
            IdProfil = id_profil;
            IdEquipe = id_equipe;
            DisponibiliteTransfert = disponibilite_transfert;
            MargePotentiel = marge_potentiel;
            Reputation = reputation;
            Division = division;
            RepartitionCouleurPeau = repartition_couleur_peau;
            // Null lists become empty ones, so GenererUnJoueur falls back to empty names and city
            // 0 instead of indexing into nothing.
            Villes = villes ?? new List<Ville>();
            Prenoms = prenoms ?? new List<string>();
            Noms = noms ?? new List<string>();
        }

        /// <summary>Creates the players of the batch (not saved: ids are given when they are added).</summary>
        public List<Joueur> GenererTousLesJoueurs(DateTime date, Random random, List<ProfilJoueur> profils, List<Coiffure> coiffures)
        {
            var joueurs = new List<Joueur>();
            // Hairstyles are filtered by sex once for the whole batch; a null list gives an empty
            // one, and every player then gets TypeCoiffure 0.
            List<Coiffure> coiffuresDuSexe = (coiffures ?? new List<Coiffure>()).Where(u => u.Sexe == Sexe).ToList();
            for (int i = 0; i < NombreDeJoueurs; i++)
                joueurs.Add(GenererUnJoueur(date, random, profils ?? new List<ProfilJoueur>(), coiffuresDuSexe));
            return joueurs;
        }

        private Joueur GenererUnJoueur(DateTime date, Random random, List<ProfilJoueur> profils, List<Coiffure> coiffures)
        {
            // Any Poste outside 1-5, including 255, draws random.Next(1, 6), which yields 1 to 5.
            // The position then indexes DecalageTailleParPoste and drives the aptitude spread.
            byte poste = Poste >= 1 && Poste <= 5 ? Poste : (byte)random.Next(1, 6);
            var joueur = new Joueur { Statut = TypeJoueur };

            JoueurEtatCivil ec = joueur.EtatCivil;
            string prenom = Prenoms.Count > 0 ? Prenoms[random.Next(0, Prenoms.Count)] : string.Empty;
            string nom = Noms.Count > 0 ? Noms[random.Next(0, Noms.Count)] : string.Empty;
            ec.Joueur_nom = nom;
            // Trim drops the separating space when either name is empty.
            ec.NomComplet = (prenom + " " + nom).Trim();
            // "Jean" and "Dupont" give "J. Dupont"; with no first name, only the surname is used.
            ec.NomCourt = prenom.Length > 0 ? prenom.Substring(0, 1) + ". " + nom : nom;
            ec.Sexe = Sexe;
            ec.IdEquipe = IdEquipe;
            ec.DisponibiliteTransfert = DisponibiliteTransfert;
            ec.Nationalite = Pays == null ? 0 : Pays.Id;
            ec.IdVilleNaissance = Villes.Count > 0 ? Villes[random.Next(0, Villes.Count)].Id : 0;
            // Born between one and two years' worth of birthdays ago so that the age at 'date' is Age.
            DateTime naissance = date.AddYears(-Age).AddDays(-random.Next(0, 365));
            // naissance lies Age years before date, minus 0 to 364 more days.
            ec.JourNaissance = (byte)naissance.Day;
            ec.MoisNaissance = (byte)naissance.Month;
            ec.AnneeNaissance = (short)naissance.Year;
            ec.Age = Age;
            // With an average of 195 at position 5 (shift +12) and a random term of -6 to +6, the
            // height falls between 201 and 213.
            ec.Taille = (short)(TailleMoyenne + DecalageTailleParPoste[poste] + random.Next(-6, 7));
            ec.Couleur_peau = RepartitionCouleurPeau == null ? (byte)0 : RepartitionCouleurPeau.TirerUneCouleurDePeau(random);
            ec.CouleurCheveux = (byte)random.Next(0, 7);
            // A beard type is drawn only when Sexe is 0 and Age is at least 18; otherwise it is 0.
            ec.TypeBarbe = Sexe == 0 && Age >= 18 ? (byte)random.Next(0, 7) : (byte)0;
            ec.TypeCoiffure = coiffures.Count > 0 ? coiffures[random.Next(0, coiffures.Count)].TypeCoiffure : (byte)0;
            ec.NumeroFavori = (byte)random.Next(0, 100);

            // Aptitudes must be set first, because GenererLesAttributs ends with
            // CalculerMoyenneJoueur, which weights each position's average by its aptitude.
            GenererLesAptitudes(joueur.Aptitudes, poste, random);
            GenererLesAttributs(joueur, poste, ChoisirUnProfil(poste, random, profils), random);
            GenererLeMental(joueur.Mental, random);

            // Form is 70-90 and fatigue 0-20, since Next excludes its upper bound.
            joueur.EtatDuJoueur.Forme = random.Next(70, 91);
            joueur.EtatDuJoueur.Fatigue = random.Next(0, 21);
            return joueur;
        }

        private ProfilJoueur ChoisirUnProfil(byte poste, Random random, List<ProfilJoueur> profils)
        {
            // With a fixed profile id, FirstOrDefault returns null when no profile has it, and no
            // attribute gets the profile bonus.
            if (IdProfil != PROFIL_QUELCONQUE)
                return profils.FirstOrDefault(u => u.Id == IdProfil);
            // Candidate profiles are those of the position or those marked for any position; with
            // none, the player has no profile.
            List<ProfilJoueur> possibles = profils.Where(u => u.Poste == poste || u.Poste == POSTE_QUELCONQUE).ToList();
            return possibles.Count > 0 ? possibles[random.Next(0, possibles.Count)] : null;
        }

        /// <summary>100 at the main position, good at the neighbouring ones, weaker further away.</summary>
        private static void GenererLesAptitudes(JoueurAptitudes aptitudes, byte poste, Random random)
        {
            var valeurs = new int[6];
            for (int p = 1; p <= 5; p++)
            {
                int distance = Math.Abs(p - poste);
                // For position 2: position 1 gets 60-100, position 2 gets 100, position 3 gets
                // 60-100, position 4 gets 20-60 and position 5 gets 0-20.
                valeurs[p] = distance == 0 ? 100 : distance == 1 ? random.Next(60, 101) : distance == 2 ? random.Next(20, 61) : random.Next(0, 21);
            }
            aptitudes.Aptitude_meneur = valeurs[1];
            aptitudes.Aptitude_arriere = valeurs[2];
            aptitudes.Aptitude_ailier = valeurs[3];
            aptitudes.Aptitude_interieur = valeurs[4];
            aptitudes.Aptitude_pivot = valeurs[5];
        }

        /// <summary>
        /// Attributes around a level drawn in [MoyenneMin, MoyenneMax], the profile's attributes stronger,
        /// then scaled so that the player's average is that level; the potential lies above it.
        /// </summary>
        private void GenererLesAttributs(Joueur joueur, byte poste, ProfilJoueur profil, Random random)
        {
            JoueurAttributs attributs = joueur.Attributs;
            // The level is uniform in [MoyenneMin, MoyenneMax).
            double niveau = MoyenneMin + random.NextDouble() * (MoyenneMax - MoyenneMin);
            for (byte type = 1; type < JoueurAttributs.ATTRIBUT_POTENTIEL; type++)
            {
                // Every attribute below the potential starts within ±3 of the level; a profile's
                // main attributes gain another 2 to 4.
                double valeur = niveau + (random.NextDouble() * 6 - 3);
                if (profil != null && profil.AttributsPrincipaux.Contains(type))
                    valeur += 2 + random.NextDouble() * 2;
                attributs.SetAttribut(type, Borner(valeur));
            }
            // Injury frequency and motivation overwrite the values drawn in the loop, and the
            // rescaling below skips them.
            attributs.Attribut_frequence_blessure = random.Next(2, 16);
            attributs.Attribut_motivation = random.Next(5, 21);

            double moyenne = attributs.CalculerMoyennePoste(poste);
            // The check avoids dividing by zero when the position average is 0.
            if (moyenne > 0)
            {
                // With a level of 12 and a position average of 13, the factor is about 0.923.
                // Clamping at 1 and 20 afterwards means the new average need not equal the level
                // exactly.
                double facteur = niveau / moyenne;
                for (byte type = 1; type < JoueurAttributs.ATTRIBUT_POTENTIEL; type++)
                {
                    if (type == JoueurAttributs.ATTRIBUT_FREQUENCE_BLESSURE || type == JoueurAttributs.ATTRIBUT_MOTIVATION)
                        continue;
                    attributs.SetAttribut(type, Borner(attributs.GetAttribut(type) * facteur));
                }
            }
            // The potential adds up to MargePotentiel to the level, or half of it after 21. For
            // example, a level of 10, a margin of 6 and age 19 give 10 to 16.
            attributs.PotentielDouble = Borner(niveau + random.NextDouble() * MargePotentiel * (Age <= 21 ? 1 : 0.5));
            // Passing true also copies the recomputed average into the civil status and sets the
            // market value from the level, potential and age.
            joueur.CalculerMoyenneJoueur(true);
        }

        private static void GenererLeMental(JoueurMental mental, Random random)
        {
            mental.Sociabilite = (byte)random.Next(1, 21);
            mental.BesoinSociabilite = (byte)random.Next(1, 21);
            mental.Travail = (byte)random.Next(1, 21);
            mental.Patience = (byte)random.Next(1, 21);
            mental.Diplomatie = (byte)random.Next(1, 21);
            mental.Confiance = (byte)random.Next(1, 21);
            mental.Comprehension = (byte)random.Next(1, 21);
            mental.InteretPourVille = (byte)random.Next(1, 6);
            mental.InteretPourArgent = (byte)random.Next(1, 6);
            mental.InteretPourRenommeeEquipe = (byte)random.Next(1, 6);
        }

        private static double Borner(double valeur)
        {
            // Values are clamped to 1-20, then rounded to two decimals: 21.3 gives 20, 0.4 gives 1
            // and 12.3456 gives 12.35.
            return Math.Round(Math.Max(1, Math.Min(20, valeur)), 2);
        }
    }
}
