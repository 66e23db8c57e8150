using System.Collections.Generic;

namespace LibCONSTANTES.Calendriers
{
    /// <summary>
    /// Knockout round codes and their helpers, plus the phase settings and match stakes used by the phase code.
    /// </summary>
    public static class Calendrier_CONSTANTES
    {
        // Round codes: 10 = last 128, 20 = last 64, 30 = last 32, 40 = last 16, 50 = quarter-finals,
        // 60 = semi-finals, 75 = third-place match, 80 = final; 150 = "phase not started yet" and
        // 200 = "no round", both handled by the callers.
        private const byte TOUR_INCONNU = 200;
        private const byte TOUR_PETITE_FINALE = 75;

        /// <summary>Round codes from the earliest to the final (runtime type List&lt;byte&gt;).</summary>
        public static readonly IList<byte> ORDRE_DES_TOURS = new List<byte> { 10, 20, 30, 40, 50, 60, 75, 80 };

        /// <summary>First round of a draw for that many teams: 2 gives the final, 8 the quarter-finals, 128 the last 128.</summary>
        public static byte RechercherTourEnFonctionDuNombreDEquipe(int nombre_equipes)
        {
            if (nombre_equipes <= 2) return 80;
            if (nombre_equipes <= 4) return 60;
            if (nombre_equipes <= 8) return 50;
            if (nombre_equipes <= 16) return 40;
            if (nombre_equipes <= 32) return 30;
            if (nombre_equipes <= 64) return 20;
            return 10;
        }

        /// <summary>Number of ties (matches or series) in a round; 0 for a code that is no round.</summary>
        public static int RechercherNombreDeMatchsDepuisLeTour(byte tour)
        {
            switch (tour)
            {
                case 10: return 64;
                case 20: return 32;
                case 30: return 16;
                case 40: return 8;
                case 50: return 4;
                case 60: return 2;
                case 75:
                case 80: return 1;
                default: return 0;
            }
        }

        /// <summary>Round played after this one: the semi-finals lead to the final (the third-place match is never chained), the final to 200.</summary>
        public static byte RechercherTourSuivant(byte tour)
        {
            switch (tour)
            {
                case 10: return 20;
                case 20: return 30;
                case 30: return 40;
                case 40: return 50;
                case 50: return 60;
                case 60: return 80;
                case 75: return 80;
                default: return TOUR_INCONNU;
            }
        }

        /// <summary>
        /// Round played before this one, used to walk a draw from the final backwards; the same code comes back
        /// when there is none. With avecPetiteFinale the third-place match sits between the final and the semi-finals.
        /// </summary>
        public static byte RechercherTourPrecedent(byte tour, bool avecPetiteFinale)
        {
            int index = ORDRE_DES_TOURS.IndexOf(tour);
            if (index <= 0)
            {
                return tour;
            }
            byte precedent = ORDRE_DES_TOURS[index - 1];
            if (precedent == TOUR_PETITE_FINALE && !avecPetiteFinale)
            {
                precedent = ORDRE_DES_TOURS[index - 2];
            }
            return precedent;
        }

        /// <summary>True when tour comes after reference in the draw (or is the same round when inclusif); false for codes that are no round.</summary>
        public static bool EstCeQueLeTourEstPosterieur(byte tour, byte reference, bool inclusif)
        {
            int index = ORDRE_DES_TOURS.IndexOf(tour);
            int indexReference = ORDRE_DES_TOURS.IndexOf(reference);
            if (index < 0 || indexReference < 0)
            {
                return false;
            }
            return inclusif ? index >= indexReference : index > indexReference;
        }

        /// <summary>How the teams of a phase are drawn or seeded (PhaseCompetition.TypeRepartition; 0 shuffles them).</summary>
        public static class RepartitionCompetition
        {
            public const byte ROUND_DE_GROUPE = 0;
            public const byte CLASSEMENT_FINAL = 1;
            public const byte PLAYOFF = 2;
        }

