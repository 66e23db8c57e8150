/*
 * Scores a youth contract offer for a player, filling the inherited team-interest ratio and a raw
 * calcul score. After the base constructor loads the player, team and current contract,
 * CalculPointContrat runs the team evaluation, the declared-interest check and the country check,
 * in that order. Each criterion adds its maximum to _interetPourEquipeTotal and its earned points
 * to _interetPourEquipeValeur. InteretGlobal then turns these into a 0..100 percentage. Penalties
 * lower only the value, so they can push that percentage down to its floor.
 */
using LibDAO.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Contrats;
using LibMETIER.Contrats.RaisonsRefus;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Humains.Affinites;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Joueurs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Contrats.ContratChoix
{
    public class ContratChoixJoueurJeune : ContratChoixJoueur
    {
        /// <summary>
        /// Kept separately because the base class's contract field is private and typed as
        /// ContratJoueur.
        /// </summary>
        private ContratJoueurEspoir contrat;
        public ContratChoixJoueurJeune(ContratJoueurEspoir mc) : base(mc)
        {
            contrat = mc;
            CalculPointContrat();
        }



        /// <summary>
        /// calcul is not reset here, and the offer's salary and duration take no part in this
        /// score.
        /// </summary>
        protected override void CalculPointContrat()
        {

            EvalEquipe();
            EvalManifestationsInterets();

            EvalPays();

        }

        private void EvalManifestationsInterets()
        {
            try
            {
                // Only the first interest entry for this team counts. Tripling it in both value
                // and total pulls the percentage toward 100; e.g. an interest of 20 adds 60 to
                // each. calcul is not touched.
                JoueurInteret ji = joueur.Mental.ListeInterets.Where(u => u.IdEquipe == equipe.IdEquipe).FirstOrDefault();

                if (ji != null)
                {
                    //On a un gros plus
                    _interetPourEquipeTotal += 3 * ji.ValeurInteret;
                    _interetPourEquipeValeur += 3 * ji.ValeurInteret;
                }
            }
            catch (Exception e)
            {

                LibTRANSVERSE.Helper.Monitoring.Exception(e, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("EvalManifestationsInterets"), Partie_Memoire.DateActuelle);
            }

        }

        private void EvalPays()
        {
            try
            {
                // A match on either nationality earns 40, with the second nationality used only
                // when positive; the total takes 40 either way.
                if (joueur.EtatCivil.Nationalite == (int)equipe.PaysId || (joueur.EtatCivil.Nationalite_bis > 0 && joueur.EtatCivil.Nationalite_bis == (int)equipe.PaysId))
                {
                    calcul += 40;
                    _interetPourEquipeValeur += 40;
                }
                _interetPourEquipeTotal += 40;

                //On vérifie si on n'est pas en France
                if (joueur.EtatCivil.Nationalite == 2)
                {
                    // A nationality-2 player at a club whose championship belongs to another
                    // country loses 200 of value, with no change to the total. equipe is cast to
                    // EquipeClub, so a non-club team throws here and is logged after the 40 points
                    // are already counted.
                    if (((EquipeClub)equipe).ChampionnatId > 0)
                    {
                        Competition champ = Competitions_SVC.RechercherCompetitionParId((int)((EquipeClub)equipe).ChampionnatId);
                        if (champ.ChampionnatPays != 2 )
                        { 
                            _interetPourEquipeValeur += -200;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("EvalPays"), Partie_Memoire.DateActuelle);
            }

        }



        protected void EvalEquipe()
        {

            try
            {
                // Championship reputation counts only when the club has a championship; otherwise
                // neither its points nor its 25 of total are added.
                if (((EquipeClub)equipe).ChampionnatId > 0)
                {
                    calcul += reputationChampionnat();
                }

                calcul += reputationEquipe();

                //Si on compare la renommé de l'équipe et celle du joueur
                //S'il est en dessous, on lui offre une plus-value
                //S'il est au dessus, on diminue son envie
                calcul += EcartParRapportAMaCote();

                //le joueur aime aussi retrouver ses coéquipiers
                calcul += FutursCoequipiers();

                //Si elle est jeune on lui offre une plus-value
                if (((EquipeClub)equipe).CategorieAgeCalendrier == 0)
                {
                    // Age category 0 gives a flat 100 to calcul, total and value.
                    calcul += 100;

                    _interetPourEquipeTotal += 100;
                    _interetPourEquipeValeur += 100;
                }

                calcul += ancienneEquipe();

                // Outside championship 71, a nationality-2 player loses 500 in both value and
                // calcul, with nothing added to the total. Together with EvalPays, the value can
                // drop by 700.
                if (joueur.EtatCivil.Nationalite == 2 && ((EquipeClub)equipe).ChampionnatId != 71)//Le joueur est Francais il ne veut pas aller à l'international
                {
                    _interetPourEquipeTotal += 0;
                    _interetPourEquipeValeur += -500;

                    calcul -= 500;
                }


            }
            catch (Exception ex)
            {

                // A failure midway is only logged; criteria already added stay counted.
                LibTRANSVERSE.Helper.Monitoring.Exception(ex, GetType() + " > " + LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("EvalEquipe"), Partie_Memoire.DateActuelle);
            }


        }


        private double EcartParRapportAMaCote()
        {
            double valeurTempo = 0;

            double cote = Joueurs_SVC.CalculerCoteDuJoueurGlobale(joueur, equipe.PaysId);
            // The player's rating minus the club's national renown, or plain renown for a non-club
            // team; a player above the team gives a positive gap.
            double ecart = cote - (Equipe is EquipeClub ? ((EquipeClub)Equipe).RenomeeNationale : equipe.Renomee);



            // 60 at equal standing, minus 1.2 per point of gap, then clamped to 0..120; e.g.
            // rating 70 against renown 80 gives 72.
            valeurTempo = (-1.2 * ecart) + 60;


            if (valeurTempo < 0)
                valeurTempo = 0;
            else if (valeurTempo > 120)
                valeurTempo = 120;

            // When the rating is below 50, a weak score is replaced by a rating-based value; e.g.
            // rating 40 gives about 9.7, and rating 0 gives 37.1.
            if (cote < 50 && valeurTempo < 30) //si la cote du joueur est inférieure à 50 il acceptera obligatoirement les offres de gros clubs
            {
                valeurTempo = (-0.6857 * cote) + 37.143;
            }


            int tempoMax = 60;

            // The total counts 60, or the score itself when higher.
            _interetPourEquipeTotal += valeurTempo > tempoMax ? valeurTempo : tempoMax;

            //On considère que ce genre d'essais est l'interet pour 90% du monde 
            //Donc si la valeur >60 le joueur sera excité par ce club, sinon déjà déçu

            if (valeurTempo > tempoMax + 35)
                valeurTempo += 35;
            else if (valeurTempo > tempoMax)
                valeurTempo += valeurTempo - tempoMax;
            else if (valeurTempo < 0)
                valeurTempo = 0;



            // Scores above 60 are boosted: the excess over 60 is doubled up to 95, above that a
            // flat 35 is added. So 72 becomes 84 and 100 becomes 135, while the total took only 72
            // or 100.
            _interetPourEquipeValeur += valeurTempo;

            return valeurTempo;
        }

        private double FutursCoequipiers()
        {
            //Est ce qu'il y aura du monde de sa connaissance dans ce club
            double tempo = 0;
            // Friends are type-1 affinity targets at 70 or more who are on the roster, and each
            // adds 40. A matching type-2 affinity with the team's coach adds 65. E.g. two friends
            // and the coach give 145, added to both total and value.
            List<Affinite> listAffinites = joueur.EtatDuJoueur.ListeDAffinites.Where(u => u.ValeurAffinite >= 70 && u.TypePersonneAimee == 1 && equipe.ListeJoueurs.Contains(u.IdPersonneAimee)).ToList();

            tempo = 40 * listAffinites.Count();


            if (equipe.CoachId > 0 && joueur.EtatDuJoueur.ListeDAffinites.Where(u => u.ValeurAffinite >= 70 && u.TypePersonneAimee == 2 && u.IdPersonneAimee == equipe.CoachId).FirstOrDefault() != null)
            {
                //Le joueur est bien avec son ancien coach
                tempo += 65;
            }

            _interetPourEquipeTotal += tempo;
            _interetPourEquipeValeur += tempo;
            return tempo;
        }

        private int ancienneEquipe()
        {
            //Plus il a passé de temps dans une équipe, plus ça redonne envie
            int tempoResult = 0;
            int cpt = 0;


            // The durations of past contracts with this same team are summed.
            List<ContratJoueur> contratsJ = Contrats_DAO.RechercherToutesLesAnciensContratsJoueur(joueur.EtatCivil.IdJoueur, 50);

            for (int i = 0; i < contratsJ.Count; i++)
            {
                if (contratsJ[i].Id_equipe == Equipe.IdEquipe)
                {
                    cpt += contratsJ[i].Duree;
                }
            }

            // A current contract with this team adds its duration and a flat 15.
            if (contratEnCours != null && contratEnCours.Id_equipe == Equipe.IdEquipe)
            {
                cpt += contratEnCours.Duree;
                tempoResult += 15;
            }


            // Accumulated time over 36 adds 40, over 24 adds 32, over 15 adds 20. The result is
            // capped at 50 against a fixed total of 50; e.g. 15 + 40 = 55 becomes 50.
            if (cpt > 36)
                tempoResult += 40;
            else if (cpt > 24)
                tempoResult += 32;
            else if (cpt > 15)
                tempoResult += 20;


            tempoResult = tempoResult > 50 ? 50 : tempoResult;

            _interetPourEquipeTotal += 50;
            _interetPourEquipeValeur += tempoResult;

            return tempoResult;
        }

        private int reputationChampionnat()
        {
            // Integer arithmetic: reputation 80 gives 25 * 80 / 100 = 20; the result is capped at
            // 25, against a total of 25.
            int valeurReputation = (25 * ((Competition)CompetitionsClubs_SVC.RechercherCompetitionParId((int)((EquipeClub)equipe).ChampionnatId)).Reputation) / 100;

            valeurReputation = valeurReputation > 25 ? 25 : valeurReputation;

            _interetPourEquipeTotal += 25;
            _interetPourEquipeValeur += valeurReputation;

            return valeurReputation;
        }

        private int reputationEquipe()
        {

            double reputationMonde = Equipe is EquipeClub ? ((EquipeClub)Equipe).RenomeeNationale : equipe.Renomee;



            // A quintic curve of the renown, rounded by Convert.ToInt32 and then clamped to 0..50;
            // e.g. renown 20 gives about 4.09, so 4.
            int valeurReputation = Convert.ToInt32(-0.00000005 * Math.Pow(reputationMonde, 5) + 0.00001 * Math.Pow(reputationMonde, 4) + -0.0012 * Math.Pow(reputationMonde, 3) + 0.0384 * Math.Pow(reputationMonde, 2) - 0.1677 * reputationMonde + 0.2483);


            //Si le joueur il n'aime pas la renommée on corrige
            valeurReputation = valeurReputation > 50 ? 50 : valeurReputation;
            valeurReputation = (valeurReputation < 0 ? 0 : valeurReputation);

            float coefTemp = 1;


            // The player's taste for renown scales both total and value: 1 gives 0.6, 2 gives 0.8,
            // 4 gives 1.2, 5 gives 1.4, and any other value 1.
            switch (joueur.Mental.InteretPourRenommeeEquipe)
            {
                case 1:
                    coefTemp = 0.6f;//On applique une décote de 40%
                    break;
                case 2:
                    coefTemp = 0.8f;
                    break;

                case 4:
                    coefTemp = 1.2f;
                    break;

                case 5:
                    coefTemp = 1.4f;
                    break;
            }


            _interetPourEquipeTotal += 50 * coefTemp;

            _interetPourEquipeValeur += valeurReputation * coefTemp;

            // The unscaled value is returned, so calcul ignores the coefficient; e.g. 4 with
            // coefficient 1.4 adds 70 to total, 5.6 to value and 4 to calcul.
            return valeurReputation;
        }


        /// <summary>
        /// Combines the team and contract ratios into one percentage: 100 * values / totals,
        /// clamped to 0..100, and 0 when both totals are 0. E.g. values of 150 over totals of 300
        /// give 50. Penalties such as -500 can drive it to 0.
        /// </summary>
        public override double InteretGlobal
        {
            get
            {
                double interetEnPourcent = 0;
                if (_interetPourLeContratTotal != 0 || _interetPourEquipeTotal != 0)
                {
                    interetEnPourcent = (100 * (_interetPourEquipeValeur + _interetPourLeContratValeur)) / (_interetPourEquipeTotal + _interetPourLeContratTotal);
                }

                if (interetEnPourcent > 100)
                    interetEnPourcent = 100;
                else if (interetEnPourcent < 0)
                    interetEnPourcent = 0;


                return interetEnPourcent;
            }
        }

    }
}
