using System;

namespace LibMETIER.Humains.Affinites
{
    /// <summary>
    /// How much a person (player or coach) likes another person or a city, 0-100 (row of the affinities table).
    /// </summary>
    public class Affinite
    {
        // Kinds of people/places in an affinity (TypePersonneQuiAime / TypePersonneAimee).
        public const byte TYPE_PERSONNE_JOUEUR = 1;
        public const byte TYPE_PERSONNE_COACH = 2;
        public const byte TYPE_PERSONNE_VILLE = 3;

        // Kinds of relation (TypeAffinite).
        public const byte TYPE_AFFINITE_AMITIE_FAMILIERE = 1;
        public const byte TYPE_AFFINITE_MEMBRE_DE_LA_FAMILLE = 2;
        public const byte TYPE_AFFINITE_FAMILLE_FRERE = 3;
        public const byte TYPE_AFFINITE_FAMILLE_COUSIN = 4;
        public const byte TYPE_AFFINITE_FAMILLE_PERE = 5;
        public const byte TYPE_AFFINITE_FAMILLE_ONCLE = 6;
        public const byte TYPE_AFFINITE_FAMILLE_FILS = 7;
        public const byte TYPE_AFFINITE_FAMILLE_NEVEU = 8;
        public const byte TYPE_AFFINITE_FAMILLE_SOEUR = 9;
        public const byte TYPE_AFFINITE_FAMILLE_COUSINE = 10;
        public const byte TYPE_AFFINITE_FAMILLE_BELLE_MERE = 11;
        public const byte TYPE_AFFINITE_FAMILLE_BELLE_TANTE = 12;
        public const byte TYPE_AFFINITE_FAMILLE_BELLE_FILLE = 13;
        public const byte TYPE_AFFINITE_FAMILLE_BELLE_NIECE = 14;
        public const byte TYPE_AFFINITE_AMITIE_ENFANCE = 20;
        /// <summary>Players who met as teammates.</summary>
        public const byte TYPE_AFFINITE_ANCIENS_COEQUIPIERS = 23;
        /// <summary>A player towards a coach he played for.</summary>
        public const byte TYPE_AFFINITE_ANCIENS_COACH = 25;
        /// <summary>A coach towards a player he coached.</summary>
        public const byte TYPE_AFFINITE_ANCIEN_JOUEUR = 26;

        public const byte VALEUR_MAX = 100;

        public int Id { get; set; }
        public byte TypeAffinite { get; set; }
        public byte ValeurAffinite { get; set; }
        public byte TypePersonneQuiAime { get; set; }
        public byte TypePersonneAimee { get; set; }
        public int IdPersonneQuiAime { get; set; }
        public int IdPersonneAimee { get; set; }

        public Affinite(byte type_affinite, byte valeur, byte type_personne_qui_aime, byte type_personne_aimee, int id_personne_qui_aime, int id_personne_aimee)
        {
            TypeAffinite = type_affinite;
            ValeurAffinite = Math.Min(valeur, VALEUR_MAX);
            TypePersonneQuiAime = type_personne_qui_aime;
            TypePersonneAimee = type_personne_aimee;
            IdPersonneQuiAime = id_personne_qui_aime;
            IdPersonneAimee = id_personne_aimee;
        }

        /// <summary>
        /// Affinity of the subclass matching the kinds of people involved (player-player, player-coach, player-city).
        /// </summary>
        public static Affinite Creer(byte type_affinite, byte valeur, byte type_personne_qui_aime, byte type_personne_aimee, int id_personne_qui_aime, int id_personne_aimee)
        {
            if (type_personne_aimee == TYPE_PERSONNE_VILLE)
                return new AffiniteJoueurVille(type_affinite, valeur, id_personne_qui_aime, id_personne_aimee);
            if (type_personne_qui_aime == TYPE_PERSONNE_JOUEUR && type_personne_aimee == TYPE_PERSONNE_JOUEUR)
                return new AffiniteJoueurJoueur(type_affinite, valeur, id_personne_qui_aime, id_personne_aimee);
            if (type_personne_qui_aime != type_personne_aimee)
                return new AffiniteJoueurCoach(type_affinite, valeur, type_personne_qui_aime, type_personne_aimee, id_personne_qui_aime, id_personne_aimee);
            return new Affinite(type_affinite, valeur, type_personne_qui_aime, type_personne_aimee, id_personne_qui_aime, id_personne_aimee);
        }

        /// <summary>
        /// Lets the relation grow for a number of months: a sociable person (0-20) in good spirits (morale 0-100) bonds faster,
        /// a gloomy one (morale under 30) does not bond at all.
        /// </summary>
        public void FaireProgresserLAffinite(double moral, byte sociabilite, int nombre_iterations)
        {
            if (moral < 30)
                return;
            double gainParIteration = (1 + sociabilite / 5d) * (moral / 60d);
            int valeur = ValeurAffinite + (int)Math.Round(gainParIteration * nombre_iterations);
            ValeurAffinite = (byte)Math.Min(VALEUR_MAX, Math.Max(0, valeur));
        }

        public void FaireRegresserLAffinite(int nombre_regression)
        {
            ValeurAffinite = (byte)Math.Max(0, ValeurAffinite - nombre_regression);
        }
    }
}
