/*
 * Looks up the competition given by the event's Arg_id, simulates its next draft and, when
 * Partie_Memoire.Equipe_id is above 0, sends one message for each simulated pick whose
 * IdtOrigineJoueur equals that id. Picks at positions 1 to 10 of round one get message 119. Other
 * picks get message 120 when the registration chance is at least 95 percent, and 121 otherwise.
 * The chance comes from Drafts_SVC and uses the pick's overall rank and the next draft date.
 */
namespace LibSVC.Evenements
{
    using LibSVC.Competitions;
    using System;
    using System.Linq;
    using LibMEMOIRE.Partie;
    using LibMETIER.Competitions;
    using LibMETIER.Competitions.Clubs;
    using LibMETIER.Evenements;
    using LibSVC.Competitions.Clubs;
    using LibSVC.Design;
    using LibSVC.Equipes;
    using LibSVC.Joueurs;
    using LibSVC.Messageries;
    using LibLOCA;
    using LibMETIER.Joueurs;
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;

    public class EnvoyerDesMessagesSurLesJoueursProbablesALaDraftMilieuDeSaison : FonctionEvenement
    {
        // Methods
        public EnvoyerDesMessagesSurLesJoueursProbablesALaDraftMilieuDeSaison()
        {
            this.Nom = "messages_draft_probables_milieu";
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement repEvenement = new RepEvenement();
            Competition competition = Competitions_SVC.RechercherCompetitionParId(req.Evenement.Arg_id);
            string str = Design_SVC.RechercherStringSexe(competition.Sexe);
            // Fetched once and reused for every pick's registration chance.
            DateTime dateTime = Drafts_SVC.RechercherLaDateDeLaProchaineDraft(competition);
            // The full pick list across all rounds; it is used both to select the picks and to
            // count earlier-round picks for the overall rank.
            List<DraftPick> leDraftComplet = Drafts_SVC.SimulerLaDraft(competition, false);
            // With Equipe_id at 0 or below, the draft is still simulated but no message is sent.
            if (Partie_Memoire.Equipe_id > 0)
            {
                // Keeps the picks whose IdtOrigineJoueur equals Partie_Memoire.Equipe_id, in
                // simulation order.
                List<DraftPick> list = leDraftComplet.Where<DraftPick>((DraftPick u) => u.IdtOrigineJoueur == Partie_Memoire.Equipe_id).ToList<DraftPick>();
                for (int i = 0; i < list.Count; i++)
                {
                    // Adds the number of picks in the earlier rounds to its position, e.g. position
                    // 4 in the round after a 30-pick round gives 34.
                    int rangDraft = list[i].position + leDraftComplet.Count<DraftPick>((DraftPick u) => u.tour < list[i].tour);
                    Joueur joueur = Joueurs_SVC.RechercherJoueurParId(list[i].joueur_choisi);
                    // Made an int so it can be compared with 95 and passed as an integer message
                    // argument.
                    int chancesInscription = Convert.ToInt32(Drafts_SVC.RechercherLePourcentageDeChancesDeSInscrire(joueur, competition, rangDraft, dateTime));
                    // The top-ten test is checked first, so it wins over the chance: round 1
                    // position 7 at 40 percent still gets 119.
                    if (list[i].tour == 1 && list[i].position <= 10)
                    {
                        // The #j1 placeholder in the title becomes the player's short name; the
                        // pick's position within its round, not rangDraft, and the chance follow
                        // as numeric arguments.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("TITRE_MESSAGE_119").Replace("#j1", joueur.EtatCivil.NomCourt), 119, "", competition.Id, joueur.EtatCivil.IdJoueur, list[i].position, chancesInscription, 0, 0, 0, 0);
                    }
                    else if (chancesInscription >= 95)
                    {
                        // Reached only outside round one's top ten, e.g. round 2 position 3 at 96
                        // percent.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("TITRE_MESSAGE_120").Replace("#j1", joueur.EtatCivil.NomCourt), 120, "", competition.Id, joueur.EtatCivil.IdJoueur, list[i].position, chancesInscription, 0, 0, 0, 0);
                    }
                    else
                    {
                        // Every other pick, e.g. round 1 position 12 at 80 percent, gets message
                        // 121.
                        Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("TITRE_MESSAGE_121").Replace("#j1", joueur.EtatCivil.NomCourt), 121, "", competition.Id, joueur.EtatCivil.IdJoueur, list[i].position, chancesInscription, 0, 0, 0, 0);
                    }
                }
            }
            return repEvenement;
        }
    }
}
