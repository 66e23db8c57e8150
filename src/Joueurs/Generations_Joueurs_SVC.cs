using LibBDD;
using LibDAO.Equipes;
using LibDAO.Humains;
using LibDAO.Joueurs;
using LibMEMOIRE.Partie;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Geographie;
using LibMETIER.Humains;
using LibMETIER.Joueurs;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibSVC.Humains;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;

namespace LibSVC.Joueurs
{
    public class Generations_Joueurs_SVC
    {
        private const string nomClasse = "Generations_Joueurs_SVC";
        /// <summary>
        /// Recherche toutes les generations De jeunes joueurs disponibles.
        /// </summary>
        /// <returns>Liste de generation a completer</returns>
        public static List<GenerationJoueur> RechercherToutesLesGenerationsDeJeunesJoueurs(bool age_moins_un = true, List<Equipe> equipesBloquees = null)
        {
            List<GenerationJoueur> _generations = new List<GenerationJoueur>();
            try
            {
                // When a blocked list is given, only the teams it contains are kept. Teams are
                // then grouped by championship and sex, so each group shares one level lookup.
                var _groupe_equipes_clubs = Equipes.EquipesClubs_SVC.RechercherToutesLesEquipesSelonTypeRecrutement(100, true, true, true, 2, true).Where(u => equipesBloquees == null || equipesBloquees.Where(v => v.IdEquipe == u.IdEquipe).Count() > 0).GroupBy(u => new { u.ChampionnatId, u.Sexe }).Select(u => new { Sexe = u.Key.Sexe, CompetitionId = u.Key.ChampionnatId, Liste = u.ToList() }).ToList();

                //boucle sur tous les groupes d'equipes espoirs
                for (int i = 0; i < _groupe_equipes_clubs.Count; i++)
                {
                    // The sex of the group is passed on to every generation built from it,
                    // including the groups regrouped by their pro team below.
                    byte _sexe = _groupe_equipes_clubs[i].Sexe;

                    //Si les equipes ne sont dans aucun championnat
                    if (_groupe_equipes_clubs[i].CompetitionId == 0)
                    {
                        //on récupère la liste des pros et on fait le pont avec les espoirs
                        var _str = _groupe_equipes_clubs[i].Liste.Select(u => new { EquipeProAssociee = EquipesClubs_SVC.RechercherEquipeProAssociee(u), EquipeEspoir = u }).ToList();

                        //Sur les equipes trouvées, toutes les equipes en dessous d'une division ne seront pas espoires
                        _str.RemoveAll(u => u.EquipeProAssociee == null && u.EquipeEspoir.ChampionnatId == 0);

                        //On récupere la liste de toutes les équipes espriores pas champoinats
                        var _espoirs_selon_equipe_pro = _str.GroupBy(u => u.EquipeProAssociee.ChampionnatId).Select(u => new { CompetitionId = u.Key, Liste = u.ToList() }).ToList();
                        for (int j = 0; j < _espoirs_selon_equipe_pro.Count; j++)
                        {
                            int _idcomp = _espoirs_selon_equipe_pro[j].CompetitionId;
                            List<EquipeClub> _eqs = _espoirs_selon_equipe_pro[j].Liste.Select(u => u.EquipeEspoir).ToList();
                            // The 1 is the player type given to every generation built here.
                            _generations.AddRange(GenererDesObjetsDeGenerationDeJoueur(_idcomp, _sexe, _eqs, 1, age_moins_un));
                        }
                    }
                    else //Sinon on traite l'équipe dans sa globalité
                    {
                        int _competition_id = _groupe_equipes_clubs[i].CompetitionId; //on part du principe que toutes les equipes espoires de la liste sont de la meme division
                        // The whole group shares one championship, so one reputation, age and
                        // division are used for all its teams.
                        _generations.AddRange(GenererDesObjetsDeGenerationDeJoueur(_competition_id, _sexe, _groupe_equipes_clubs[i].Liste, 1, age_moins_un));
                    }
                }

                // Countries are topped up only on a full run. A run limited to blocked teams skips
                // this part.
                if (equipesBloquees == null)
                {

                    var _competitionsClubs = CompetitionsClubs_SVC.RechercherToutesLesCompetitions(false).Where(u => u.ChampionnatPays > 0).Select(u => new { PaysObjet = Geographie.Pays_SVC.RechercherPaysParId(u.ChampionnatPays), CompetitionObjet = u }).ToList();

                    var _tousLesPays = Geographie.Pays_SVC.RechercherTousLesPays(false);

                    //recherche des pays  des qui ont une équipe nationale
                    var _equipesNationales = Equipes.EquipesNationales_SVC.RechercherToutesLesEquipesNationales(100, true);

                    // A country counts when it is among the members of some national team's
                    // country.
                    var _paysAvecEquipesNationales = _tousLesPays.Where(u => _equipesNationales.Find(v => v.PaysAssocie.PaysQuiComposent.Contains(u.Id)) != null).ToList();

                    // Countries with a national team but no club competition of sex 0 covering
                    // them. Their youth pool comes only from this top-up.
                    var _paysSans_Mixte = _paysAvecEquipesNationales.Where(v => _competitionsClubs.Where(u => u.PaysObjet != null && u.CompetitionObjet.Sexe == 0 && u.PaysObjet.PaysQuiComposent.Contains(v.Id)).Count() == 0).ToList();
                    // The same selection for sex 1.
                    var _paysSans_Male = _paysAvecEquipesNationales.Where(v => _competitionsClubs.Where(u => u.PaysObjet != null && u.CompetitionObjet.Sexe == 1 && u.PaysObjet.PaysQuiComposent.Contains(v.Id)).Count() == 0).ToList();

                    List<Joueur> _listejoueurs = null;

                    CompetitionNiveauMoyenEspoir _niveauMoyen = CompetitionNiveauMoyen_SVC.RechercherCompetitionEspoirNiveauMoyen(0, 0, 18);

                    for (int i = 0; i < _paysSans_Mixte.Count; i++)
                    {
                        _listejoueurs = Joueurs_SVC
                            .RechercherJoueursParPays(_paysSans_Mixte[i].Id, false, 0, false, false);

                        // Each such country is topped up to 10 players of that sex. With 7
                        // existing players, 3 are created. With 10 or more, none are.
                        var _nbjoueurs = 10 - _listejoueurs.Count;

                        if (_nbjoueurs > 0)
                        {
                            _generations.AddRange(GenererDesObjetsDeGenerationDeJoueur(_paysSans_Mixte[i], 0, _nbjoueurs, _niveauMoyen, 1, age_moins_un));
                        }

                    }

                    // The level is looked up again for sex 1, so the two loops never share a
                    // level.
                    _niveauMoyen = CompetitionNiveauMoyen_SVC.RechercherCompetitionEspoirNiveauMoyen(0, sexe: 1, age: 18);
                    for (int i = 0; i < _paysSans_Male.Count; i++)
                    {

                        _listejoueurs = Joueurs_SVC
                             .RechercherJoueursParPays(_paysSans_Male[i].Id, false, sexe: 1, false, false);

                        var _nbjoueurs = 10 - _listejoueurs.Count;

                        if (_nbjoueurs > 0)
                        {
                            _generations.AddRange(GenererDesObjetsDeGenerationDeJoueur(_paysSans_Male[i], 1, _nbjoueurs, _niveauMoyen, 1, age_moins_un));
                        }
                    }



                }

            }
            catch (Exception erreur)
            {
                // On an error, the generations gathered so far are still returned.
                LibTRANSVERSE.Helper.Monitoring.Exception(erreur, $"{nomClasse} > {LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("RechercherToutesLesGenerationsDeJeunesJoueurs")}", Partie_Memoire.DateActuelle);
            }

            return _generations;
        }

