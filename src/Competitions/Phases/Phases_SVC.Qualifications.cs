using LibDAO.Calendriers;
using LibDAO.Classements;
using LibMEMOIRE.Partie;
using LibMETIER.Classements;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.Nationales;
using LibMETIER.Competitions.Phases;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibSVC.Classements;
using LibSVC.Competitions.Clubs;
using LibSVC.Competitions.Nationales;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibTRANSVERSE.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibSVC.Competitions.Phases
{
    public partial class Phases_SVC
    {
        /// <summary>
        /// Méthode qui permet de rechercher les Ids des équipes qui sont qualifiées pour la phase depuis d'autres compétitions,
        /// en écartant les équipes déjà qualifiées et celles qui ont des matchs dans les phases concurrentes de la phase en question
        /// </summary>
        /// <param name="competition"></param>
        /// <param name="phase"></param>
        /// <param name="id_equipe_organisatrice"></param>
        /// <param name="_listeEquipesDejaQualifiees"></param>
        /// <param name="annee"></param>
        /// <param name="listeEquipesQualifiees"></param>
        /// <returns></returns>
        public static List<int> RechercherLesEquipesQualifieesDepuisUneAutreCompetition(Competition competition, PhaseCompetition phase, int id_equipe_organisatrice, List<int> _listeEquipesDejaQualifiees, Int16 annee, List<CompetitionEquipeQualifiee> listeEquipesQualifiees)
        {
            //plusieurs étapes :
            // - verification de l'année actuelle
            // - si on n'a pas réussi à s'auto-qualifier, on décale progressivement l'année
            // - on choisit une équipe ailleurs qui n'est pas encore qualifiée comportant desc caractéristiques similaires 

            List<int> l = new List<int>();
            const int nbDecalageMaximal = 22;
            

            try
            {
                Int16 _anneeActuelle = annee;

                List<int> _listeIdsPhasesPossiblesConcurrentes = phase.ListePhasesConcurrentes.Select(u => u.IdPhaseConcurrente).ToList();

                // The returned list starts with the teams passed in as already qualified. It
                // therefore holds those teams followed by every team found here, and it also
                // serves as the exclusion list during the search.
                l.AddRange(_listeEquipesDejaQualifiees);        // on comble la liste finale des equipes qui sont deja qualifiees en tenant compte des concurrents. Cela permet d'avoir desormais la liste des "exclusions".

                List<int> _listeEquipesQualifieesEnDebutDePhase = new List<int>();      // récupérer les équipes qualifiées en début de la phase depuis les compétitions qui le précèdent dans le calendrier compte tenu des potentielles phases concurrentes. En cours de construction.

                // on recupere toutes les competitions deja disputees et on aimerait recuperer depuis le bout
                for (int i = competition.Regles.ListePhases.Count - 1; i > phase.Ordre; i--)
                {
                    // Draw-based entries of this same competition are left out, because they need
                    // match results that do not exist yet.
                    List<CompetitionEquipeQualifiee> ListeEquipesDansLaPhaseCompetition = competition.Regles.ListePhases[i].ListeEquipesQualifiees.Where(u => u.IdCompetitionOrigine != competition.Id || u.TypeAnteriorite != (byte)EnumTypeAnteriorite.MEMEPHASE).ToList();     // on ecarte les equipes qualifiees par tirages au sort eux memes de la recherche, car il faut qu'il y ait des resultats de matchs...

                    if (ListeEquipesDansLaPhaseCompetition.Count > 0)
                    {
                        _listeEquipesQualifieesEnDebutDePhase.AddRange(competition.Regles.ListePhases[i].RechercherLesEquipesQualifieesAuDebut(competition, _listeEquipesQualifieesEnDebutDePhase, annee, ListeEquipesDansLaPhaseCompetition));
                    }
                }


                // Entries that are only filled by draw are not counted in the wanted total. That
                // total is what the optional checks compare against.
                int nbEquipesQualifieesSouhaitees = listeEquipesQualifiees.Where(u => u.EstCeOptionnel != (byte)EnumEstCeOptionnelle.COMPLETERAVECTIRAGEAUSORT).Count();

                int id_continent_organisateur = 0;
                if (id_equipe_organisatrice > 0)
                {
                    Equipe equipe_organisatrice = LibSVC.Equipes.Equipes_SVC.RechercherEquipeParId(id_equipe_organisatrice);
                    if (equipe_organisatrice != null)
                    {
                        // The organiser's continent is needed only for entries completed by
                        // continent. It stays 0 when there is no organiser.
                        id_continent_organisateur = LibSVC.Geographie.Pays_SVC.RechercherPaysParId(equipe_organisatrice.PaysId).IdContinentParent;
                    }

                }

                // Sorting before grouping fixes the order inside each section: ascending origin
                // position first, then descending qualification type, then Id. A lower origin
                // position is therefore always resolved first, so an entry that replaces a
                // higher-ranked team gets the earlier pick. Sections are then ordered by their
                // EstCeOptionnel value, so sections sharing a value keep their relative order.
                var lst = listeEquipesQualifiees.OrderBy(u => u.PositionOrigine).ThenByDescending(u => u.TypeQualification).ThenBy(u => u.Id).GroupBy(u => new { u.IdCompetitionOrigine, u.PhaseOrigine, u.IdConferenceOrigine, u.GroupeOrigine, u.EstCeOptionnel}).Select(grp => new { Infos = grp.Key, Liste = grp.ToList() }).OrderBy(u => u.Infos.EstCeOptionnel).ToList();      // la recuperation ascendante de position d'origine s'avere plus que necessaire (Par ex Salisbury doit etre critere 1 devant Santa Cruz pour respecter le fait qu'il remplace le champion)


                for (int siter = 0; siter < lst.Count; siter++)     // on boucle par section de qualification
                {
                    int _decalage = 0;
                    int id_continent_competition = 0;
                    if(lst[siter].Infos.IdCompetitionOrigine > 0)
                    {
                        Competition cmp = Competitions_SVC.RechercherCompetitionParId(lst[siter].Infos.IdCompetitionOrigine);
                        if(cmp != null)
                        {
                            if(cmp is CompetitionInternationale)
                            {
                                id_continent_competition = ((CompetitionInternationale) cmp).IdContinent;
                            }
                        }
                    }

                    for (int jter = 0; jter < lst[siter].Liste.Count; jter++)
                    {

                        // The year is reset for every entry because the fallback branches below
                        // step it back. The shift is not reset here: it is shared by every entry
                        // of the section. The next entry therefore starts at the position where
                        // the previous one stopped, which keeps two entries of the same section
                        // from landing on the same team.
                        _anneeActuelle = annee;

                        // Optional entries are skipped while their condition holds, so mandatory
                        // entries are filled first.
                        if (EstCeQueCetteQualificationEstOptionnelle(lst[siter].Liste[jter], id_continent_organisateur, id_continent_competition, id_equipe_organisatrice, _anneeActuelle, l, nbEquipesQualifieesSouhaitees))      // on attends que les autres obligatoires soient remplies avant d'aller rechercher dans des equipes optionnelles 
                        {
                            continue;
                        }

                        int _idEquipe = 0;
                        bool continuer = true;
                        bool trouve = false;
                        // At most 22 shifts are tried per section. Once the shared shift reaches
                        // the limit, every later entry of the section is left without a team.
                        while(continuer && trouve != true && _decalage < nbDecalageMaximal)       // tant qu'on n'a pas trouve d'equipe et qu'on n'a pas epuise l'ensemble des positions... On boucle dans les results jusqu'a trouver. C'est la qu'il faut materialiser les tirages au sort.
                        {
                            _idEquipe = RechercherEquipeQualifieeDepuisCompetitionEquipeQualifiee(lst[siter].Liste[jter], _decalage, _anneeActuelle);

                            if(_idEquipe == 0 || l.Contains(_idEquipe) || _listeEquipesQualifieesEnDebutDePhase.Contains(_idEquipe) 
                                || (_listeIdsPhasesPossiblesConcurrentes.Count > 0 && Calendrier_DAO.EstCeQueLEquipeADesMatchsDansCesPhases(_idEquipe, _listeIdsPhasesPossiblesConcurrentes)))       // on ne souhaite pas reprendre une equipe deja qualifiee ou dont on a constate qu'elle possedait au final des matchs bien definis.
                            {
                                // Only an empty result at shift 0 leads into the year and fallback
                                // logic. Once the search has moved past the first position, a miss
                                // just goes on to the checks below.
                                if(_idEquipe == 0 && _decalage == 0)        // on doit poursuivre la recherche d'equipe parmi une autre competition
                                {
                                    // Results from five or more years before the current game date
                                    // are no longer searched. Instead, the loop moves on to the
                                    // next position.
                                    if (Partie_Memoire.DateActuelle.Year - _anneeActuelle < 5)        // si la recherche est trop ancienne je m'arrete car l'information est maintenant obsolete et sans interret
                                    {
                                        if (lst[siter].Liste[jter].PhaseOrigine == (byte)EnumPhaseOrigine.PASDEPHASE)
                                        {
                                            if (Classements_SVC.RechercherClassementFinalDepuisCompetition(lst[siter].Liste[jter].IdCompetitionOrigine, _anneeActuelle).Count == 0)
                                            {
                                                // si on ne trouve pas de classement a l'annee termine, alors on suspecte que la saison n'a pas commence, on recommence avec l'annee precedente comme annee de reference...
                                                _anneeActuelle--;
                                                // This is the second empty final ranking in a row,
                                                // this time for the previous year. Only competitions
                                                // with Id below 10000 take the payroll fallback.
                                                // Higher Ids drop to the retry branch with the year
                                                // already stepped back.
                                                if(Classements_SVC.RechercherClassementFinalDepuisCompetition(lst[siter].Liste[jter].IdCompetitionOrigine, _anneeActuelle).Count == 0 && lst[siter].Liste[jter].IdCompetitionOrigine < 10000)
                                                {
                                                    // on prend le premier club se trouvant au niveau de league/championat demande (si existe) sinon on met le premier premier de la D1...
                                                    CompetitionClub c = CompetitionsClubs_SVC.RechercherChampionnatParId(lst[siter].Liste[jter].IdCompetitionOrigine);
                                                    if (c != null)
                                                    {
                                                        // Teams of the championship are ranked by descending
                                                        // payroll, which stands in for a missing final
                                                        // ranking.
                                                        var lst_equipes = c.ListEquipes.Select(u => LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(u)).OrderByDescending(u => u.MasseSalariale);
                                                        if (lst_equipes.Count() >= lst[siter].Liste[jter].PositionOrigine)
                                                        {
                                                            // on est 1 incorrect par rapport à un type, il faut faire -1 (on considère que on démarre a 1 pour le 1er de la D1)
                                                            _idEquipe = lst_equipes.Skip(lst[siter].Liste[jter].PositionOrigine - 1).FirstOrDefault()?.IdEquipe ?? 0;
                                                        }
                                                        if(l.Contains(_idEquipe) || _idEquipe <= 0)
                                                        {
                                                            // The shift and the year are left as they are. The
                                                            // next pass searches again at shift 0 in the year
                                                            // already stepped back, which can walk further into
                                                            // the past.
                                                            continue;
                                                        }
                                                        else
                                                        {
                                                            trouve = true;
                                                            // The found flag ends the while loop with _idEquipe
                                                            // holding the payroll pick. The team is recorded
                                                            // after the loop.
                                                            continue;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        continue;
                                                    }
                                                        
                                                }
                                                else
                                                {
                                                    // The year stays decremented, so the next pass
                                                    // repeats the search one season earlier at the same
                                                    // position.
                                                    continue;       // on recommence l'algorithme
                                                }
                                            }
                                            else
                                            {
                                                // A final ranking exists but the position gave no
                                                // team, so waiting for results will not help. The
                                                // search moves to the next position.
                                                _decalage++;
                                                continue;       // on a trouve un classement final ce qui veut dire qu'on n'aura jamais d'info dessus puisqu'on n'a pas trouve d'equipe. On passe a la position suivante pour une nouvelle recherche.
                                            }
                                        }
                                        else
                                        {
                                            if(lst[siter].Liste[jter].IdCompetitionOrigine > 0)
                                            {
                                                // Only entries with an origin competition reach this
                                                // lookup. An entry with no origin competition goes
                                                // straight to the shift increment below.
                                                PhaseCompetition p = Competitions_SVC.RechercherCompetitionParId(lst[siter].Liste[jter].IdCompetitionOrigine).Regles.RechercherPhaseDepuisIndex(lst[siter].Liste[jter].PhaseOrigine);
                                                if (p != null)
                                                {
                                                    if (Classements_SVC.RechercherTousLesClassementsDeLaPhase(p, false, _anneeActuelle).Count == 0)
                                                    {
                                                        // si on ne trouve pas de classement a l'annee termine, alors on suspecte que la saison n'a pas commence, on recommence avec l'annee precedente comme annee de reference...
                                                        if(lst[siter].Liste[jter].IdCompetitionOrigine < 10000)
                                                        {
                                                            // The decrement here cancels the increment after
                                                            // this block. The next pass retries the same
                                                            // position one year earlier: shift 0 goes to -1,
                                                            // then back to 0.
                                                            _decalage--;
                                                            _anneeActuelle--;
                                                        }
                                                        else
                                                        {
                                                            // on se trouve sur une coupe internationale. On ne peut pas prendre les 8. On va donc prendre dans la coupe du continent directement !
                                                            LibMETIER.Competitions.Nationales.CompetitionInternationale c = CompetitionsNationales_SVC.RechercherCompetitionParId(lst[siter].Liste[jter].IdCompetitionOrigine);
                                                            
                                                            // Up to 50 draws of an extra team from the continent
                                                            // of the origin cup are tried. A team counts only if
                                                            // it is not already in the exclusion list.
                                                            for(int jter2 = 0; trouve == false && jter2 < 50; jter2++)
                                                            {
                                                                _idEquipe = CompetitionsNationales_SVC.TrouverUneEquipeSupplementaire(l, c.IdContinent, competition.Sexe);
                                                                if(_idEquipe > 0 && !l.Contains(_idEquipe))
                                                                {
                                                                    // After this block the shift is still incremented
                                                                    // and the loop continues. The while condition then
                                                                    // stops on the found flag and keeps the drawn team.
                                                                    trouve = true;      // hack pour pouvoir recuperer l'equipe via le meme algorithme derriere...
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // This is reached by every phase-based miss, whether
                                            // or not a ranking or a drawn team was found.
                                            _decalage++;
                                            continue;
                                        }

                                    }
                                    else
                                    {
                                        _decalage++;
                                        continue;           // on est trop ancien, on passe a la position suivante
                                    }
                                }

                                // The organiser is passed over here because its place is filled
                                // separately. This check is reached only when the branch above did
                                // not already continue.
                                if (_idEquipe == id_equipe_organisatrice)
                                {
                                    _decalage++;
                                    continue;           // on ne prend pas l'equipe organisatrice qui a toujours une place qui lui est garantie... La methode appelante la prend en priorite, merci...
                                }

                                // The qualification type decides what to do with a team that was
                                // rejected. POURVU and TIRAGEPOURVU stop the search for this
                                // entry. TIRAGEATITRE tries the next position.
                                switch (lst[siter].Liste[jter].TypeQualification)
                                {
                                    case (byte)EnumTypeQualification.POURVU:
                                        continuer = false;     // on ne trouve jamais car on doit avoir une certaine equipe qui est censee etre qualifiee. On arrete donc la recherche...
                                        break;
                                    case (byte)EnumTypeQualification.TIRAGEATITRE:
                                        _decalage++;
                                        continue;       // on passe a la position suivante
                                    case (byte)EnumTypeQualification.TIRAGEPOURVU:
                                        continuer = false;     // on ne trouve jamais car on doit denicher une des 8 "pre-qualif" (par ex. pour la NCAA D1). Il faut ici agir par tirage au sort, raison pour laquelle on n'a pas pu recuperer depuis une autre origine...
                                        break;
                                }

                                // When the search was stopped, the loop ends without a team and
                                // this entry keeps no corresponding team.
                                continue;
                            }
                            else
                            {
                                // on a trouve notre equipe...
                                trouve = true;
                            }
                            
                        }

                        // on ne souhaite pas sauvegarder l'equipe trouvee directement en bdd a cause des changements de statut qui rentrent en compte dans les phases precedentes. On le fera via les appels a cette methode depuis les methodes de creation de calendrier.'
                        if(trouve == true)
                        {
                            // The flag is reset so the next entry of the section starts its own
                            // search.
                            trouve = false;
                            // The team is only set on the in-memory entry and added to the
                            // exclusion list. Nothing is written to the database here.
                            lst[siter].Liste[jter].IdEquipeCorrespondante = _idEquipe;
                            l.Add(_idEquipe);
                        }

                    }
                }

            }
            catch (Exception e)   
            {
                // Any exception is logged and swallowed. The caller gets the list as built up to
                // that point.
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return l;
            
        }

        /// <summary>
        /// Returns true when an optional entry must be skipped for now. An entry whose optionality
        /// matches none of the cases below is never skipped.
        /// </summary>
        public static bool EstCeQueCetteQualificationEstOptionnelle(CompetitionEquipeQualifiee team, int id_continent_organisateur, int id_continent_competition, int id_equipe_organisatrice, Int16 annee_actuelle, List<int> equipesQualifiees, int nbEquipesSouhaitees)
        {
            bool resultat = false;

            switch (team.EstCeOptionnel)
            {
                case (byte)EnumEstCeOptionnelle.COMPLETERPARCONTINENT:
                    // on agit seulement si l'organisateur est issu du meme continent
                    resultat = id_continent_competition == id_continent_organisateur;

                    break;
                case (byte)EnumEstCeOptionnelle.COMPLETERPARGROUPE:
                    // on agit si on est possesseur des infos d'origine (conference+phase_origine) et si upasPourvu
                    if (team.GroupeOrigine > 0 && team.TypePositionOrigine == (byte)EnumTypePosition.CLASSIQUE && team.IdCompetitionOrigine > 0 && team.PhaseOrigine != (byte)EnumPhaseOrigine.PASDEPHASE)
                    {
                        // on recupere la phase d'origine
                        PhaseCompetition phase_origine = Competitions_SVC.RechercherCompetitionParId(team.IdCompetitionOrigine).Regles.RechercherPhaseDepuisIndex(team.PhaseOrigine);
                        if (phase_origine != null)
                        {
                            // on recupere le classement de notre organisateur pour voir si nous pouvons trouver la difference...
                            ClassementPoule classement_poule = Classements_DAO.RechercherClassementPoule(team.IdCompetitionOrigine, id_equipe_organisatrice, phase_origine.Id, team.RechercherLAnneeDepuisLeType(annee_actuelle));
                            if (classement_poule != null)
                            {
                                if (classement_poule.Groupe > 0)        // on verifie qu'il y a bien une poule remplie pour cette phase a l'annee d'origine demandee
                                {
                                    // The entry is skipped when the organiser played in the same
                                    // origin group.
                                    resultat = classement_poule.Groupe == team.GroupeOrigine;
                                }
                                
                            }
                        }
                        // Once the wanted number is reached, this entry is skipped whatever the
                        // group check gave. This applies only when all the origin information
                        // above is set.
                        if(equipesQualifiees.Count >= nbEquipesSouhaitees)
                        {
                            // on recupere une equipe supplementaire tout simplement
                            resultat = true;
                        }
                    }
                    break;

                case (byte)EnumEstCeOptionnelle.COMPLETERAVECTIRAGEAUSORT:

                    // A wanted count of 0 never skips. For example, with 4 wanted and 4 already in
                    // the list, the entry is skipped.
                    resultat = nbEquipesSouhaitees > 0 && !(equipesQualifiees.Count < nbEquipesSouhaitees);
                    

                    break;
            }
            return resultat;
        }

        /// <summary>
        /// Returns the team at the entry's origin position moved down by the shift. It returns 0
        /// when nothing is found or when an exception is raised.
        /// </summary>
        public static int RechercherEquipeQualifieeDepuisCompetitionEquipeQualifiee(CompetitionEquipeQualifiee competitionEquipeQualifiee, int nb_decalage, Int16 annee_actuelle)
        {
            int r = 0;

            try
            {
                // A fulfilled entry with a fixed team always returns that team, whatever the
                // shift.
                if (competitionEquipeQualifiee.TypeQualification == (byte)EnumTypeQualification.POURVU && competitionEquipeQualifiee.IdEquipeOrigine > 0)
                {
                    r = competitionEquipeQualifiee.IdEquipeOrigine;
                }
                else
                {
                    if (competitionEquipeQualifiee.PhaseOrigine == (byte)EnumPhaseOrigine.PASDEPHASE)
                    {
                        // With origin position 2 and shift 3, position 5 of the final ranking is
                        // read.
                        int position_a_rechercher = competitionEquipeQualifiee.PositionOrigine + nb_decalage;  // position classement gérable
                        Int16 annee_recherchee = competitionEquipeQualifiee.RechercherLAnneeDepuisLeType(annee_actuelle);

                        r = Classements_SVC.RechercherEquipeAPartirDuClassementFinal(competitionEquipeQualifiee.IdCompetitionOrigine, position_a_rechercher, annee_recherchee);
                        if(r == 0)
                        {
                            // on regarde si la competition n'a pas de phase, en d'autres termes, on regarderai dans le classement final du dernier round si on determine toujours l'ordre des equipes comme a l'epoque d'origine...

                            Competition competition_organisatrice = Competitions_SVC.RechercherCompetitionParId(competitionEquipeQualifiee.IdCompetitionOrigine);
                            if(competition_organisatrice == null || competition_organisatrice.Regles.ListePhases.Count == 0)
                            {
                                return r;
                            }

                            // on regarde si on a deja les resultats en banque, auquel cas on ne trouvera pas d'autre equipe...
                            if(Classements_SVC.RechercherClassementFinalDepuisCompetition(competition_organisatrice.Id, annee_recherchee).Count != 0)
                            {
                                // on sort car on a deja les resultats en banque
                                return r;
                            }
                            
                            // on recupere l'ordre et on recherche l'equipe ciblee de la finale du tournoi original.
                            List<int> listeIdsClassementsFinaux = competition_organisatrice.Regles.ListePhases.Last().RetournerLeClassementFinalDeLaPhase(new List<int>());
                            // The bracket order is 1-based. A position of 0 or less, or one beyond
                            // the list, returns 0.
                            if(listeIdsClassementsFinaux.Count < position_a_rechercher || position_a_rechercher <= 0)
                            {
                                return r;   // on n'a trouve aucun classement exploitable
                            }
                            else
                            {
                                return listeIdsClassementsFinaux[position_a_rechercher - 1];            // on retourne le resultat recherche
                            }

                        }
                    }
                    else
                    {
                        // The shifted position is cast to Int16.
                        r = Classements_SVC.RechercherEquipeIdClassementDepuisPosition(Competitions_SVC.RechercherCompetitionParId(competitionEquipeQualifiee.IdCompetitionOrigine).Regles.RechercherPhaseDepuisIndex(competitionEquipeQualifiee.PhaseOrigine), (Int16)(competitionEquipeQualifiee.PositionOrigine + nb_decalage), competitionEquipeQualifiee.TypePositionOrigine, competitionEquipeQualifiee.RechercherLAnneeDepuisLeType(annee_actuelle), competitionEquipeQualifiee.IdConferenceOrigine, competitionEquipeQualifiee.GroupeOrigine);
                    }
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return r;
        }

        public static int RechercherIdEquipeQualifieeDepuisBracket(PhaseCompetition phase_future, CompetitionBracket competitionBracket, PhaseCompetition phase_precedente, Int16 annee, List<int> _listeEquipesQualifieesAuDebut)
        {
            int r = 0;

            try
            {
                // Chooses how the bracket slot gets its team, based on where its teams come from.
                // An unknown origin type returns 0.
                switch (competitionBracket.TypeProvenanceEquipes)
                {
                    case (byte)EnumTypeProvenanceEquipe.PHASEPRECEDENTE:

                        if (phase_precedente is PhaseClassement)
                        {
                            r = RechercherIdEquipeQualifieeDepuisBracketDepuisClassement(phase_future, competitionBracket, phase_precedente, annee);
                        }
                        else
                        {

                            r = RechercherIdEquipeQualifieeDepuisBracketDepuisTourPrecedent(phase_future, competitionBracket, annee, competitionBracket.IdConference, competitionBracket.IdGroupe, phase_precedente);
                        }
                        break;


                    case (byte)EnumTypeProvenanceEquipe.METATOURNOI:

                        r = RechercherIdEquipeQualifieeDepuisBracketDepuisTourPrecedent(phase_future, competitionBracket, annee, competitionBracket.IdConference, competitionBracket.IdGroupe);
                        break;

                    case (byte)EnumTypeProvenanceEquipe.ELIMINATIONPHASEPRECEDENTE:

                        r = RechercherIdEquipeQualifieeDepuisBracketDepuisPhasePrecedenteConference(phase_future, competitionBracket, phase_precedente, annee, competitionBracket.GroupeEquipePhasePrecedente);
                        break;

                    case (byte)EnumTypeProvenanceEquipe.POULEPHASEPRECEDENTE:

                        r = RechercherIdEquipeQualifieeDepuisBracketDepuisPhasePrecedenteGroupe(phase_future, competitionBracket, phase_precedente, annee, competitionBracket.GroupeEquipePhasePrecedente);
                        break;

                    case (byte)EnumTypeProvenanceEquipe.AUTRECOMPETITION:

                        r = RechercherIdEquipeQualifieeDepuisBracketDepuisAutreCompetition(phase_future, competitionBracket, _listeEquipesQualifieesAuDebut);
                        break;

                    case (byte)EnumTypeProvenanceEquipe.IT:

                        // A fixed team set directly on the bracket.
                        r = competitionBracket.IdEquipeQualifiee;
                        break;

                    case (byte)EnumTypeProvenanceEquipe.AUTREPHASECOMPETITION:
                        // The previous phase is taken from another competition, using the
                        // bracket's competition Id and phase order.
                        PhaseCompetition phase_precedente_avant = Competitions_SVC.RechercherCompetitionParId(competitionBracket.IdCompetitionPhasePrecedente).Regles.RechercherPhaseDepuisIndex(competitionBracket.OrdrePhasePrecedente);

                        if (phase_precedente_avant is PhaseClassement)
                        {
                            r = RechercherIdEquipeQualifieeDepuisBracketDepuisClassement(phase_future, competitionBracket, phase_precedente_avant, annee);
                        }
                        else
                        {

                            r = RechercherIdEquipeQualifieeDepuisBracketDepuisTourPrecedent(phase_future, competitionBracket, annee, competitionBracket.IdConference, competitionBracket.IdGroupe, phase_precedente_avant);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return r;
        }

        private static int RechercherIdEquipeQualifieeDepuisBracketDepuisAutreCompetition(PhaseCompetition phase_future, CompetitionBracket competitionBracket, List<int> _listeEquipesQualifieesAuDebut)
        {
            int r = 0;

            try
            {
                if (phase_future.ListeEquipesQualifiees.Count > 0 && competitionBracket.IdEquipeQualifiee > 0)
                {
                    // A missing entry makes FirstOrDefault return null. The exception that follows
                    // is logged and 0 is returned.
                    r = phase_future.ListeEquipesQualifiees.Where(u => u.Id == competitionBracket.IdEquipeQualifiee).FirstOrDefault().IdEquipeCorrespondante;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
        

            return r;
        }

        private static int RechercherIdEquipeQualifieeDepuisBracketDepuisPhaseElimination(PhaseCompetition phase_future, CompetitionBracket competitionBracket, PhaseCompetition phase_precedente, Int16 annee)
        {
            int r = 0;

            try
            {
                Classement c = phase_precedente.RechercherLeClassementDeLaPhase(competitionBracket.IdConference, competitionBracket.GroupeEquipePhasePrecedente).Where(u => u.Position == competitionBracket.PositionEquipePhasePrecedente).FirstOrDefault();
               
                if (c != null)
                {
                    r = c.IdEquipe;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }

            return r;
        }

        private static int RechercherIdEquipeQualifieeDepuisBracketDepuisClassement(PhaseCompetition phase_future, CompetitionBracket competitionBracket, PhaseCompetition phase_precedente, Int16 annee)
        {
            int r = 0;

            try
            {
                switch (competitionBracket.TypePositionPhasePrecedente)
                {
                    case (byte)EnumTypePosition.CLASSIQUE:

                        switch (phase_precedente.TypeClassement)
                        {
                            case (byte)EnumTypeClassement.PARPOINTS:
                                r = Classements_DAO.RechercherEquipeParPositionClassique(competitionBracket.IdCompetitionPhasePrecedente, (byte)competitionBracket.PositionEquipePhasePrecedente, annee, phase_precedente.Id);
                                break;

                            case (byte)EnumTypeClassement.PARPOULES:
                                r = Classements_DAO.RechercherEquipeParPositionConference(competitionBracket.IdCompetitionPhasePrecedente, (byte)competitionBracket.PositionEquipePhasePrecedente, annee, phase_precedente.Id, (Int16)competitionBracket.IdConference);
                                break;

                            case (byte)EnumTypeClassement.PARTAILLEPOULE:
                                // The group number is made absolute from the phase's first group
                                // number. For example, bracket group 2 with a first group of 5
                                // reads group 6.
                                r = Classements_DAO.RechercherEquipeParPositionPoule(competitionBracket.IdCompetitionPhasePrecedente, (byte)competitionBracket.PositionEquipePhasePrecedente, (byte)(competitionBracket.GroupeEquipePhasePrecedente - 1 + ((PhaseClassement)phase_precedente).NumeroDepartGroupes), annee, phase_precedente.Id);
                                break;

                        }
                        break;

                    case (byte)EnumTypePosition.CLASSIQUEAUTRE:
                        // The year is passed as 0 in this call.
                        var l = Classements_SVC.RechercherTousLesClassementsDeLaPhase(phase_precedente, true, 0);
                        if(competitionBracket.PositionEquipePhasePrecedente <= l.Count)
                        {
                            r = l[competitionBracket.PositionEquipePhasePrecedente - 1].IdEquipe;
                        }
                        break;

                    case (byte)EnumTypePosition.CLASSIQUECONFERENCE:
                        // Only teams whose championship matches the bracket's conference are kept
                        // before the 1-based position is read.
                        var l2 = Classements_SVC.RechercherTousLesClassementsDeLaPhase(phase_precedente, true, 0).Where(u => LibSVC.Equipes.EquipesClubs_SVC.RechercherEquipeParId(u.IdEquipe).ChampionnatId == competitionBracket.IdConference).ToList();
                        if (competitionBracket.PositionEquipePhasePrecedente <= l2.Count)
                        {
                            r = l2[competitionBracket.PositionEquipePhasePrecedente - 1].IdEquipe;
                        }
                        break;

                    default:
                        // The elimination round is mapped to a stored position: winner 1, finalist
                        // 2, semi-finalist 3, quarter-finalist 4, round-of-16 5. Any other type
                        // falls back to 2.
                        int positionSouhaitee = 2;
                        switch (competitionBracket.TypePositionPhasePrecedente)
                        {
                            case (byte)EnumTypePosition.GAGNANT:
                                positionSouhaitee = 1;
                                break;
                            case (byte)EnumTypePosition.FINALISTE:
                                positionSouhaitee = 2;
                                break;
                            case (byte)EnumTypePosition.DEMIFINALISTE:
                                positionSouhaitee = 3;
                                break;
                            case (byte)EnumTypePosition.QUARTFINALISTE:
                                positionSouhaitee = 4;
                                break;
                            case (byte)EnumTypePosition.HUITIEMEFINALISTE:
                                positionSouhaitee = 5;
                                break;
                        }

                        List<Classement> l3 = Classements_SVC.RechercherTousLesClassementsDeLaPhase(phase_precedente, true, 0).Where(u => u.Position == positionSouhaitee).ToList();
                        // Teams knocked out in the same round share one position. The tie-break
                        // order decides which team is first, second and so on.
                        l3 = Classements_SVC.TrierLEgalite(l3, phase_precedente);
                        // With position 2 among the semi-finalists, the second team after the
                        // tie-break is taken, provided there are at least two.
                        if (l3.Count > competitionBracket.PositionEquipePhasePrecedente - 1)
                        {
                            r = l3[competitionBracket.PositionEquipePhasePrecedente - 1].IdEquipe;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                Monitoring.Exception(e, "Phases_SVC > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
            }
            

            return r;
            
        }

        /// <summary>
        /// On recherche l'equipe qualifiee depuis un autre tour de cette competition...
        /// </summary>
        /// <param name="phase_future"></param>
        /// <param name="competitionBracket"></param>
        /// <param name="phase_precedente"></param>
        /// <param name="annee"></param>
        /// <param name="id_conference"></param>
        /// <param name="id_groupe"></param>
        /// <returns></returns>
        public static int RechercherIdEquipeQualifieeDepuisBracketDepuisTourPrecedent(PhaseCompetition phase_future, CompetitionBracket competitionBracket, Int16 annee, int id_conference, int id_groupe, PhaseCompetition phase_precedente = null)
        {
            // on recupere le resultat pour chaque match qui constitue le bracket
            if (id_conference > 0)
            {
                // When no previous phase is given, the bracket's own phase is searched.
                return Calendrier_DAO.RechercherIdEquipeQualifieeDepuisTourPrecedentConference(competitionBracket, annee, id_conference, phase_precedente == null ? phase_future.Id : phase_precedente.Id);
            }
            else if(id_groupe > 0)
            {
                return Calendrier_DAO.RechercherIdEquipeQualifieeDepuisTourPrecedentGroupe(competitionBracket, annee, id_groupe, phase_precedente == null ? phase_future.Id : phase_precedente.Id);
            }
            else
            {
                return Calendrier_DAO.RechercherIdEquipeQualifieeDepuisTourPrecedent(competitionBracket, annee, phase_precedente == null ? phase_future.Id : phase_precedente.Id);
            }
        }

        public static int RechercherIdEquipeQualifieeDepuisBracketDepuisPhasePrecedenteConference(PhaseCompetition phase_future, CompetitionBracket competitionBracket, PhaseCompetition phase_precedente, Int16 annee, int id_conference)
        {
            // on recupere le resultat pour chaque match qui constitue le bracket
            return Calendrier_DAO.RechercherIdEquipeQualifieeDepuisTourPrecedentConference(competitionBracket, annee, id_conference, phase_precedente.Id);
        }
    }
}
