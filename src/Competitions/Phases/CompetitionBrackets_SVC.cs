using LibCONSTANTES.Calendriers;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions.Phases;
using LibSVC.Competitions.Phases.PhasesClassements;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LibSVC.Competitions.Phases
{
    /// <summary>
    /// This class only builds CompetitionBracket objects in memory; none of the methods shown save
    /// them. Every bracket is created with id 0 and with a final argument that is 0 unless the team
    /// comes from another competition.
    /// </summary>
    public class CompetitionBrackets_SVC
    {
        private const string nomClasse = "CompetitionBrackets_SVC";

        /// <summary>
        /// On veut generer les matchs de la phase D'ELIMINATION, pour le tour INITIAL 
        /// </summary>
        public static List<CompetitionBracket> GenererDesBracketsPremierTourParDefaut(int id_competition, byte tour, PhaseCompetition phase_future, PhaseCompetition phase_precedente, int nombre_equipe, int id_conference = 0, byte id_groupe = 0)
        {
            // Each generator starts from an empty list and returns it unchanged when no case
            // applies.
            List<CompetitionBracket> list_generee = new List<CompetitionBracket>();

            try
            {
                // Si on connait la phase d'avant --> bracket généré normalement
                if (phase_future != null && phase_precedente != null)
                {
                    // Cas n°0
                    // La phase future est une phase d'élimination directe & la phase d'avant est une phase de poules
                    if (phase_future is PhaseElimination && phase_precedente is PhasePoules)
                    {
                        // Both remaining branches cast phase_future to PhaseElimination. A
                        // PhasePoules is also handled as a PhaseClassement, so this test must stay
                        // ahead of the PhaseClassement test below; otherwise pool phases would
                        // take the ranking path.
                        list_generee = GenererLesBracketsPremierTourPourEliminationDepuisPoules(id_competition, tour, (PhaseElimination)phase_future, (PhaseClassement)phase_precedente, id_conference, id_groupe);
                    }
                    // Cas n°1
                    // La phase future est une phase d'élimination directe & la phase d'avant est une phase de classement
                    else if (phase_future is PhaseElimination && phase_precedente is PhaseClassement)
                    {
                        list_generee = GenererBracketsPremierTourPourElimination(id_competition, tour, (PhaseElimination)phase_future, (PhaseClassement)phase_precedente, nombre_equipe, id_conference, id_groupe);
                    }
                }
                // Sinon, on ne connait pas la phase d'avant, c'est donc nécessairement la première phase de la compétition
                // Les équipes proviennent alors d'une autre compétition
                else if (phase_precedente == null)
                {
                    // Only ProvenanceEquipes values 2 and 3 build pairings here; any other value
                    // returns an empty list. If phase_future is also null, the property access
                    // throws, and the catch below logs it and returns the empty list.
                    if (phase_future.ProvenanceEquipes == 3 || phase_future.ProvenanceEquipes == 2)
                    {
                        list_generee = GenererBracketsPremierTourPourEliminationDepuisAutreCompetition(id_competition, tour, (PhaseElimination)phase_future, nombre_equipe);
                    }

                }
            }
            catch (Exception ex)
            {
                // Every failure is logged and swallowed, so callers always get a list back, even
                // if it is empty or only partly filled. They cannot tell an error from "no
                // pairings".
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererDesBracketsPremierTourParDefaut"), Partie_Memoire.DateActuelle);
            }

            return list_generee;
        }

        /// <summary>
        /// (Brackets) On veut générer les match-up des équipes pour la phase de POULES vers la phase d'élimination
        /// </summary>
        private static List<CompetitionBracket> GenererLesBracketsPremierTourPourEliminationDepuisPoules(int id_competition, byte tour, PhaseElimination phase_future, PhaseClassement phase_precedente, int id_conference, byte id_groupe)
        {
            List<CompetitionBracket> list_generee = new List<CompetitionBracket>();

            try
            {
                // Annee de depart
                int annee = Classements.Classements_SVC.GetLatestYearFromCompetitionOrYearStart(id_competition);

                // Ce nombre correspond au nombre de groupes opposés au reste des groupes
                int nombre_apres_division = Convert.ToInt32(Math.Ceiling((double)phase_precedente.NombreGroupes / 2));

                // --> dictionnaire match-up d'une groupe contre le reste des groupes
                int n = 0;
                // Groups are numbered 1..NombreGroupes here (the reader adds NumeroDepartGroupes
                // - 1); the first half, rounded up, is walked. Each one is paired with a group
                // from the other half. For example, 4 groups give two iterations: group 1 against
                // 4, then 2 against 3.
                for (int groupe = 1; groupe <= nombre_apres_division; groupe++)
                {
                    // Opposition inverse
                    int groupe_adversaire = (phase_precedente.NombreGroupes + 1) - groupe;

                    // Lignes de validation sur deux
                    for (int joueur = 1; joueur <= phase_precedente.NombreEquipesQualifieesParGroupe; joueur++)
                    {
                        // Mirrored seeding across the paired group. With 2 qualifiers per group,
                        // rank 1 of one group meets rank 2 of the other, and rank 2 meets rank 1.
                        int joueur_adversaire = phase_precedente.NombreEquipesQualifieesParGroupe + 1 - joueur;

                        // Course 1 :
                        list_generee.Add(new CompetitionBracket(

                                                    // Champ vide (Id unique)
                                                    0,

                                                    // Id Phase future
                                                    phase_future.Id,

                                                    // Tour
                                                    tour,

                                                    // Classement équipe (joueur)
                                                    Convert.ToInt16(joueur),

                                                    // Classement équipe (opposant)
                                                    0,

                                                    // Numéro du groupe en position 1
                                                    Convert.ToByte(groupe),

                                                    // ID competition
                                                    id_competition,

                                                    // Specifications
                                                    phase_precedente.Ordre,
                                                    0,
                                                    0,
                                                    0,
                                                    Convert.ToInt16(n),
                                                    1,

                                                    id_conference,
                                                    id_groupe,
                                                    0

                                                ));

                        // Course 2 :
                        list_generee.Add(new CompetitionBracket(

                                                    // Champ vide (Id unique)
                                                    0,

                                                    // Id Phase future
                                                    phase_future.Id,

                                                    // Tour
                                                    tour,

                                                    // Classement équipe (joueur)
                                                    Convert.ToInt16(joueur_adversaire),

                                                    // Classement équipe (opposant)
                                                    0,

                                                    // Numéro du groupe en position 1
                                                    Convert.ToByte(groupe_adversaire),

                                                    // ID competition
                                                    id_competition,

                                                    // Specifications
                                                    phase_precedente.Ordre,
                                                    0,
                                                    0,
                                                    0,
                                                    Convert.ToInt16(n),
                                                    1,

                                                    id_conference,
                                                    id_groupe,
                                                    0

                                                ));

                        // N° course_suivante
                        n++;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through the loops keeps the pairings already added, so the
                // returned list can be incomplete.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererLesBracketsPremierTourPourEliminationDepuisPoules"), Partie_Memoire.DateActuelle);
            }

            return list_generee;
        }

        /// <summary>
        /// On veut générer les match-up des équipes pour la phase d'ELIMINATION à partir d'une autre compétition
        /// </summary>
        private static List<CompetitionBracket> GenererBracketsPremierTourPourEliminationDepuisAutreCompetition(int id_competition, byte tour, PhaseElimination phase_future, int nombre_equipe)
        {
            List<CompetitionBracket> list_generee = new List<CompetitionBracket>();

            try
            {

                // Nombre d'équipes en position 1 dans cette phase (joueur)
                int nombre_apres_division = Convert.ToInt32(nombre_equipe / 2d);

                // n is both the index into the seeding arrays and the series number written on
                // both entries of a pairing. The two entries of each pairing must share the same
                // n.
                int n = 0;

                // Ligne première
                int[] bracket_1 = new int[] { 1, 4, 3, 2 };

                // Ligne deuxième (opposition)
                int[] bracket_2 = new int[] { 8, 5, 6, 7 };

                // The arrays read by seed position, and each column is one pairing. The default
                // arrays cover 8 teams: 1v8, 4v5, 3v6, 2v7. Sizes without a case keep those
                // defaults.
                switch (nombre_equipe)
                {
                    case 2:
                        bracket_1 = new int[] { 1 };
                        bracket_2 = new int[] { 2 };
                        break;
                    case 4:
                        bracket_1 = new int[] { 1, 2 };
                        bracket_2 = new int[] { 4, 3 };
                        break;
                    case 6:
                        // Best against worst: 1v6, 2v5, 3v4.
                        bracket_1 = new int[] { 1, 2, 3 };
                        bracket_2 = new int[] { 6, 5, 4 };
                        break;
                    case 16:
                        bracket_1 = new int[] { 1, 4, 6, 8, 7, 5, 3, 2 };
                        bracket_2 = new int[] { 16, 13, 11, 9, 10, 12, 14, 15 };
                        break;
                }

                // Si le tableau est vide, on récupère la liste des équipes qui n'ont pas de correspondances
                List<CompetitionEquipeQualifiee> list_equipes_qualifiees = ((PhaseCompetition)phase_future).ListeEquipesQualifiees.Where(u => u.IdEquipeCorrespondante > 0).ToList();
                if (list_equipes_qualifiees.Count == 0)
                {
                    // This is the phase's own list, not a copy.
                    list_equipes_qualifiees = ((PhaseCompetition)phase_future).ListeEquipesQualifiees;
                }

                // --> dictionnaire match-up d'une groupe contre le reste des groupes
                while (n < nombre_apres_division)
                {
                    // Joueur en position classement
                    int joueur = bracket_1[n];

                    // Adversaire en position classement
                    int adversaire = bracket_2[n];

                    // Course 1 (Joueur)
                    list_generee.Add(new CompetitionBracket(

                                                // Champ vide (Id unique)
                                                0,

                                                // Id Phase future
                                                phase_future.Id,

                                                // Tour
                                                tour,

                                                // Classement équipe (joueur)
                                                Convert.ToInt16(joueur),

                                                // Classement équipe (opposant)
                                                0,

                                                // Numéro du groupe en position 1
                                                Convert.ToByte(list_equipes_qualifiees[joueur - 1].GroupeOrigine),

                                                // ID competition d'origine
                                                list_equipes_qualifiees[joueur - 1].IdCompetitionOrigine,

                                                // Specifications
                                                list_equipes_qualifiees[joueur - 1].PhaseOrigine,
                                                3,
                                                0,
                                                0,
                                                Convert.ToInt16(n),
                                                1,

                                                list_equipes_qualifiees[joueur - 1].IdConferenceOrigine,
                                                list_equipes_qualifiees[adversaire - 1].GroupeOrigine,

                                                list_equipes_qualifiees[joueur - 1].Id

                                            ));

                    // Course 2 (Adversaire)
                    list_generee.Add(new CompetitionBracket(

                                                // Champ vide (Id unique)
                                                0,

                                                // Id Phase future
                                                phase_future.Id,

                                                // Tour
                                                tour,

                                                // Classement équipe (joueur)
                                                Convert.ToInt16(adversaire),

                                                // Classement équipe (opposant)
                                                0,

                                                // Numéro du groupe en position 1
                                                Convert.ToByte(list_equipes_qualifiees[adversaire - 1].GroupeOrigine),

                                                // ID competition d'origine
                                                list_equipes_qualifiees[adversaire - 1].IdCompetitionOrigine,

                                                // Specifications
                                                list_equipes_qualifiees[adversaire - 1].PhaseOrigine,
                                                3,
                                                0,
                                                0,
                                                Convert.ToInt16(n),
                                                1,

                                                list_equipes_qualifiees[adversaire - 1].IdConferenceOrigine,
                                                list_equipes_qualifiees[adversaire - 1].GroupeOrigine,

                                                list_equipes_qualifiees[adversaire - 1].Id

                                            ));


                    // N° course_suivante
                    n++;
                }
            }
            catch (Exception ex)
            {
                // An out-of-range seed index lands here too: the pairings built before it are kept
                // and the rest are dropped.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererBracketsPremierTourPourEliminationDepuisAutreCompetition"), Partie_Memoire.DateActuelle);
            }

            return list_generee;
        }

        /// <summary>
        /// On veut générer les match-up des équipes pour la phase d'ELIMINATION
        /// </summary>
        private static List<CompetitionBracket> GenererBracketsPremierTourPourElimination(int id_competition, byte tour, PhaseElimination phase_future, PhaseClassement phase_precedente, int nombre_equipe, int id_conference, byte id_groupe)
        {
            List<CompetitionBracket> list_generee = new List<CompetitionBracket>();

            try
            {

                // Nombre d'équipes dans le classement a l'issue de la phase precedente
                int nombre_apres_division = Convert.ToInt32(nombre_equipe / 2d);

                int n = 0;

                // Ligne première
                int[] bracket_1 = new int[] { 1, 4, 3, 2 };

                // Ligne deuxième (opposition)
                int[] bracket_2 = new int[] { 8, 5, 6, 7 };

                // Only 4, 6 and 16 teams replace the 8-team default pairing here. Every pairing in
                // this method carries group 1 and the previous phase's Ordre, because the seeds
                // come from one overall ranking.
                if (nombre_equipe == 4)
                {
                    bracket_1 = new int[] { 1, 2 };
                    bracket_2 = new int[] { 4, 3 };
                }
                else if (nombre_equipe == 6)
                {
                    bracket_1 = new int[] { 1, 2, 3 };
                    bracket_2 = new int[] { 6, 5, 4 };
                }
                else if (nombre_equipe == 16)
                {
                    bracket_1 = new int[] { 1, 4, 6, 8, 7, 5, 3, 2 };
                    bracket_2 = new int[] { 16, 13, 11, 9, 10, 12, 14, 15 };
                }

                // --> dictionnaire match-up d'une groupe contre le reste des groupes
                while (n < nombre_apres_division)
                {
                    // Joueur en position classement
                    int joueur = bracket_1[n];

                    // Adversaire en position classement
                    int adversaire = bracket_2[n];

                    // Course 1 (Joueur)
                    list_generee.Add(new CompetitionBracket(

                                                // Champ vide (Id unique)
                                                0,

                                                // Id Phase future
                                                phase_future.Id,

                                                // Tour
                                                tour,

                                                // Classement équipe (joueur)
                                                Convert.ToInt16(joueur),

                                                // Classement équipe (opposant)
                                                0,

                                                // Numéro du groupe en position 1
                                                1,

                                                // ID competition
                                                id_competition,

                                                // Specifications
                                                phase_precedente.Ordre,
                                                0,
                                                0,
                                                0,
                                                Convert.ToInt16(n),
                                                1,

                                                id_conference,
                                                id_groupe,
                                                0

                                            ));

                    // Course 2 (Adversaire)
                    list_generee.Add(new CompetitionBracket(

                                                // Champ vide (Id unique)
                                                0,

                                                // Id Phase future
                                                phase_future.Id,

                                                // Tour
                                                tour,

                                                // Classement équipe (joueur)
                                                Convert.ToInt16(adversaire),

                                                // Classement équipe (opposant)
                                                0,

                                                // Numéro du groupe en position 1
                                                1,

                                                // ID competition
                                                id_competition,

                                                // Specifications
                                                phase_precedente.Ordre,
                                                0,
                                                0,
                                                0,
                                                Convert.ToInt16(n),
                                                1,

                                                id_conference,
                                                id_groupe,
                                                0


                                            ));


                    // N° course_suivante
                    n++;
                }
            }
            catch (Exception ex)
            {
                // Same handling as the other generators: the error is logged and the partial list
                // is returned.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererBracketsPremierTourPourElimination"), Partie_Memoire.DateActuelle);
            }

            return list_generee;
        }

        /// <summary>
        /// On veut générer les match-up des équipes pour la phase d'élimination, sans phase de provenance
        /// </summary>
        public static List<CompetitionBracket> GenererBracketsPremierTourSansProvenance(int id_competition, byte tour, PhaseElimination phase_future, int nombre_equipe, int id_conference = 0, byte id_groupe = 0)
        {
            List<CompetitionBracket> list_generee = new List<CompetitionBracket>();

            try
            {
                // Same rounding as the other generators: the number of pairings is half the team
                // count. Each pairing reads one column of bracket_1 and bracket_2.
                int nombre_apres_division = Convert.ToInt32(nombre_equipe / 2d);

                int n = 0;

                // Ligne première
                int[] bracket_1 = new int[] { 1, 4, 3, 2 };

                // Ligne deuxième (opposition)
                int[] bracket_2 = new int[] { 8, 5, 6, 7 };

                // The 4, 6 and 16 team layouts match the other generators, so the same seeds meet
                // whether or not there is a phase of origin.
                switch (nombre_equipe)
                {
                    case 4:
                        bracket_1 = new int[] { 1, 2 };
                        bracket_2 = new int[] { 4, 3 };
                        break;
                    case 6:
                        bracket_1 = new int[] { 1, 2, 3 };
                        bracket_2 = new int[] { 6, 5, 4 };
                        break;
                    case 16:
                        bracket_1 = new int[] { 1, 4, 6, 8, 7, 5, 3, 2 };
                        bracket_2 = new int[] { 16, 13, 11, 9, 10, 12, 14, 15 };
                        break;
                    case 32:
                    case 64:
                    case 128:
                        // Le meilleur contre le moins bon
                        bracket_1 = new int[nombre_equipe / 2];
                        bracket_2 = new int[nombre_equipe / 2];
                        for (int i = 0; i < bracket_1.Length; i++)
                        {
                            bracket_1[i] = i + 1;
                            bracket_2[i] = nombre_equipe - i;
                        }
                        break;
                }

                // --> dictionnaire match-up d'une groupe contre le reste des groupes
                while (n < nombre_apres_division)
                {
                    // Joueur en position classement
                    int joueur = bracket_1[n];

                    // Adversaire en position classement
                    int adversaire = bracket_2[n];

                    // Course 1 (Joueur)
                    list_generee.Add(new CompetitionBracket(

                                                // Champ vide (Id unique)
                                                0,

                                                // Id Phase future
                                                phase_future.Id,

                                                // Tour
                                                tour,

                                                // Classement équipe (joueur)
                                                Convert.ToInt16(joueur),

                                                // Classement équipe (opposant)
                                                0,

                                                // Numéro du groupe en position 1
                                                1,

                                                // ID competition
                                                id_competition,

                                                // Specifications
                                                0,
                                                0,
                                                0,
                                                0,
                                                Convert.ToInt16(n),
                                                1,

                                                id_conference,
                                                id_groupe,
                                                0

                                            ));

                    // Course 2 (Adversaire)
                    list_generee.Add(new CompetitionBracket(

                                                // Champ vide (Id unique)
                                                0,

                                                // Id Phase future
                                                phase_future.Id,

                                                // Tour
                                                tour,

                                                // Classement équipe (joueur)
                                                Convert.ToInt16(adversaire),

                                                // Classement équipe (opposant)
                                                0,

                                                // Numéro du groupe en position 1
                                                1,

                                                // ID competition
                                                id_competition,

                                                // Specifications
                                                0,
                                                0,
                                                0,
                                                0,
                                                Convert.ToInt16(n),
                                                1,

                                                id_conference,
                                                id_groupe,
                                                0


                                            ));


                    // N° course_suivante
                    n++;
                }
            }
            catch (Exception ex)
            {
                // Team counts without enough array entries stop here after logging, and the
                // pairings built so far are kept.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererBracketsPremierTourSansProvenance"), Partie_Memoire.DateActuelle);
            }

            return list_generee;
        }

        /// <summary>
        /// On sait que nous avons une phase d'élimination, on génère les brackets des tours suivants
        /// </summary>
        public static List<CompetitionBracket> GenererDesBracketsTourSuivantParDefaut(int id_competition, byte tour_futur, PhaseCompetition phase_future, PhaseCompetition phase_precedente, int NbSeries, byte tour_precedent, int id_conference = 0, byte id_groupe = 0)
        {
            List<CompetitionBracket> list_generee = new List<CompetitionBracket>();

            try
            {
                // --> dictionnaire match-up d'une groupe contre le reste des groupes
                for (int n = 0; n < NbSeries; n++)
                {
                    // Permet de trouver chemin
                    short position = Convert.ToInt16(n);
                    // The positions are converted to byte further down, so NbSeries must stay at
                    // 128 or below. Position 2n + 1 has to fit in 255.
                    int position_pays_antagonistes_1 = n * 2;
                    int position_pays_antagonistes_2 = (n * 2) + 1;

                    // Course 1 :
                    list_generee.Add(new CompetitionBracket(

                                                // Champ vide (Id unique)
                                                0,

                                                // Id Phase future
                                                phase_future.Id,

                                                // Tour
                                                tour_futur,

                                                // Classement équipe (joueur)
                                                0,

                                                // Classement équipe (opposant)
                                                0,

                                                // Numéro du groupe en position 1
                                                0,

                                                // ID competition
                                                id_competition,

                                                // Specifications
                                                phase_future.Ordre,
                                                1,
                                                Convert.ToByte(position_pays_antagonistes_1),
                                                tour_precedent,
                                                position,
                                                1,

                                                id_conference,
                                                id_groupe,
                                                0


                                            ));

                    // Course 2 :
                    list_generee.Add(new CompetitionBracket(

                                                // Champ vide (Id unique)
                                                0,

                                                // Id Phase future
                                                phase_future.Id,

                                                // Tour
                                                tour_futur,

                                                // Classement équipe (joueur)
                                                0,

                                                // Classement équipe (opposant)
                                                0,

                                                // Numéro du groupe en position 1
                                                0,

                                                // ID competition
                                                id_competition,

                                                // Specifications
                                                phase_future.Ordre,
                                                1,
                                                Convert.ToByte(position_pays_antagonistes_2),
                                                tour_precedent,
                                                position,
                                                1,

                                                id_conference,
                                                id_groupe,
                                                0


                                            ));



                }
            }
            catch (Exception ex)
            {
                // The error is logged and the series generated so far are returned.
                Monitoring.Exception(ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("GenererDesBracketsTourSuivantParDefaut"), Partie_Memoire.DateActuelle);
            }

            return list_generee;
        }


        /// <summary>
        /// On recherche quel est le premier tour de la phase pour une conférence donnée
        /// (différent suivant si c'est la 1er phase de la compétition)
        /// </summary>
        public static byte RechercherTourInitialDeLaPhase(List<CompetitionBracket> list, int id_conference, int NombreEquipe)
        {
            // Si des données sont déjà enregistré en BDD, on récupère le premier tour
            if (list.Count > 0 && list.Where(u => u.IdConference == id_conference).Count() > 0)
            {
                // Tours are scanned in the order of ORDRE_DES_TOURS, and the first one with a
                // bracket for this conference is returned.
                List<byte> ordres_tours = (List<byte>)Calendrier_CONSTANTES.ORDRE_DES_TOURS;
                var ordreInitial = ordres_tours[0];

                int i = 0;
                while (i < ordres_tours.Count && list.Where(u => u.Tour == ordres_tours[i] && u.IdConference == id_conference).Count() == 0) { i = i + 1; }
                // If no listed tour matches, the last tour in the order is returned instead of
                // reading past the end.
                if (i >= ordres_tours.Count) { i = i - 1; }
                return ordres_tours[i];
            }
            // Sinon
            else
            {
                // This depends only on the team count, so different conferences with the same
                // number of teams start at the same tour.
                return Calendrier_CONSTANTES.RechercherTourEnFonctionDuNombreDEquipe(NombreEquipe);
            }
        }

    }

}
