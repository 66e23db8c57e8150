/*
 * Event handler whose Start runs three deletions, each keyed on Partie_Memoire.DateActuelle. In
 * order, it calls Messagerie_SVC.supprimerMails, InformationsChampionnat_SVC.SupprimerInfosLigue
 * and then Evenements_SVC.SupprimerEvenements.
 */
using System;
using LibMETIER.Evenements;
using LibSVC;
using LibMEMOIRE.Partie;
using LibMEMOIRE;

namespace LibSVC.Evenements
{
    public class SupprimerEvenements : FonctionEvenement
    {
        public SupprimerEvenements()
        {
            this.Nom = "SupprimerEvenements";
        }

        public override RepEvenement Init(ReqEvenement req)
        {
            throw new NotImplementedException();
        }

        public override RepEvenement Start(ReqEvenement req)
        {
            RepEvenement rep = new RepEvenement();
            // The date is read from shared game state rather than from the event's arguments, and
            // nothing in req is used.
            LibSVC.Messageries.Messagerie_SVC.supprimerMails(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            LibSVC.Competitions.InformationsChampionnat_SVC.SupprimerInfosLigue(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            LibSVC.Evenements.Evenements_SVC.SupprimerEvenements(LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            return rep;
        }

        public override RepEvenement Stop(ReqEvenement req)
        {
            throw new NotImplementedException();
        }
    }
}
