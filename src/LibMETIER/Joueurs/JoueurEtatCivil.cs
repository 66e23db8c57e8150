using System.Collections.Generic;
using System.Linq;
using LibMETIER.Geographie;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Civil status of a player: identity, team, nationality, birth, appearance, languages and schooling.
    /// </summary>
    public class JoueurEtatCivil
    {
        public int IdJoueur { get; set; }
        public int IdEquipe { get; set; }
        /// <summary>Team the player is lent to (0 if none).</summary>
        public int IdEquipeDisposition { get; set; }
        public string Joueur_nom { get; set; }
        public string NomCourt { get; set; }
        public string NomComplet { get; set; }
        public byte Sexe { get; set; }
        public byte Age { get; set; }
        public byte JourNaissance { get; set; }
        public byte MoisNaissance { get; set; }
        public short AnneeNaissance { get; set; }
        public int IdVilleNaissance { get; set; }
        public int Nationalite { get; set; }
        public int Nationalite_bis { get; set; }
        /// <summary>Country whose national team the player chose (0 if none).</summary>
        public int IdPaysSelectionChoisie { get; set; }
        public int EquipeNationaleChoisie { get; set; }
        public byte Retraite { get; set; }
        public byte RetraiteInternationale { get; set; }
        public bool IsAlive => Retraite == 0;
        public double Moyenne { get; set; }
        /// <summary>Height in centimetres.</summary>
        public short Taille { get; set; }
        /// <summary>Shirt number in the club, 255 when none.</summary>
        public byte NumeroActuelEnClub { get; set; } = 255;
        public byte NumeroFavori { get; set; } = 255;
        public byte DisponibiliteTransfert { get; set; }
        public byte Couleur_peau { get; set; }
        public byte CouleurCheveux { get; set; }
        public byte TypeBarbe { get; set; }
        public byte TypeCoiffure { get; set; }
        public List<LangueDeLHumain> LanguesParlees { get; set; } = new List<LangueDeLHumain>();
        public List<JoueurCursus> ListeCursus { get; set; } = new List<JoueurCursus>();

        /// <summary>
        /// Schooling record of the player in a competition; when absent, a new one (0 year) is added if requested, else null.
        /// </summary>
        public JoueurCursus RechercherLeCursusDuJoueurDansLaCompetition(int id_competition, bool creer_si_absent)
        {
            JoueurCursus cursus = ListeCursus.FirstOrDefault(u => u.IdCompetition == id_competition);
            if (cursus == null && creer_si_absent)
            {
                cursus = new JoueurCursus(IdJoueur, id_competition);
                ListeCursus.Add(cursus);
            }
            return cursus;
        }

        /// <summary>
        /// Language the player speaks; when unknown, a new (unsaved, level 0) one is returned if requested, else null.
        /// </summary>
        public LangueDeLHumain RechercherLaLangueParleeParLeJoueur(int id_langue, bool creer_si_absent)
        {
            LangueDeLHumain langue = LanguesParlees.FirstOrDefault(u => u.IdLangue == id_langue);
            if (langue == null && creer_si_absent)
                langue = new LangueDuJoueur(IdJoueur, id_langue, 0);
            return langue;
        }
    }
}
