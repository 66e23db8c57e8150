using LibMETIER.Calendrier;
using LibMETIER.Contrats;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;
using LibMETIER.Matchs;
using LibMETIER.Messagerie;

namespace LibMETIER.Simulations
{
    /// <summary>
    /// A news item shown while days are simulated: its kind, the object it is about, its texts and its
    /// priority (1 to 10, the bucket it is queued in; 10 is shown first).
    /// </summary>
    public class SimulationInformation
    {
        public const byte TYPE_INFO_POST_MATCH = 1;
        public const byte TYPE_INFO_MESSAGERIE = 2;
        public const byte TYPE_INFO_TRADE_NBA = 3;
        public const byte TYPE_INFO_PROLONGATION = 4;
        public const byte TYPE_INFO_SIGNATURE = 5;
        public const byte TYPE_INFO_BLESSURE_MALADIE = 6;

        // Trivia drawn from the statistics: kept apart from the TYPE_INFO values, whose texts are built from AssociatedObject.
        public const byte TYPE_STAT_MEILLEUR_SCORER_EQUIPE = 20;
        public const byte TYPE_STAT_MEILLEUR_SCORER_COMPET = 21;
        public const byte TYPE_STAT_MEILLEUR_SCORER_COMPET_PHASE = 22;
        public const byte TYPE_STAT_MEILLEUR_SCORER_COMPET_HISTORIQUE = 23;
        public const byte TYPE_STAT_MEILLEUR_SCORER_EQUIPE_HISTORIQUE = 24;
        public const byte TYPE_STAT_MEILLEUR_REBOUND_EQUIPE = 25;
        public const byte TYPE_STAT_MEILLEUR_REBOUND_COMPET = 26;
        public const byte TYPE_STAT_MEILLEUR_PASSEURS_EQUIPE = 27;
        public const byte TYPE_STAT_MEILLEUR_PASSEURS_COMPET = 28;
        public const byte TYPE_STAT_MEILLEUR_ASSIDUITE_EQUIPE = 29;
        public const byte TYPE_STAT_MEILLEUR_ASSIDUITE_COMPET = 30;
        public const byte TYPE_STAT_MEILLEUR_ASSIDUITE_COMPET_PHASE = 31;
        public const byte TYPE_STAT_MEILLEUR_TIREUR_3_POINTS = 32;
        public const byte TYPE_STAT_MEILLEUR_TIREUR_LF = 33;
        public const byte TYPE_STAT_MEILLEUR_TIREUR_FG = 34;
        public const byte TYPE_STAT_MEILLEUR_TIREUR_24_SEC = 35;
        public const byte TYPE_STAT_MEILLEUR_ANCIEN_CHAMPION = 36;

        public const byte PRIORITE_10_INFOS = 10;

        /// <summary>Id of the heading shown above the item (e.g. 9 statistics, 10 honours, 7 records).</summary>
        public byte IdTitre { get; set; }
        public byte TypeInformation { get; set; }
        public object AssociatedObject { get; set; }
        public byte Priorite { get; set; }
        public string Titre { get; set; }
        public string SousTitre { get; set; }

        public SimulationInformation(byte idTitre, byte typeInformation, object associatedObject, byte priorite)
        {
            IdTitre = idTitre;
            TypeInformation = typeInformation;
            AssociatedObject = associatedObject;
            Priorite = priorite;
            Titre = string.Empty;
            SousTitre = string.Empty;
        }

        /// <summary>A result just recorded: AssociatedObject is { result, fixture }.</summary>
        public SimulationInformation(ResultatMatch resultat, CalendrierMatch match, byte priorite)
            : this(0, TYPE_INFO_POST_MATCH, new object[] { resultat, match }, priorite)
        {
        }

        /// <summary>A new mail in the inbox.</summary>
        public SimulationInformation(MessageEmail email, byte priorite)
            : this(0, TYPE_INFO_MESSAGERIE, email, priorite)
        {
        }

        /// <summary>A player's contract: an extension when he was already in the team, else a signing.</summary>
        public SimulationInformation(ContratJoueur contrat, bool prolongation, byte priorite)
            : this(0, prolongation ? TYPE_INFO_PROLONGATION : TYPE_INFO_SIGNATURE, contrat, priorite)
        {
        }

        /// <summary>An injury or illness: AssociatedObject is { player, injury record }.</summary>
        public SimulationInformation(Joueur joueur, BlessureHistorique blessure, byte priorite)
            : this(0, TYPE_INFO_BLESSURE_MALADIE, new object[] { joueur, blessure }, priorite)
        {
        }
    }
}
