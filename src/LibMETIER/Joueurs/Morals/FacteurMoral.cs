/*
 * Models one morale factor whose weight is ValeurParIteration × (Iteration + 1), with Iteration
 * kept between 0 and NombreIterationMax. The constructor sets the dates and the first weight;
 * AugmenterIteration and BaisserIteration then move Iteration up or down and recompute
 * ValeurFacteur through the virtual CalculerValeur, so the stored weight always follows the latest
 * iteration change. JoueurEtat.GetMoralJoueur adds or subtracts ValeurFacteur according to
 * SigneFacteur. Creer builds a blank instance of the subclass matching a stored type number, for
 * the data layer to fill in.
 */
using System;

namespace LibMETIER.Joueurs.Morals
{
    /// <summary>
    /// Something that raises (SigneFacteur 0) or lowers (1) a player's morale until DateFin (row of the morale-factor table).
    /// Its weight grows with Iteration (0 to NombreIterationMax) and one iteration fades every NombreDeJoursPourEnleverUneIteration days.
    /// </summary>
    public abstract class FacteurMoral
    {
        /// <summary>
        /// GetMoralJoueur subtracts only when the sign equals SIGNE_NEGATIF, so any other sign
        /// value counts as positive.
        /// </summary>
        public const byte SIGNE_POSITIF = 0;
        public const byte SIGNE_NEGATIF = 1;

        // Factor types: negative ones below 100, their positive counterpart at +100.
        public const byte TYPE_NEGATIF_TEMPS_DE_JEU = 1;
        public const byte TYPE_DIMINUTION_ROLE = 2;
        public const byte TYPE_SERIE_DEFAITES = 3;
        public const byte TYPE_SERIE_MAUVAIS_MATCHS = 4;
        public const byte TYPE_DEPART_AMI = 5;
        public const byte TYPE_DEPART_COACH_APPRECIE = 6;
        public const byte TYPE_ENTRAINEMENT_TROP_DUR = 7;
        public const byte TYPE_ENTRAINEMENT_INADAPTE = 8;
        public const byte TYPE_ELIMINATION = 9;
        public const byte TYPE_FINALE_PERDUE = 10;
        public const byte TYPE_ROLE_NON_RESPECTE = 11;
        public const byte TYPE_GROSSE_BLESSURE = 12;
        public const byte TYPE_REPETITION_BLESSURES = 13;
        public const byte TYPE_POSITIF_TEMPS_JEU = 101;
        public const byte TYPE_AUGMENTATION_ROLE = 102;
        public const byte TYPE_SERIE_VICTOIRES = 103;
        public const byte TYPE_SERIE_BONS_MATCHS = 104;
        public const byte TYPE_ARRIVEE_AMI = 105;
        public const byte TYPE_ARRIVEE_COACH_APPRECIE = 106;
        public const byte TYPE_ENTRAINEMENT_SATISFAISANT = 107;
        /// <summary>
        /// Type 108 has no constant, so Creer returns null for it.
        /// </summary>
        public const byte TYPE_QUALIFICATION_PHASE = 109;
        public const byte TYPE_RECOMPENSE_COLLECTIVE = 110;
        public const byte TYPE_RECOMPENSE_INDIVIDUELLE = 111;
        public const byte TYPE_INTEGRATION = 112;

        public int Id { get; set; }
        public int IdJoueur { get; set; }
        public byte TypeFacteur { get; set; }
        public byte SigneFacteur { get; set; }
        /// <summary>Current weight on the morale (always positive, the sign is SigneFacteur).</summary>
        public int ValeurFacteur { get; set; }
        /// <summary>Weight added by each iteration.</summary>
        public int ValeurParIteration { get; set; }
        public byte Iteration { get; set; }
        public byte NombreIterationMax { get; set; }
        /// <summary>Lifetime in days, counted again from each new iteration.</summary>
        public int DureeEnJours { get; set; }
        public int NombreDeJoursPourEnleverUneIteration { get; set; }
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
        public DateTime DateDerniereIteration { get; set; }
        /// <summary>Last complaint mail sent by the player about this factor.</summary>
        public DateTime DateDernierMail { get; set; } = DateTime.MinValue;
        public int IdJoueurAssocie { get; set; }
        public int IdCoachAssocie { get; set; }
        public int IdEquipeAssociee { get; set; }
        public int IdCompetitionAssociee { get; set; }
        /// <summary>Extra key of the factor (phase, award...), part of its identity.</summary>
        public int ComplementFacteur { get; set; }

        protected FacteurMoral(int id_joueur, DateTime date, byte iteration, byte type, byte signe, int valeur_par_iteration, byte iteration_max, int duree_en_jours, int jours_par_iteration)
        {
            IdJoueur = id_joueur;
            TypeFacteur = type;
            SigneFacteur = signe;
            ValeurParIteration = valeur_par_iteration;
            NombreIterationMax = iteration_max;
            // The starting iteration is clamped to the maximum. The shown subclasses pass a
            // maximum of 0, so their iteration is always 0 and their weight equals
            // ValeurParIteration.
            Iteration = Math.Min(iteration, iteration_max);
            DureeEnJours = duree_en_jours;
            NombreDeJoursPourEnleverUneIteration = jours_par_iteration;
            DateDebut = date;
            DateDerniereIteration = date;
            // The end date is counted from the start date. AugmenterIteration can later push it
            // further out.
            DateFin = date.AddDays(duree_en_jours);
            // There is no player yet at this point, so an override of CalculerValeur must accept
            // null. The override also runs before the subclass constructor body.
            ValeurFacteur = CalculerValeur(null);
        }