        /// <summary>
        /// Genere un objet de genereation de joueur
        /// </summary>
        /// <param name="competition_id">Id de la competition(0: etrangers)</param>
        /// <param name="sexe">Male ou femelle</param>
        /// <param name="list">Liste des equipes qui sont jugees pour determiner le niveau moyen</param>
        /// <param name="age_moins_un">Doit etre en age actuellement plus un (pour au début d'une année scolaire)</param>
        /// <returns>La generation(nb de joueur par poste, par niveau etc)</returns>
        private static List<GenerationJoueur> GenererDesObjetsDeGenerationDeJoueur(int competition_id, byte sexe, List<EquipeClub> list, byte type_joueur = 1, bool age_moins_un = true)
        {

            // 18 is used only when there is no competition. Otherwise the competition's minimum
            // youth age replaces it.
            byte _age_espoir = 18;//on prend l'age plafond dans les espoirs pour choisir le temps de contrat
            int _reputation = 0;
            byte _division = 1;

            List<GenerationJoueur> _generations = new List<GenerationJoueur>();
            try
            {
                if (competition_id > 0)
                {
                    Competition _comp = Competitions_SVC.RechercherCompetitionParId(competition_id);
                    _reputation = _comp.Reputation;
                    _age_espoir = _comp.Regles.AgeMinEspoirs;
                    _division = (byte)_comp.Division;
                }

                // Players are created one year younger when a school year starts. A byte age of 0
                // would wrap to 255 here.
                if (age_moins_un) _age_espoir -= 1;

                CompetitionNiveauMoyenEspoir _niveau_moyen = CompetitionNiveauMoyen_SVC.RechercherCompetitionEspoirNiveauMoyen(_reputation, sexe, _age_espoir); //puis on recupere le niveau et le nombre d'espoirs


                // With no level found, nothing is created and an empty list is returned.
                if (_niveau_moyen != null)
                {

                    var _equipes_trie_par_pays = list.GroupBy(u => u.PaysId).Select(u => new { IdPays = u.Key, Liste = u.ToList() }).ToList(); //on compte le nb d'espoirs en trient par pays

                    for (int j = 0; j < _equipes_trie_par_pays.Count; j++)
                    {
                        //pour chaque pays on compte le nb d'espoirs
                        int _nb_total_existants = _equipes_trie_par_pays[j].Liste.Sum(u => u.ListeJoueurs.Count);

                        //Pour chaque pays on calcule le nombre d'espoirs possible
                        int _nb_total = (_niveau_moyen.NbJoueur + (age_moins_un ? 2 : 0)) * _equipes_trie_par_pays[j].Liste.Count;

                        //puis l'ecart entre le nb max et les espoirs existants.
                        _nb_total -= _nb_total_existants;

                        //si l'ecart est superieur à 0 on doit créer des espoirs manquants pour le pays / la division
                        if (_nb_total > 0) //chaque joueur ajouté doit etre ajouté à son equipe
                        {
                            int _id_pays = _equipes_trie_par_pays[j].IdPays;

                            if (_id_pays == 0) _id_pays = 2;//on met 2 la France et par défaut on prnd le français on change ensuite le pays pour mettre la bonbe liste de pays

                            Pays _pays = Pays_SVC.RechercherPaysParId(_id_pays);//on va chercher le pays pour avoir le continent du pays servira à Prendre les prenoms et nom particulier au pays demandé

                            List<string> _noms = Joueurs_DAO.rechercherListeNomAuHasard(_pays.Id, sexe);
                            List<string> _prenoms = Joueurs_DAO.rechercherListePrenomAuHasard(_pays.Id, sexe);

                            List<Ville> _villes = Villes_SVC.RechercherToutesLesVillesDuPays(_pays.Id);
                            RepartitionCouleurPeau _repartitionCouleur = Couleurs_Peau_SVC.RechercherLaRepartitionDesCouleursDePeauDuPays(_id_pays);

                            // In a real competition, a shortfall below 12% of the base capacity is
                            // raised to 20% of it. This ensures each season still brings a visible
                            // intake. With 10 teams and NbJoueur 12, the base is 120 and the
                            // threshold 14.4. A shortfall of 5 becomes Round(24) = 24.
                            if (competition_id != 0 && _nb_total < ((double)(_equipes_trie_par_pays[j].Liste.Count * _niveau_moyen.NbJoueur) * 0.12))
                            {

                                _nb_total = Convert.ToInt32(Math.Round(((double)(_equipes_trie_par_pays[j].Liste.Count * _niveau_moyen.NbJoueur) * 0.2), 0));
                            }

                            // These are counts per position. Each is later repeated for all 5
                            // positions, so star, good and starter take about 3%, 22% and 45% of
                            // the total, rounded up. For a total of 100: 1, 5 and 9 per position,
                            // which is 75 players.
                            int _nb_star = Convert.ToInt32(Math.Ceiling(_nb_total * 3.0f / 500.0f));
                            int _nb_bon = Convert.ToInt32(Math.Ceiling(_nb_total * 22.0f / 500.0f));
                            int _nb_titu = Convert.ToInt32(Math.Ceiling(_nb_total * 45.0f / 500.0f));
                            // The rest is what remains after the three higher tiers for all 5
                            // positions. For a total of 100 it is 100 - 75 = 25, which gives 5
                            // substitutes per position.
                            int _nb_r = _nb_total - (5 * (_nb_star + _nb_bon + _nb_titu));
                            int _nb_remp = Convert.ToInt32(Math.Ceiling(_nb_r / 5.0));

                            // Reputation is cast to a byte, so values above 255 wrap.
                            AjouterDesGenerationsDeJoueurPourTousLesPostes(ref _generations, type_joueur, sexe, (short)_nb_star, _niveau_moyen.Min_star, _niveau_moyen.Max_star, _niveau_moyen.TailleMoyenne, (byte)_reputation, _division, _age_espoir, _pays, _noms, _prenoms, _villes, _repartitionCouleur); //on créé les star.
                            AjouterDesGenerationsDeJoueurPourTousLesPostes(ref _generations, type_joueur, sexe, (short)_nb_bon, _niveau_moyen.Min_bon, _niveau_moyen.Max_bon, _niveau_moyen.TailleMoyenne, (byte)_reputation, _division, _age_espoir, _pays, _noms, _prenoms, _villes, _repartitionCouleur); //on créé les bons.
                            AjouterDesGenerationsDeJoueurPourTousLesPostes(ref _generations, type_joueur, sexe, (short)_nb_titu, _niveau_moyen.Min_remplacant, _niveau_moyen.Max_remplacant, _niveau_moyen.TailleMoyenne, (byte)_reputation, _division, _age_espoir, _pays, _noms, _prenoms, _villes, _repartitionCouleur); //on créé les titulaires.
                            // Only the substitute tier is capped. nb_max limits it to the
                            // remainder, so the positions never receive more than _nb_r
                            // substitutes in total.
                            AjouterDesGenerationsDeJoueurPourTousLesPostes(ref _generations, type_joueur, sexe, (short)_nb_remp, _niveau_moyen.Min_Mauvais, _niveau_moyen.Max_mauvais, _niveau_moyen.TailleMoyenne, (byte)_reputation, _division, _age_espoir, _pays, _noms, _prenoms, _villes, _repartitionCouleur, _nb_r); //on créé les remplaçants.
                        }
                    }

                }

            }
            catch (Exception erreur)
            {
                // This log carries the inputs needed to replay the failing group.
                LibTRANSVERSE.Helper.Monitoring.Exception(erreur, $"{nomClasse} > {LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GenererDesObjetsDeGenerationDeJoueur")}> competition id : {competition_id}> sexe:{sexe} > list equipes :{list.Count}> age espoirs :{_age_espoir}> reputation : {_reputation} > division : {_division}");
            }
            return _generations;
        }