        /// <summary>Standings kind given to an edited phase (PhaseCompetition.TypeClassement: 0 table, 1 groups, 255 none).</summary>
        public static class ClassementType
        {
            public const byte ROUND_ROBIN = 0;
            public const byte RANKING = 1;
            // Groups whose standings then feed a bracket are ranked as groups.
            public const byte RANKING_BRACKET = 1;
            public const byte BRACKET = 255;
        }

        /// <summary>Kind of an edited phase (PhaseCompetition.Type).</summary>
        public static class TypePhase
        {
            public const byte ROUND_ROBIN = 0;
            public const byte GROUPES_GROUPE = 1;
            public const byte GROUPES_ELIMINATOIRE = 2;
            public const byte ELIMINATION_ROUND_ROBIN = 3;
            public const byte ELIMINATION_LOSER_BRACKET = 4;
            public const byte TYPE_5 = 5;
            public const byte TYPE_6 = 6;
            public const byte GROUPES_ELIMINATOIRE_ET_GROUPE = 7;
            public const byte TYPE_9 = 9;
            public const byte TYPE_10 = 10;
            public const byte TYPE_11 = 11;
        }

        /// <summary>How a phase start date is computed (PhaseCompetition.TypeDateDebut).</summary>
        public enum TypeDateCalculPhase : byte
        {
            // From the first match: the official calendar for the first phase, else after the previous phase.
            PAR_DEFAUT = 0,
            // DateDebut is a number of days after the current game date.
            PAR_SUITE_AVEC_DECALAGE = 2,
            // At the championship start date.
            PAR_SUITE = 3
        }

