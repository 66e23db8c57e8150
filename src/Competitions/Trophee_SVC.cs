/*
 * Passes trophy queries to Trophée_DAO, some through static calls and some on a new DAO instance,
 * and records new trophies. AjouterUnNouveauTrophe stores the trophy first. Then, only for the
 * team in Partie_Memoire.Equipe_id, it grants achievements, sends the trophy to the online
 * standings and checks for title streaks and a championship-and-cup double in the same season.
 */
using LibDAO.Competitions;
using LibMETIER.Competitions;
using LibMEMOIRE.Partie;
using System;
using System.Collections.Generic;
using System.Linq;
namespace LibSVC.Competitions
{
    public class Trophee_SVC
    {
        public static Tuple<int,int> RechercherLEquipeLaPlusTitreeDeLaCompetition(int id_competition)
        {
            return Trophée_DAO.RechercherLEquipeLaPlusTitreeDeLaCompetition(id_competition);
        }

        public static List<Trophee> RechercherLesTropheesDuCoachParAnnee(int id_coach, int saison_debut)
        {
            return Trophée_DAO.RechercherLesTropheesDuCoachParAnnee(id_coach, saison_debut);
        }

        public static List<Trophee> RechercherTropheesParSaisonDesc(int id_equipe)
        {
            return Trophée_DAO.RechercherTropheesParSaisonDesc(id_equipe);
        }

        public static List<Trophee> RechercherTropheesParSaisonDesc(int id_equipe, int annee_min)
        {
            return Trophée_DAO.RechercherTropheesParSaisonDesc(id_equipe, annee_min);
        }

        public static Trophee RechercherTropheeFromChampionnatAndAnnee(int id_championnat, int position, int saison_debut)
        {
            return new Trophée_DAO().RechercherTropheeFromChampionnatAndAnnee(id_championnat, position, saison_debut);
        }


        public static List<Trophee> RechercherTropheesParCoach(int id_coach)
        {
            return new Trophée_DAO().RechercherTropheesParCoach(id_coach);
        }

        public static List<Trophee> RechercherTropheesParCoach(int id_coach,short annee_debut)
        {
            return new Trophée_DAO().RechercherTropheesParCoach(id_coach, annee_debut);
        }

        public static void AjouterUnNouveauTrophe(int id_equipe, int id_championnat, int position, int pays_id, int saison_debut, int saison_fin, int id_coach, List<int> classements)
        {
            // Convert.ToByte and Convert.ToInt16 throw OverflowException when position or a season
            // is outside their range, and nothing here catches it.
            Trophée_DAO.AjouterUnNouveauTrophe(id_equipe, id_championnat, Convert.ToByte(position), pays_id, Convert.ToInt16(saison_debut), Convert.ToInt16(saison_fin), id_coach);
            // Everything below runs only when id_equipe equals Partie_Memoire.Equipe_id and is
            // positive.
            if (id_equipe == Partie_Memoire.Equipe_id && id_equipe > 0)
            {
                Achievements.Achievements_SVC.AjouterAchievmentNouveauTrophe(id_championnat, position, pays_id, Equipes.Equipes_SVC.RechercherSexeEquipe(id_equipe));
                if (id_championnat > 0)
                {
                    // classements is checked here only for its size: with fewer than 6 entries the
                    // online standings are skipped.
                    if (classements.Count >= 6)
                    {
                        Online.OnlineStandings_SVC.AjouterUnTrophee(new Trophee(id_equipe,pays_id,id_championnat,(short)saison_debut, (short)saison_fin, (byte)position, id_coach));
                    }

                    // Counts back through consecutive earlier seasons finished first, stopping at
                    // the game's start year; if titles were also won in the two seasons before,
                    // titresDeSuite becomes 3.
                    bool enSerie = position == 1;
                    int annee = saison_debut;
                    int anneeDebutPartie = Partie.NouvellePartie_SVC.RechercherDateDebutPartie();
                    int titresDeSuite = 1;
                    while (enSerie && annee > anneeDebutPartie)
                    {
                        annee--;
                        if (Classements.Classements_SVC.RechercherClassementFinalDepuisEquipeId(id_equipe, id_championnat, (short)annee) == 1)
                        {
                            titresDeSuite += 1;
                        }
                        else
                        {
                            enSerie = false;
                        }
                    }
                    // A single title gives no repeat achievement, two in a row passes 2 to
                    // GetAchievementRepeat, and so on; when position is not 1 the loop never runs
                    // and titresDeSuite stays 1.
                    if (titresDeSuite > 1)
                    {
                        Achievements.Achievements_SVC.AjouterAchievment(LibCONSTANTES.Achievements.Achievements_CONSTANTES.GetAchievementRepeat(titresDeSuite));
                    }
                    // Searches the trophies of Partie_Memoire.Coach_id, not the id_coach argument,
                    // for saison_debut: a first place with this team in a competition whose
                    // TypeCompetition is 50 awards DOUBLE_COUPE_CHAMPIONNAT. Each candidate costs
                    // one competition lookup.
                    if (position == 1 && RechercherLesTropheesDuCoachParAnnee(Partie_Memoire.Coach_id, saison_debut).Where(u => u.IdCompetition > 0 && u.IdEquipe == id_equipe && u.Position == 1 && Competitions_SVC.RechercherCompetitionParId(u.IdCompetition).TypeCompetition == 50).FirstOrDefault() != null)
                    {
                        Achievements.Achievements_SVC.AjouterAchievment("DOUBLE_COUPE_CHAMPIONNAT");
                    }
                }
            }
           
        }
    }
}
