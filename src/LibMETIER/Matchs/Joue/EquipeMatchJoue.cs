using System.Collections.Generic;
using System.Linq;
using LibCONSTANTES.Calendriers;
using LibCONSTANTES.Systemes;
using LibCONSTANTES.Tactiques;
using LibMETIER.Equipes;
using LibMETIER.Matchs.Joue.Coachs;
using LibMETIER.Persons;
using UnityEngine;

namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// A side of a played match: kit colours, players, coach and the tactics the engine plays with.
    /// </summary>
    public class EquipeMatchJoue : EquipeMatch
    {
        public MatchJoue Parent { get; }
        public CoachMatch Coach { get; }
        public Calendrier_CONSTANTES.ImportanceGame ImportanceGameForTeam { get; }
        /// <summary>Stake of the match for the side, 0-100.</summary>
        public float ImportanceGameForTeamCoefficient { get; }
        /// <summary>0 for the first side (home kit), 1 for the second (away kit).</summary>
        public byte RangEquipe { get; set; }
        public Color CouleurMaillot { get; set; }
        /// <summary>Alternate kit, worn when the colours clash.</summary>
        public Color CouleurMaillot2 { get; set; }
        public List<JoueurMatchJoue> Joueurs { get; set; } = new List<JoueurMatchJoue>();
        public Tactiques_CONSTANTES.OffenseFormation Type_formation { get; set; }
        public Tactiques_CONSTANTES.OffensePace DureePossession { get; set; }
        public Tactiques_CONSTANTES.DistanceShots DistanceTirs { get; set; }
        public Defenses_CONSTANTES.DefenseType TypeDefense { get; set; }
        public Tactiques_CONSTANTES.OffensiveRebounds OffensiveRebounds { get; set; }
        public Tactiques_CONSTANTES.OnBallScreenTactic EcransSurPorteur { get; private set; }
        public Tactiques_CONSTANTES.OffBallScreenTactic EcransHorsBallon { get; private set; }
        public Tactiques_CONSTANTES.HedgeTactic Hedge { get; private set; }
        /// <summary>Plays of the library the side runs in this match (chosen from its formation and the opposing defence).</summary>
        public List<LibMETIER.Systemes.DatabaseSystem> Systemes { get; } = new List<LibMETIER.Systemes.DatabaseSystem>();

        public EquipeMatchJoue(Equipe equipe, Person coach, MatchJoue parent, Calendrier_CONSTANTES.ImportanceGame importance, float coefficientImportance)
        {
            ObjetEquipe = equipe;
            Parent = parent;
            Coach = new CoachMatch(coach, coefficientImportance);
            ImportanceGameForTeam = importance;
            ImportanceGameForTeamCoefficient = coefficientImportance;
        }

        public void AjouterJoueur(JoueurMatchJoue joueur)
        {
            if (joueur != null)
                Joueurs.Add(joueur);
        }

        /// <summary>Average rating of the players on the sheet.</summary>
        public void CalculerMoyenne()
        {
            Moyennej = Joueurs.Count == 0 ? 0 : Joueurs.Average(u => u.ObjetJoueur.EtatCivil.Moyenne);
        }

        /// <summary>
        /// Screen defence of a computer-run side against the opponent: big men who defend outside switch
        /// everything; otherwise shooting guards are fought over (hard hedge) and the others gone under (soft hedge).
        /// </summary>
        public void SetTacticsOnScreens(EquipeMatchJoue adversaire, MatchJoue match)
        {
            List<JoueurMatchJoue> grands = Joueurs.Where(u => u.DefenseurPoste >= 4).ToList();
            List<JoueurMatchJoue> meneurs = adversaire.Joueurs.Take(2).ToList();
            double defenseExterieureGrands = grands.Count == 0 ? 0 : grands.Average(u => u.ObjetJoueur.Attributs.Attribut_defense_ext);
            double tirATroisMeneurs = meneurs.Count == 0 ? 0 : meneurs.Average(u => u.ObjetJoueur.Attributs.Attribut_3_points);
            if (defenseExterieureGrands >= 12)
            {
                EcransSurPorteur = Tactiques_CONSTANTES.OnBallScreenTactic.SwitchAll;
                EcransHorsBallon = Tactiques_CONSTANTES.OffBallScreenTactic.SwitchAll;
                Hedge = Tactiques_CONSTANTES.HedgeTactic.NoHedge;
            }
            else if (tirATroisMeneurs >= 13)
            {
                EcransSurPorteur = Tactiques_CONSTANTES.OnBallScreenTactic.GoOver;
                EcransHorsBallon = Tactiques_CONSTANTES.OffBallScreenTactic.SwitchGuards;
                Hedge = Tactiques_CONSTANTES.HedgeTactic.HardHedge;
            }
            else
            {
                EcransSurPorteur = Tactiques_CONSTANTES.OnBallScreenTactic.GoUnder;
                EcransHorsBallon = Tactiques_CONSTANTES.OffBallScreenTactic.SwitchGuards;
                Hedge = Tactiques_CONSTANTES.HedgeTactic.SoftHedge;
            }
        }
    }
}
