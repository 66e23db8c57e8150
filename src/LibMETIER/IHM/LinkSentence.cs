using System;
using LibCONSTANTES.IHM;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Joueurs;
using LibMETIER.Persons;

namespace LibMETIER.IHM
{
    /// <summary>
    /// A link in a Sentence: the placeholder, the text shown instead, and the linked object kept as
    /// a link type (IHM_CONSTANTES.TYPE_LINK_*) and an id, so that it can be stored and resolved later.
    /// </summary>
    [Serializable]
    public class LinkSentence
    {
        public string TexteARemplacer { get; set; }
        public string TexteDeRemplacement { get; set; }
        public byte TypeLien { get; set; }
        /// <summary>Id of the linked object; for a phase, { competition id, phase id }.</summary>
        public object ObjetAssocie { get; set; }
        /// <summary>True when the link text is shown highlighted.</summary>
        public bool MisEnValeur { get; set; }

        public LinkSentence()
        {
        }

        /// <summary>Link to a player, competition, team or person; the link type follows the object.</summary>
        public LinkSentence(string texteARemplacer, string texteDeRemplacement, object objet, bool misEnValeur = false)
        {
            TexteARemplacer = texteARemplacer;
            TexteDeRemplacement = texteDeRemplacement;
            MisEnValeur = misEnValeur;
            switch (objet)
            {
                case Joueur joueur:
                    TypeLien = IHM_CONSTANTES.TYPE_LINK_JOUEUR;
                    ObjetAssocie = joueur.EtatCivil.IdJoueur;
                    break;
                case Competitions.Competition competition:
                    TypeLien = IHM_CONSTANTES.TYPE_LINK_COMPETITION;
                    ObjetAssocie = competition.Id;
                    break;
                case Equipe equipe:
                    TypeLien = IHM_CONSTANTES.TYPE_LINK_CLUB;
                    ObjetAssocie = equipe.IdEquipe;
                    break;
                case Person person:
                    TypeLien = IHM_CONSTANTES.TYPE_LINK_PERSON;
                    ObjetAssocie = person.IdPerson;
                    break;
                default:
                    ObjetAssocie = objet;
                    break;
            }
        }

        /// <summary>Link to a phase of a competition.</summary>
        public LinkSentence(string texteARemplacer, string texteDeRemplacement, Competitions.Competition competition, PhaseCompetition phase, bool misEnValeur = false)
        {
            TexteARemplacer = texteARemplacer;
            TexteDeRemplacement = texteDeRemplacement;
            MisEnValeur = misEnValeur;
            TypeLien = IHM_CONSTANTES.TYPE_LINK_PHASE;
            ObjetAssocie = new object[] { competition.Id, phase != null ? phase.Id : 0 };
        }

        /// <summary>Link of an explicit type to a value (an id, a number of months...).</summary>
        public LinkSentence(string texteARemplacer, string texteDeRemplacement, object valeur, byte typeLien, bool misEnValeur)
        {
            TexteARemplacer = texteARemplacer;
            TexteDeRemplacement = texteDeRemplacement;
            MisEnValeur = misEnValeur;
            TypeLien = typeLien;
            ObjetAssocie = valeur;
        }
    }
}
