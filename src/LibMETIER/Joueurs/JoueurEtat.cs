using System;
using System.Collections.Generic;
using System.Linq;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs.Morals;
using LibMETIER.Persons;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Physical and moral state of a player: form, fatigue, morale factors and affinities.
    /// </summary>
    public class JoueurEtat
    {
        /// <summary>Morale of a player without any factor.</summary>
        public const double MORAL_NEUTRE = 50;
        /// <summary>Affinity value above which a person is said to be appreciated.</summary>
        public const byte SEUIL_AFFINITE_APPRECIE = 50;

        public int IdJoueur { get; set; }
        /// <summary>Form, 0-100.</summary>
        public float Forme { get; set; }
        /// <summary>Fatigue, 0-100.</summary>
        public float Fatigue { get; set; }
        public List<FacteurMoral> ListeFacteursMoral { get; set; } = new List<FacteurMoral>();
        public List<Affinite> ListeDAffinites { get; set; } = new List<Affinite>();

        /// <summary>Morale 0-100: the neutral value plus the positive factors minus the negative ones.</summary>
        public double GetMoralJoueur()
        {
            double moral = MORAL_NEUTRE;
            foreach (FacteurMoral facteur in ListeFacteursMoral)
                moral += facteur.SigneFacteur == FacteurMoral.SIGNE_NEGATIF ? -facteur.ValeurFacteur : facteur.ValeurFacteur;
            return Math.Max(0, Math.Min(100, moral));
        }

        /// <summary>The player's affinity towards another player if he appreciates him, else null.</summary>
        public Affinite EstCeQueLeJoueurApprecieCeJoueur(int id_joueur)
        {
            return ListeDAffinites.FirstOrDefault(u => u.TypePersonneAimee == Affinite.TYPE_PERSONNE_JOUEUR && u.IdPersonneAimee == id_joueur && u.ValeurAffinite >= SEUIL_AFFINITE_APPRECIE);
        }

        public Affinite EstCeQueLeJoueurApprecieCeJoueur(Joueur joueur)
        {
            return joueur == null ? null : EstCeQueLeJoueurApprecieCeJoueur(joueur.EtatCivil.IdJoueur);
        }

        /// <summary>The player's affinity towards a coach if he appreciates him, else null.</summary>
        public Affinite EstCeQueLeJoueurApprecieCeCoach(int id_coach)
        {
            return ListeDAffinites.FirstOrDefault(u => u.TypePersonneAimee == Affinite.TYPE_PERSONNE_COACH && u.IdPersonneAimee == id_coach && u.ValeurAffinite >= SEUIL_AFFINITE_APPRECIE);
        }

        public Affinite EstCeQueLeJoueurApprecieCeCoach(Person coach)
        {
            return coach == null ? null : EstCeQueLeJoueurApprecieCeCoach(coach.IdPerson);
        }
    }
}
