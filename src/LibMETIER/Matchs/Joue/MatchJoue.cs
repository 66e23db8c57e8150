using System;
using System.Collections.Generic;
using LibCONSTANTES.Tactiques;
using LibMETIER.Calendrier;
using LibMETIER.Matchs.Joue.Arbitres;
using UnityEngine;

namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// A match the user watches or plays, as prepared for the host's real-time engine: sides, hall, court,
    /// referees, scoreboard and the other results of the day.
    /// </summary>
    public class MatchJoue : Match
    {
        /// <summary>Size of a path-finding cell, in metres.</summary>
        public const float TAILLE_CELLULE = 0.5f;
        /// <summary>Room kept around the court for the players' moves, in metres.</summary>
        public const float MARGE_TERRAIN = 2f;

        public EquipeMatchJoue[] Equipes { get; set; }
        public SalleMatch Salle { get; set; }
        public ScoreMatch Score { get; } = new ScoreMatch();
        public CoefficientsBornes CoefficientsPourBorner { get; }
        public List<ArbitreMatch> Arbitres { get; } = new List<ArbitreMatch>();
        public Random Aleatoire { get; }
        /// <summary>Suffix of the localisation keys for the sides' sex.</summary>
        public string StringSexe { get; set; } = string.Empty;
        /// <summary>Other games of the competition on the same day, with their results.</summary>
        public List<TupleGameAndResult> ResultatsMatchsEnCours { get; } = new List<TupleGameAndResult>();
        /// <summary>State of the match in the engine; no achievement is granted in states 50 and 51.</summary>
        public byte EtatDuMatch { get; set; }
        /// <summary>Court size in metres.</summary>
        public float LongueurTerrain { get; private set; }
        public float LargeurTerrain { get; private set; }
        /// <summary>Path-finding grid over the court and its margin, [x, y] cells; true where a player may go.</summary>
        public bool[,] GrilleDeplacement { get; private set; }

        public MatchJoue(CalendrierMatch cm, Random aleatoire)
        {
            ObjetMatch = cm;
            Aleatoire = aleatoire ?? new Random();
            CoefficientsPourBorner = new CoefficientsBornes(this);
            UserId = 10;
        }

        /// <summary>FIBA court (28 x 15 m), or the North American one (28.65 x 15.24 m) under 12-minute quarters.</summary>
        public void SetTailleTerrain()
        {
            bool nordAmericain = CompetitionDuMatch != null && CompetitionDuMatch.Regles.QuartTempsDuree == 12;
            LongueurTerrain = nordAmericain ? 28.65f : 28f;
            LargeurTerrain = nordAmericain ? 15.24f : 15f;
        }

        /// <summary>Builds the path-finding grid: the court and its margin are open except the two basket supports.</summary>
        public void InitializePathFinders()
        {
            int nx = (int)Math.Ceiling((LongueurTerrain + 2 * MARGE_TERRAIN) / TAILLE_CELLULE);
            int ny = (int)Math.Ceiling((LargeurTerrain + 2 * MARGE_TERRAIN) / TAILLE_CELLULE);
            GrilleDeplacement = new bool[nx, ny];
            for (int x = 0; x < nx; x++)
                for (int y = 0; y < ny; y++)
                    GrilleDeplacement[x, y] = true;
            // Each support stands in the margin behind the middle of a baseline.
            int milieu = ny / 2;
            int profondeur = (int)(MARGE_TERRAIN / TAILLE_CELLULE) / 2;
            for (int x = 0; x < profondeur; x++)
                for (int y = milieu - 1; y <= milieu; y++)
                {
                    GrilleDeplacement[x, y] = false;
                    GrilleDeplacement[nx - 1 - x, y] = false;
                }
        }

        /// <summary>
        /// Shot freedom of every player: his individual tactic when one is chosen, or else from his shooting (no threes under 8 from
        /// behind the arc, free rein for the best attackers, easy shots for the others).
        /// </summary>
        public void SetAutorisationsJoueurs()
        {
            foreach (EquipeMatchJoue equipe in Equipes)
            {
                foreach (JoueurMatchJoue joueur in equipe.Joueurs)
                {
                    if (joueur.TactiqueIndividuelle != null && joueur.TactiqueIndividuelle.ShotAuthorization != 0)
                        joueur.AutorisationTirs = joueur.TactiqueIndividuelle.ShotAuthorization;
                    else if (joueur.ObjetJoueur.Attributs.Attribut_3_points < 8)
                        joueur.AutorisationTirs = Tactiques_CONSTANTES.PlayerShotTactic.TakeNoPainIn3Pts;
                    else if (joueur.ObjetJoueur.Attributs.GetMoyenneAttaque() >= 13)
                        joueur.AutorisationTirs = Tactiques_CONSTANTES.PlayerShotTactic.GetTheBall;
                    else
                        joueur.AutorisationTirs = Tactiques_CONSTANTES.PlayerShotTactic.SimpleShots;
                }
            }
        }

        /// <summary>
        /// When the kits clash, the second side wears its alternate kit, or white (black against a light kit)
        /// if that clashes too.
        /// </summary>
        public void VerifierMaillot()
        {
            if (Equipes == null || Equipes.Length < 2 || Equipes[0] == null || Equipes[1] == null)
                return;
            Color premier = Equipes[0].CouleurMaillot;
            if (!SeRessemblent(premier, Equipes[1].CouleurMaillot))
                return;
            Color alternatif = Equipes[1].CouleurMaillot2;
            if (!SeRessemblent(premier, alternatif))
            {
                Equipes[1].CouleurMaillot2 = Equipes[1].CouleurMaillot;
                Equipes[1].CouleurMaillot = alternatif;
            }
            else
                Equipes[1].CouleurMaillot = 0.299f * premier.r + 0.587f * premier.g + 0.114f * premier.b > 0.5f ? Color.black : Color.white;
        }

        private static bool SeRessemblent(Color a, Color b)
        {
            float dr = a.r - b.r, dg = a.g - b.g, db = a.b - b.b;
            return Math.Sqrt(dr * dr + dg * dg + db * db) < 0.35;
        }
    }
}
