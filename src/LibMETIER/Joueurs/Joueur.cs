using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Contrats;
using LibMETIER.Scouting;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// A player: civil status, position aptitudes, attributes, physical/moral state and mind (row of DYN_joueur).
    /// </summary>
    public class Joueur
    {
        /// <summary>Value of the blesse column: injured or not.</summary>
        public enum Blessure : byte
        {
            non = 0,
            oui = 1
        }

        /// <summary>Injury state compared with Blesse.</summary>
        public enum StatutBlessure : byte
        {
            SainEtSauf = 0,
            Blesse = 1
        }

        public JoueurEtatCivil EtatCivil { get; set; } = new JoueurEtatCivil();
        public JoueurAptitudes Aptitudes { get; set; } = new JoueurAptitudes();
        public JoueurAttributs Attributs { get; set; } = new JoueurAttributs();
        public JoueurEtat EtatDuJoueur { get; set; } = new JoueurEtat();
        public JoueurMental Mental { get; set; } = new JoueurMental();
        public AfficherNotes AffichageNotes { get; set; }
        public RapportScouting RapportSurLeJoueur { get; set; }
        /// <summary>Contract in progress as kept in memory; a blank one (salary 0) until one is set, e.g. for a free agent.</summary>
        public ContratJoueur ContratDuJoueur { get; set; } = new ContratJoueur();
        /// <summary>Ongoing contract, only loaded in data-editor mode.</summary>
        public ContratJoueur ContractPlayerDataEditor { get; set; }
        /// <summary>0 = pro, 1 = youth (see JoueurStatut).</summary>
        public byte Statut { get; set; }
        /// <summary>0 = healthy, otherwise the seriousness of the current injury.</summary>
        public byte Blesse { get; set; }

        public int Id => EtatCivil.IdJoueur;
        public double Moyenne => EtatCivil.Moyenne;
        /// <summary>Market value in euros.</summary>
        public double Valeur => Aptitudes.Valeur;

        /// <summary>Displayed average, rounded to one decimal.</summary>
        public double MoyenneAffichage => Math.Round(EtatCivil.Moyenne, 1);

        /// <summary>
        /// Recomputes the position aptitudes' average (the best of the positions the player can play, weighted by aptitude),
        /// the player's value and, when requested, copies the average to the civil status.
        /// </summary>
        public void CalculerMoyenneJoueur(bool majEtatCivil)
        {
            double meilleure = 0;
            for (byte poste = 1; poste <= 5; poste++)
            {
                int aptitude = Aptitudes.GetAptitude(poste);
                if (aptitude <= 0)
                    continue;
                double moyennePoste = Attributs.CalculerMoyennePoste(poste) * aptitude / 100d;
                if (moyennePoste > meilleure)
                    meilleure = moyennePoste;
            }
            Aptitudes.Moyenne = Math.Round(meilleure, 2);
            Aptitudes.Valeur = JoueurAptitudes.CalculerValeur(Aptitudes.Moyenne, Attributs.PotentielDouble, EtatCivil.Age);
            if (majEtatCivil)
                EtatCivil.Moyenne = Aptitudes.Moyenne;
        }

        /// <summary>
        /// Adds a schooling record; returns true when the player had none in that competition
        /// (otherwise the existing record is replaced when <paramref name="remplacer"/> is set).
        /// </summary>
        public bool AjouterUnCursus(JoueurCursus cursus, bool remplacer)
        {
            int index = EtatCivil.ListeCursus.FindIndex(u => u.IdCompetition == cursus.IdCompetition);
            if (index == -1)
            {
                EtatCivil.ListeCursus.Add(cursus);
                return true;
            }
            if (remplacer)
                EtatCivil.ListeCursus[index] = cursus;
            return false;
        }

        public JoueurCursus RechercherLeCursusDuJoueurDansLaCompetition(int id_competition, bool creer_si_absent)
        {
            return EtatCivil.RechercherLeCursusDuJoueurDansLaCompetition(id_competition, creer_si_absent);
        }
    }
}
