using System;
using LibMETIER.Geographie;

namespace LibMETIER.Partie
{
    /// <summary>
    /// A saved career as shown in the "load game" list: save name, coach, team (or national team
    /// country), game date, logo and the mod folder it was played with.
    /// </summary>
    public class ListePartie
    {
        public string NomPartie { get; set; }
        public string NomCoach { get; set; }
        public string NomEquipe { get; set; }
        public DateTime DateActuelle { get; set; }
        public int IdEquipe { get; set; }
        /// <summary>Extra text shown with the save (empty when none).</summary>
        public string Commentaire { get; set; }
        public string PathMod { get; set; }
        public string LogoEquipe { get; set; }
        /// <summary>Country of the national team coached, null for a club career.</summary>
        public Pays PaysEquipeNationale { get; set; }

        public ListePartie(string nomPartie, string nomCoach, string nomEquipe, DateTime dateActuelle, int idEquipe, string commentaire, string pathMod, string logoEquipe, Pays paysEquipeNationale)
        {
            NomPartie = nomPartie;
            NomCoach = nomCoach;
            NomEquipe = nomEquipe;
            DateActuelle = dateActuelle;
            IdEquipe = idEquipe;
            Commentaire = commentaire;
            PathMod = pathMod;
            LogoEquipe = logoEquipe;
            PaysEquipeNationale = paysEquipeNationale;
        }
    }
}