        /// <summary>Weight for the current iteration; subclasses may scale it with the player's character.</summary>
        protected virtual int CalculerValeur(Joueur joueur)
        {
            // The + 1 gives the first occurrence a full step of weight. For example, a
            // ValeurParIteration of 3 at Iteration 2 gives a weight of 9.
            return ValeurParIteration * (Iteration + 1);
        }

        /// <summary>One more occurrence: one more iteration (up to the max) and the lifetime starts again.</summary>
        public void AugmenterIteration(DateTime date, Joueur joueur)
        {
            // At the maximum the iteration stays put, but the lifetime and the weight are still
            // renewed below.
            if (Iteration < NombreIterationMax)
                Iteration++;
            DateDerniereIteration = date;
            // The end date only ever moves later. For example, if DateFin is 40 days ahead and
            // DureeEnJours is 60, the factor now ends 60 days after this date. An older date never
            // shortens it.
            if (date.AddDays(DureeEnJours) > DateFin)
                DateFin = date.AddDays(DureeEnJours);
            // The player is passed here so that subclasses can scale the weight with his
            // character.
            ValeurFacteur = CalculerValeur(joueur);
        }

        /// <summary>The factor fades by one iteration.</summary>
        public void BaisserIteration(DateTime date, Joueur joueur)
        {
            // At iteration 0 the weight stays at ValeurParIteration, so fading alone never brings
            // the factor to zero weight.
            if (Iteration > 0)
                Iteration--;
            // The date of the last change is recorded for decreases as well as increases.
            DateDerniereIteration = date;
            ValeurFacteur = CalculerValeur(joueur);
        }

        /// <summary>Blank factor of the given type, for the data layer to fill from a stored row (null for an unknown type).</summary>
        public static FacteurMoral Creer(byte type_facteur)
        {
            // The placeholder start date makes DateFin equal MinValue plus the duration. Every id,
            // iteration and associated key is 0 or null until the caller overwrites them from the
            // stored row.
            DateTime d = DateTime.MinValue;
            switch (type_facteur)
            {
                case TYPE_NEGATIF_TEMPS_DE_JEU: return new Negatifs.FacteurMoralNegatifTempsDeJeu(0, d, 0, null);
                case TYPE_DIMINUTION_ROLE: return new Negatifs.FacteurMoralDiminutionRole(0, d, 0, 0, null, null);
                case TYPE_SERIE_DEFAITES: return new FacteurMoralSerieDefaites(0, d, 0, 0, null);
                case TYPE_SERIE_MAUVAIS_MATCHS: return new FacteurMoralSerieMauvaisMatchs(0, d, 0, null);
                case TYPE_DEPART_AMI: return new FacteurMoralDepartAmi(0, d, 0, 0, null);
                case TYPE_DEPART_COACH_APPRECIE: return new FacteurMoralDepartCoachApprecie(0, d, 0, 0, null);
                case TYPE_ENTRAINEMENT_TROP_DUR: return new FacteurMoralEntrainementTropDur(0, d, 0, null);
                case TYPE_ENTRAINEMENT_INADAPTE: return new Negatifs.FacteurMoralNegatifEntrainementInadapte(0, d, 0, null);
                case TYPE_ELIMINATION: return new FacteurMoralElimination(0, d, 0, null, 0);
                case TYPE_FINALE_PERDUE: return new FacteurMoralFinalePerdue(0, d, 0, 0, 0, 0);
                case TYPE_ROLE_NON_RESPECTE: return new FacteurMoralRoleNonRespecte(0, d, 0, null);
                case TYPE_GROSSE_BLESSURE: return new Negatifs.FacteurMoralNegatifGrosseBlessure(0, d, 0, 0);
                case TYPE_REPETITION_BLESSURES: return new Negatifs.FacteurMoralRepetitionBlessures(0, d, 0, 0);
                case TYPE_POSITIF_TEMPS_JEU: return new Positifs.FacteurMoralPositifTempsJeu(0, d, 0, null);
                case TYPE_AUGMENTATION_ROLE: return new Positifs.FacteurMoralPositifAugmentationRole(0, d, 0, 0, null);
                case TYPE_SERIE_VICTOIRES: return new FacteurMoralSerieVictoires(0, d, 0, 0, null);
                case TYPE_SERIE_BONS_MATCHS: return new FacteurMoralSerieBonsMatchs(0, d, 0, null);
                case TYPE_ARRIVEE_AMI: return new FacteurMoralArriveeAmi(0, d, 0, 0, null);
                case TYPE_ARRIVEE_COACH_APPRECIE: return new FacteurMoralArriveeCoachApprecie(0, d, 0, 0, null);
                case TYPE_ENTRAINEMENT_SATISFAISANT: return new FacteurMoralEntrainementSatisfaisant(0, d, 0, null);
                case TYPE_QUALIFICATION_PHASE: return new Positifs.FacteurMoralPositifQualificationPhase(0, d, 0, null, 0);
                case TYPE_RECOMPENSE_COLLECTIVE: return new FacteurMoralRecompenseCollective(0, d, 0, 0, 0);
                case TYPE_RECOMPENSE_INDIVIDUELLE: return new FacteurMoralRecompenseIndividuelle(0, d, 0, 0, 0, 0);
                case TYPE_INTEGRATION: return new FacteurMoralIntegration(0, d, 0, null);
                // The caller must check for null before using the result.
                default: return null;
            }
        }
    }
}