        /// <summary>What is at stake for a team in its next match (drives the importance and attendance coefficients).</summary>
        public enum ImportanceGame
        {
            Undefined,
            Aucune,
            AUCUNE = Aucune,
            NATIONAL,
            PLAYOFFS,
            AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE,
            AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_1,
            AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_2,
            AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_3,
            AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_4,
            AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_5,
            AVEC_ENJEU_1ER_TOUR_1ERE_CHANCE_6,
            AVEC_ENJEU_1ER_TOUR_2EME_CHANCE,
            AVEC_ENJEU_FINALE,
            AVEC_ENJEU_FINALE_SECONDE_CHANCE,
            AVEC_ENJEU_PHASE_1_1,
            DERNIER_MATCH_DERNIER_VICTOIRE_DE_PLUS_EN_TETE,
            DERNIER_MATCH_DERNIER_VICTOIRE_DE_PLUS_VERTICALEMENT,
            DerniereHeureClassementDefinitifEtablie,
            HORIZONTALE_ACQUISE,
            HORIZONTALE_ASSUREE_INCORPORABLE,
            HORIZONTALE_ASSUREE_POTENTIELLEMENT,
            HORIZONTALE_ASSUREE_POTENTIELLEMENT_INCORPORABLE,
            HORIZONTALE_CHAUDE,
            HORIZONTALE_INCORPORABLE,
            JAMAIS_AVANT_LE_DERNIER_MATCH_HORIZONTALE_ASSUREE_INCORPORABLE,
            JAMAIS_AVANT_LE_DERNIER_MATCH_HORIZONTALE_ASSUREE_POTENTIELLEMENT_INCORPORABLE,
            JOURNEE_SANS_INTERET,
            Nothing_WeAreFinishing_BottomMoins5,
            Nothing_WeAreFinishing_BottomMoins5With1VictoryMore,
            Nothing_WeAreFinishing_BottomPlus5moins,
            Nothing_WeAreFinishing_BottomPlus5moinsWith1VictoryMore,
            Nothing_WeAreFinishing_PlayoffsMoins5,
            Nothing_WeAreFinishing_PlayoffsPlus5moins,
            Nothing_WeAreFinishing_Top,
            Nothing_WeAreFinishing_TopMoins5,
            Nothing_WeAreFinishing_TopPlus5moins,
            Nothing_WeAreFinishing_TopWith1VictoryMore_NoPromotion,
            Nothing_WeAreNotQualifiedForPlayoffs,
            Nothing_WeAreQualifiedForPlayoffs,
            Nothing_WeAreQualifiedForPlayoffsWithOneVictoryMore,
            Nothing_WeAreQualifiedForPromotion,
            Nothing_WeAreQualifiedForPromotionWithOneVictoryMore,
            Nothing_WeAreQualifiedForRelegation,
            Nothing_WeAreSafeFromRelegationMoins5With1VictoryMore,
            Nothing_WeAreSafeFromRelegationPlus5moinsWith1VictoryMore,
            PEU_DE_SUSPENS_POUR_JOUER_LA_PHASE_SUIVANTE,
            PEU_DE_SUSPENS_POUR_LA_HORIZONTALE_CHAUDE,
            PEU_DE_SUSPENS_POUR_LA_VERTICALE_CHAUDE,
            PHASE_CHAUDE,
            PhaseFinaleAQualificationQualif,
            PhaseFinaleAttente,
            PhaseFinaleDejaQualifiee,
            PhaseFinalePiegeAMort,
            PhaseFinalePiegeAMortQualif,
            PlusRienAEnjeu,
            PlusRienAEnjeuDevientBarrage,
            PromotionAQualificationQualif,
            PromotionAttente,
            PromotionDejaQualifie,
            PromotionPiegeAMort,
            PromotionPiegeAMortQualif,
            RelegationAQualificationQualif,
            RelegationAttente,
            RelegationDejaQualifie,
            RelegationNonAcquiseAttente,
            RelegationNonAcquisePiegeAMort,
            RelegationPiegeAMort,
            RelegationPiegeAMortQualif,
            SANS_ENJEU_ARBRE,
            SANS_ENJEU_ARBRE_2,
            SANS_ENJEU_ARBRE_3,
            SANS_ENJEU_CENTRALE,
            SANS_ENJEU_CHALLENGER,
            SANS_ENJEU_CHAMPION_1,
            SANS_ENJEU_CHAMPION_3,
            SANS_ENJEU_CLASSEMENT_COUPE,
            SANS_ENJEU_CLASSEMENT_COUPE_T1,
            SANS_ENJEU_CLASSEMENT_COUPE_T2,
            SANS_ENJEU_CLASSEMENT_COUPE_T3,
            SANS_ENJEU_CLASSEMENT_COUPE_T4,
            SANS_ENJEU_CLASSEMENT_COUPE_T5,
            SANS_ENJEU_FORTUNA,
            SANS_ENJEU_FORTUNA_2,
            SANS_ENJEU_GROUPE_TYPE_1,
            SANS_ENJEU_GROUPE_TYPE_2,
            SANS_ENJEU_GROUPE_TYPE_T2,
            SANS_ENJEU_GROUPE_TYPE_T3,
            SANS_ENJEU_HORIZONTALE_PHASE_SUIVANTE,
            SANS_ENJEU_KO,
            SANS_ENJEU_OBOSA,
            SANS_ENJEU_OPTIONAL,
            SANS_ENJEU_PETITE_FINALE,
            SANS_ENJEU_PLAYOFFS,
            SANS_ENJEU_PRELIMINARIES,
            SANS_ENJEU_ROUND_ROBIN_NAVAL,
            SANS_ENJEU_ROUND_ROBIN_NAVAL_T2,
            SANS_ENJEU_ROUND_ROBIN_NAVAL_T3,
            SANS_ENJEU_ROUND_ROBIN_NAVAL_T4,
            SANS_ENJEU_ROUND_ROBIN_NAVAL_T5,
            SANS_ENJEU_ROUND_ROBIN_NAVAL_T6,
            SANS_ENJEU_TACA,
            SANS_ENJEU_TACA_2,
            SANS_ENJEU_TOURNOI_COUPE,
            SANS_ENJEU_TOURNOI_COUPE_VERSION_2,
            SANS_ENJEU_TOURNOI_COUPE_VERSION_3,
            SANS_ENJEU_TOURNOI_COUPE_VERSION_4,
            Titre,
            TitreDejaQualifie,
            VERTICALE_ACQUISE,
            VERTICALE_ASSUREE_POTENTIELLEMENT,
            VERTICALE_CHAUDE,
            VERTICALE_INCORPORABLE
        }
    }
}
