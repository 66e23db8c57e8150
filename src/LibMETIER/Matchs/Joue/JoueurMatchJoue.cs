using System;
using LibCONSTANTES.Tactiques;
using LibMETIER.Calendrier;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Joueurs.Blessures;

namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// A player of a played match: shirt number, defensive assignment, pressure, shot freedom and irritation.
    /// </summary>
    public class JoueurMatchJoue : JoueurMatch
    {
        /// <summary>Position shown on screen (e.g. "PG").</summary>
        public string Poste { get; set; }
        /// <summary>Short name of the player's club, shown beside his name.</summary>
        public string Equipe { get; set; }
        public byte NumeroMaillot { get; set; }
        /// <summary>Post (1-5) of the opponent he guards; 0 on the bench.</summary>
        public int DefenseurPoste { get; set; }
        /// <summary>Irritation 0-100.</summary>
        public float Enervement { get; set; }
        public float EnervementMin { get; set; }
        /// <summary>Injury he plays with (null when fit).</summary>
        public Blessure BlessureEnCours { get; }
        public IndividualOffensiveTacticsPlayer TactiqueIndividuelle { get; }
        public Tactiques_CONSTANTES.PlayerShotTactic AutorisationTirs { get; set; }
        public Tactiques_CONSTANTES.OnBallPressureTactic PressionSurPorteur { get; private set; }
        public Tactiques_CONSTANTES.OffBallPressureTactic PressionHorsBallon { get; private set; }

        public JoueurMatchJoue(Joueur joueur, byte cinq, EquipeMatchJoue parent, CalendrierMatch game, CompositionEquipe composition,
            IndividualOffensiveTacticsPlayer tactique, TacticsTeam tactiquesCollectives, Blessure blessure)
            : base(joueur, parent.ObjetEquipe.IdEquipe, game.IdCompetition, game.IdPhase, cinq, composition)
        {
            BlessureEnCours = blessure;
            TactiqueIndividuelle = tactique;
            Stats.IdMatch = game.IdMatch;
            Stats.TypeCompetition = game.Type_competition;
            ChangerDAgressivite(tactiquesCollectives?.OnBallPressure ?? Tactiques_CONSTANTES.OnBallPressureTactic.Average,
                tactiquesCollectives?.OffBallPressure ?? Tactiques_CONSTANTES.OffBallPressureTactic.Average);
        }

        /// <summary>
        /// Starting irritation from morale and patience: morale 100 with patience 10 gives 0, morale 0 gives 50;
        /// playing hurt adds 10. It is also the floor for the match.
        /// </summary>
        public void InitEnervement()
        {
            double enervement = (-0.5 * ObjetJoueur.EtatDuJoueur.GetMoralJoueur() + 50) * (-0.05 * ObjetJoueur.Mental.Patience + 1.5);
            if (BlessureEnCours != null)
                enervement += 10;
            Enervement = (float)Math.Max(0, Math.Min(100, enervement));
            EnervementMin = Enervement;
        }

        public void ChangerDAgressivite(Tactiques_CONSTANTES.OnBallPressureTactic surPorteur, Tactiques_CONSTANTES.OffBallPressureTactic horsBallon)
        {
            PressionSurPorteur = surPorteur;
            PressionHorsBallon = horsBallon;
        }
    }
}
