using System;
using LibMETIER.Equipes.Clubs;

namespace LibMETIER.Joueurs.ManifestationInterets
{
    /// <summary>
    /// An action of a team to show its interest in a prospect (call, facility tour, home visit) and its effect on his interest.
    /// </summary>
    public abstract class ManifestationInteret
    {
        protected int _idJoueur;
        protected int _idEquipe;
        protected DateTime _dateAction;
        protected byte _typeManifestation;
        protected byte _coutEnHeures;
        protected short _cout;
        protected short _effet;
        protected string _reponseDuJoueur = string.Empty;
        protected byte _orientationSujetConversation;
        protected byte _informationsComplementaires;

        protected ManifestationInteret(int id_joueur, int id_equipe, DateTime date, byte type_manifestation, byte cout_en_heures, int cout_en_euros, byte orientation_sujet_conversation, byte informations_complementaires)
        {
            _idJoueur = id_joueur;
            _idEquipe = id_equipe;
            _dateAction = date;
            _typeManifestation = type_manifestation;
            _coutEnHeures = cout_en_heures;
            _cout = (short)cout_en_euros;
            _orientationSujetConversation = orientation_sujet_conversation;
            _informationsComplementaires = informations_complementaires;
        }

        public int IdJoueur => _idJoueur;
        public int IdEquipe => _idEquipe;
        public DateTime DateAction => _dateAction;
        /// <summary>3 = call, 5 = home visit, 6 = facility tour.</summary>
        public byte TypeManifestation => _typeManifestation;
        /// <summary>Hours of the weekly time budget the action takes.</summary>
        public byte CoutEnHeures => _coutEnHeures;
        public int CoutEnEuros => _cout;
        /// <summary>Change of the player's interest for the team.</summary>
        public short Effet => _effet;
        public string ReponseDuJoueur => _reponseDuJoueur;
        public byte OrientationSujetConversation => _orientationSujetConversation;
        public byte InformationsComplementaires => _informationsComplementaires;

        /// <summary>Effect of an action by the user's team, worked out from the player's situation.</summary>
        public abstract void CalculerEffetManifestationInteret();

        /// <summary>Effect of an action by a computer-run team, drawn at random.</summary>
        public abstract void SimulerLEffetDeLaManifestation(EquipeClub equipe);

        /// <summary>
        /// Base effect of the team's renown: -3 to +6 from the best of its international and national renown (0-100).
        /// </summary>
        protected short RechercherInfluenceDeLaRenommee(EquipeClub equipe)
        {
            if (equipe == null)
                return 0;
            double renommee = Math.Max(Convert.ToDouble(equipe.Renomee), Convert.ToDouble(equipe.RenomeeNationale));
            return (short)Math.Round(renommee / 100d * 9 - 3);
        }
    }
}