        /// <summary>
        /// Genere un objet de genereation de joueur
        /// </summary>
        /// <param name="pays">Pays des joueurs a generer</param>
        /// <param name="sexe">Male ou femelle</param>
        /// <param name="nb_joueurs">Nombre de joueurs a generer</param>
        /// <param name="niveau">Niveau moyen des espoirs</param>
        /// <param name="age_moins_un">Doit etre en age actuellement plus un (pour au début d'une année scolaire)</param>
        /// <returns>La generation(nb de joueur par poste, par niveau etc)</returns>
        private static List<GenerationJoueur> GenererDesObjetsDeGenerationDeJoueur(Pays pays, byte sexe, int nb_joueurs, CompetitionNiveauMoyenEspoir niveau, byte type_joueur = 1, bool age_moins_un = true)
        {
            List<GenerationJoueur> _generations = new List<GenerationJoueur>();
            try
            {
                // A country top-up always uses age 18 (17 with age_moins_un), reputation 0 and
                // division 1, whatever the country's level.
                byte _age_espoir = 18;//on prend l'age plafond dans les espoirs pour choisir le temps de contrat
                int _reputation = 0;
                byte _division = 1;

                if (age_moins_un)
                {
                    _age_espoir -= 1;
                }

                // A null level from the lookup means nothing is created.
                if (niveau != null)
                {

                    //Get prenom & nom
                    List<string> _noms = Joueurs_DAO.rechercherListeNomAuHasard(pays.Id, sexe);
                    List<string> _prenoms = Joueurs_DAO.rechercherListePrenomAuHasard(pays.Id, sexe);

                    List<Ville> _villes = Villes_SVC.RechercherToutesLesVillesDuPays(pays.Id);
                    RepartitionCouleurPeau _repartitionCouleur = Couleurs_Peau_SVC.RechercherLaRepartitionDesCouleursDePeauDuPays(pays.Id);

                    // Each tier rounds up separately and is then repeated for 5 positions. For
                    // nb_joueurs 10, each tier gives 1 per position, which is 20 players in all.
                    int _nb_star = Convert.ToInt32(Math.Ceiling(nb_joueurs * 3.0f / 500.0f));
                    int _nb_bon = Convert.ToInt32(Math.Ceiling(nb_joueurs * 22.0f / 500.0f));
                    int _nb_titu = Convert.ToInt32(Math.Ceiling(nb_joueurs * 45.0f / 500.0f));
                    int _nb_r = Convert.ToInt32(Math.Ceiling(nb_joueurs * 30.0f / 500.0f)); //le nb de joueur doit au final etre égal à nb joueurs.

                    AjouterDesGenerationsDeJoueurPourTousLesPostes(ref _generations, type_joueur, sexe, (short)_nb_star, niveau.Min_star, niveau.Max_star, niveau.TailleMoyenne, (byte)_reputation, _division, _age_espoir, pays, _noms, _prenoms, _villes, _repartitionCouleur); //on créé les star.
                    AjouterDesGenerationsDeJoueurPourTousLesPostes(ref _generations, type_joueur, sexe, (short)_nb_bon, niveau.Min_bon, niveau.Max_bon, niveau.TailleMoyenne, (byte)_reputation, _division, _age_espoir, pays, _noms, _prenoms, _villes, _repartitionCouleur); //on créé les bons.
                    AjouterDesGenerationsDeJoueurPourTousLesPostes(ref _generations, type_joueur, sexe, (short)_nb_titu, niveau.Min_remplacant, niveau.Max_remplacant, niveau.TailleMoyenne, (byte)_reputation, _division, _age_espoir, pays, _noms, _prenoms, _villes, _repartitionCouleur); //on créé les titulaires.
                    AjouterDesGenerationsDeJoueurPourTousLesPostes(ref _generations, type_joueur, sexe, (short)_nb_r, niveau.Min_Mauvais, niveau.Max_mauvais, niveau.TailleMoyenne, (byte)_reputation, _division, _age_espoir, pays, _noms, _prenoms, _villes, _repartitionCouleur); //on créé les remplaçants.
                }

            }
            catch (Exception erreur)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(erreur, $"{nomClasse} > {LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GenererDesObjetsDeGenerationDeJoueur")}", Partie_Memoire.DateActuelle);
            }
            return _generations;
        }
        /// <summary>
        /// Ajoute la liste avec pour chaque poste une generation de joueur
        /// </summary>
        /// <param name="liste">LA liste à completer</param>
        /// <param name="type_joueur">type de generation de joueurs</param>
        /// <param name="sexe">male ou femelle</param>
        /// <param name="nb_joueurs_par_poste">Nb de joueur par poste à generer</param>
        /// <param name="moyenne_min">moyenne min pour la generation</param>
        /// <param name="moyenne_max">moyenne max pour la generation</param>
        /// <param name="taille_moyenne">Taille moyenne du joueur</param>
        /// <param name="reputation">Reputation du joueur a generer</param>
        /// <param name="division">division du joueur a generer</param>
        /// <param name="age">age du joueur </param>
        /// <param name="pays">Pays du joueur a generer</param>
        /// <param name="_noms">Liste des noms possibles du joueurs a creer</param>
        /// <param name="_prenoms">Liste des prenoms possibles du joueurs a creer</param>
        /// <param name="_villes">Liste des villes a creer</param>
        /// <param name="nb_max">nb_max de joueurs dans la generation</param>
        /// <param name="_repartitionCouleur">RepartitionCouleurPeau qui comprend les probas aux couleurs des joueurs à créer</param>
        private static void AjouterDesGenerationsDeJoueurPourTousLesPostes(ref List<GenerationJoueur> liste, byte type_joueur, byte sexe, short nb_joueurs_par_poste, double moyenne_min, double moyenne_max, byte taille_moyenne, byte reputation, byte division, byte age, Pays pays, List<string> _noms, List<string> _prenoms, List<Ville> _villes, RepartitionCouleurPeau _repartitionCouleur, int nb_max = int.MaxValue)
        {
            try
            {
                // Positions 1 to 5 are always filled in this order, so when a cap cuts the count
                // short, the later positions lose out first.
                byte[] _postes = { (byte)1, (byte)2, (byte)3, (byte)4, (byte)5 }; //tous les postes
                int total = 0;
                for (int i = 0; i < _postes.Length; i++)
                {
                    // When the cap is reached, the remaining positions get no generation at all.
                    if (total >= nb_max)
                    {
                        break;
                    }
                    // The last position allowed is trimmed to what fits under the cap. With 5 per
                    // position and nb_max 12, the counts are 5, 5 and 2, and positions 4 and 5 get
                    // nothing.
                    liste.Add(new GenerationJoueur(sexe, type_joueur, total + nb_joueurs_par_poste > nb_max ? (short)(nb_max - total) : nb_joueurs_par_poste, pays, _postes[i], taille_moyenne, Convert.ToSingle(moyenne_min), Convert.ToSingle(moyenne_max), age, (byte)255, 0, (byte)0, (byte)20, reputation, division, _repartitionCouleur, _villes, _prenoms, _noms));

                    // The untrimmed count is added, so after a trimmed position the total is at or
                    // above the cap and the loop stops.
                    total += nb_joueurs_par_poste;
                }

            }
            catch (Exception erreur)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(erreur, $"{nomClasse} > {LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("AjouterDesGenerationsDeJoueurPourTousLesPostes")}", Partie_Memoire.DateActuelle);
            }
        }
        /// <summary>
        /// Genere tous les joueurs jeunes pour debuter une saison.
        /// </summary>
        public static void GenererTousLesJoueursJeunesEnDebutDeSaison(bool age_moins_un = true, List<Equipe> equipesBloquees = null)
        {
            try
            {
                // The timing covers the search, the creation and the inserts. It is logged as a
                // warning together with the number of players.
                Stopwatch _stop = new Stopwatch();
                _stop.Start();
                //on recherche les generations
                List<GenerationJoueur> _generations = RechercherToutesLesGenerationsDeJeunesJoueurs(age_moins_un, equipesBloquees);

                //on recherche le profil des joueurs que l'on peut utiliser pour les generer pour eviter d'aller la chercher plusieur fois
                List<ProfilJoueur> _listeProfils = ProfilsJoueur_SVC.RechercherTousLesProfilsDeJoueur();

                //on recherche toutes les coiffures existantes 
                List<Coiffure> _listeCoiffures = Coiffures_DAO.RechercherToutesLesCoiffures();

                //on genere les joueurs par generation et on les ajoute
                List<Joueur> _joueurs_a_ajouter = new List<Joueur>();
                // Every generation draws from the game's shared random and the current date, so
                // the results depend on the order of the generations.
                for (int i = 0; i < _generations.Count; i++)
                {
                    _joueurs_a_ajouter.AddRange(_generations[i].GenererTousLesJoueurs(Partie_Memoire.DateActuelle, Partie_Memoire.random, _listeProfils, _listeCoiffures)); //on les simule puis les ajoutes à la base de donnees
                }

                // Players are inserted one at a time, only after all generations have been
                // simulated.
                for (int i = 0; i < _joueurs_a_ajouter.Count; i++)
                {
                    Joueurs_SVC.AjouterJoueur(_joueurs_a_ajouter[i]);
                }

                _stop.Stop();

                LibTRANSVERSE.Helper.Monitoring.Warning($"Creation des joueurs a pris : {_stop.Elapsed.TotalMilliseconds} ms, nb joueurs crees : {_joueurs_a_ajouter.Count}", LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GenererTousLesJoueursJeunesEnDebutDeSaison"));
            }
            catch (Exception erreur)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(erreur, $"{nomClasse} > {LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GenererTousLesJoueursJeunesEnDebutDeSaison")}", Partie_Memoire.DateActuelle);
            }
        }
        public static void GenererDesAgentsLibresEnDebutDeSaison()
        {
            // The transaction is committed in finally, so anything inserted before an exception is
            // kept.
            SQLiteTransaction _transaction = Connexion_Bdd.CommencerTransaction();
            try
            {


                //// Pour chaque pays où il faut des joueurs

                //on recherche le profil des joueurs que l'on peut utiliser pour les generer pour eviter d'aller la chercher plusieur fois
                List<ProfilJoueur> _listeProfils = ProfilsJoueur_SVC.RechercherTousLesProfilsDeJoueur();

                //on recherche toutes les coiffures existantes 
                List<Coiffure> _listeCoiffures = Coiffures_DAO.RechercherToutesLesCoiffures();

                List<CompetitionClub> _comps = CompetitionsClubs_SVC.RechercherTousLesChampionnatsSeniorsHorsCoupesDEuropes(false);
                for (int i = 0; i < _comps.Count; i++)
                {
                    // Only championships tied to a country are topped up with free agents.
                    if (_comps[i].ChampionnatPays > 0)
                    {
                        int _tmp1 = 0;
                        int nb_equipes_ok = 0;
                        for (int j = 0; j < _comps[i].ListEquipes.Count; j++)
                        {
                            // Only local players are counted. Foreigners are subtracted from the
                            // squad size.
                            int nb_joueurs = EquipesClubs_SVC.RechercherEquipeParId(_comps[i].ListEquipes[j]).ListeJoueurs.Count;
                            var nbstrangers = EquipesClubs_SVC.RechercherEquipeParId(_comps[i].ListEquipes[j]).NbEtrangers;

                            nb_joueurs -= nbstrangers;
                            
                            // A team counts only when its locals are below 8 minus the foreigner
                            // limit. With EtrangerMax 2, a team with 4 locals counts (6 - 4 > 0),
                            // while a team with 6 locals does not.
                            if ((8 - _comps[i].Regles.EtrangerMax) - nb_joueurs > 0)
                            {
                                _tmp1 += nb_joueurs;
                                nb_equipes_ok++;
                            }
                        }

                        // Each counted team is aimed at 9 minus the foreigner limit locals. With
                        // EtrangerMax 2, two teams with 4 and 5 locals need 7 * 2 - 9 = 5.
                        int _nb = (9 - _comps[i].Regles.EtrangerMax) * nb_equipes_ok - _tmp1;

                        Pays _pays = Pays_SVC.RechercherPaysParId(_comps[i].ChampionnatPays);

                        // The 5 taken off here is added back in the call below, so free agents are
                        // created when the pool is below the need plus 5. With 10 free agents and
                        // a need of 8, the count becomes 5 < 8, and 8 - 5 + 5 = 8 are created.
                        int _nb_agent_libre = Joueurs_DAO.CompterLeNombreDAgentLibresParPays(_pays, _comps[i].Sexe) - 5;
                        if (_nb_agent_libre < _nb)
                        {
                            // The pro level for the championship's reputation and sex sets the
                            // substitute, poor and good averages.
                            CompetitionNiveauMoyenPro _niveauMoyen = CompetitionNiveauMoyen_SVC.RechercherCompetitionProNiveauMoyen(_comps[i].Reputation, _comps[i].Sexe);

                            GenererDesAgentsLibresPourLePays(_pays, _nb - _nb_agent_libre + 5, _niveauMoyen.Max_remplacant, _niveauMoyen.Max_mauvais, _niveauMoyen.Max_bon, _comps[i], _listeProfils, _listeCoiffures, _niveauMoyen.TailleMoyenne);
                        }
                    }

                }
            }
            catch (Exception erreur)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(erreur, $"{nomClasse} > {LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GenererDesAgentsLibresEnDebutDeSaison")}", Partie_Memoire.DateActuelle);
            }
            finally
            {
                Connexion_Bdd.CommiterTransaction(_transaction);
            }
        }

        public static void GenererDesAgentsLibresPourLePays(Pays pays, int nb_joueurs_a_creer, double moyenne_remplacant, double moyenne_merde, double moyenne_bon, CompetitionClub competition, List<ProfilJoueur> _listeProfils, List<Coiffure> _listeCoiffures, byte taille_moyenne)
        {
            try
            {
                // Towns come from all member countries of the country, while names come from the
                // country itself.
                List<Ville> _villes = Villes_SVC.RechercherToutesLesVillesDesPays(pays.PaysQuiComposent);

                List<string> _noms = Joueurs_DAO.rechercherListeNomAuHasard(pays.Id, competition.Sexe);
                List<string> _prenoms = Joueurs_DAO.rechercherListePrenomAuHasard(pays.Id, competition.Sexe);

                for (int a = 0; a < nb_joueurs_a_creer; a++)
                {
                    var _pays_qui_compose = pays.PaysQuiComposent;
                    int _id_pays = _pays_qui_compose[Partie_Memoire.random.Next(0, _pays_qui_compose.Count)];

                    RepartitionCouleurPeau _repartitionCouleur = Couleurs_Peau_SVC.RechercherLaRepartitionDesCouleursDePeauDuPays(pays.Id);

                    double moy = moyenne_remplacant;
                    // There is a 1 in 3 chance of the poor level. Otherwise there is a 1 in 4
                    // chance of the good level, which is 1 in 6 overall. The remaining half get
                    // the substitute level.
                    if (Partie_Memoire.random.Next(0, 3) == 1)
                    {
                        moy = moyenne_merde;
                    }
                    else if (Partie_Memoire.random.Next(0, 4) == 1)
                    {
                        moy = moyenne_bon;
                    }

                    // The level is drawn between moy - 0.5 and moy. These players are type 0 and
                    // age 25, use position 255 instead of one of positions 1 to 5, and take the
                    // competition's reputation and division.
                    List<Joueur> joueurs = new GenerationJoueur(competition.Sexe, (byte)0, (short)1, pays, (byte)255, taille_moyenne, Convert.ToSingle(moy - 0.5), Convert.ToSingle(moy), 25, 255, 0, 0, 7, (byte)competition.Reputation, (byte)competition.Division, _repartitionCouleur, _villes, _prenoms, _noms).GenererTousLesJoueurs(Partie_Memoire.DateActuelle, Partie_Memoire.random, _listeProfils, _listeCoiffures); //on les simule puis les ajoutes à la base de donnees

                    for (int b = 0; b < joueurs.Count; b++)
                    {
                        Joueurs_SVC.AjouterJoueur(joueurs[b]);
                    }
                }
            }
            catch (Exception erreur)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(erreur, $"{nomClasse} > {LibTRANSVERSE.Helper.MethodInfoHelper.GetCurrentMethod("GenererDesAgentsLibresPourLePays")}", Partie_Memoire.DateActuelle);
            }
        }
    }
}
