using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibLOCA;
using LibMETIER.Calendriers.ChampionnatV2;
using LibMETIER.Classements;
using LibMETIER.Equipes;
using LibMETIER.IHM;

namespace LibMETIER.Competitions.Phases
{
    /// <summary>
    /// One phase of a competition (row of STA_competition_phase) with its rule lists; the concrete
    /// behaviour lives in the LibSVC phase classes chosen from <c>type_phase</c>.
    /// </summary>
    public class PhaseCompetition
    {
        protected int _id;
        protected int _idCompetition;
        protected byte _ordre;
        protected byte _type;
        protected byte _typeClassement;
        protected byte _provenanceEquipes;
        protected byte _typeDateDebut;
        protected int _dateDebut;
        protected byte _ecartMatchs;
        protected byte _nombreMatchs;
        protected byte _nombreGroupes;
        protected byte _nombreEquipeParGroupe;
        protected int _nombreEquipesTotal;
        protected byte _nombreEquipesQualifieesParGroupe;
        protected string nom_phase = string.Empty;
        protected string description_phase = string.Empty;
        protected List<CompetitionBracket> _listeBrackets = new List<CompetitionBracket>();
        protected List<CompetitionJourDeMatch> _listeJoursDeMatch = new List<CompetitionJourDeMatch>();
        protected List<CompetitionCoupure> _listeCoupures = new List<CompetitionCoupure>();
        protected List<CompetitionNomTour> _listeNomsTours = new List<CompetitionNomTour>();
        protected List<EndMeetingNationalTeam> _listEndMeetingNationalTeam = new List<EndMeetingNationalTeam>();

        /// <summary>Reads a row of STA_competition_phase (columns read by name).</summary>
        public PhaseCompetition(SQLiteDataReader r)
        {
            _id = Convert.ToInt32(r["id"]);
            _idCompetition = Convert.ToInt32(r["id_competition"]);
            _ordre = Convert.ToByte(r["ordre"]);
            _type = Convert.ToByte(r["type_phase"]);
            _typeClassement = Convert.ToByte(r["type_classement"]);
            _provenanceEquipes = Convert.ToByte(r["provenance_equipes"]);
            _typeDateDebut = Convert.ToByte(r["type_date_debut"]);
            _dateDebut = Convert.ToInt32(r["date_debut"]);
            _ecartMatchs = Convert.ToByte(r["ecart_matchs"]);
            _nombreMatchs = Convert.ToByte(r["nombre_matchs"]);
            _nombreGroupes = Convert.ToByte(r["nombre_groupes"]);
            _nombreEquipeParGroupe = Convert.ToByte(r["nombre_equipes_par_groupe"]);
            _nombreEquipesTotal = Convert.ToInt32(r["nombre_equipes_total"]);
            _nombreEquipesQualifieesParGroupe = Convert.ToByte(r["nombre_equipes_qualifiees_par_groupe"]);
            NumeroDepartGroupes = Convert.ToByte(r["numero_depart_groupes"]);
            TypeNommageGroupes = Convert.ToByte(r["type_nommage_groupes"]);
            TypeRepartition = Convert.ToByte(r["type_repartition"]);
            TypeGroupe = Convert.ToByte(r["type_groupe"]);
            ReportClassementDeLaPhasePrecedente = Convert.ToByte(r["report_classement"]);
            IsActive = Convert.ToBoolean(r["is_active"]);
            nom_phase = r["nom_phase"] == DBNull.Value ? string.Empty : Convert.ToString(r["nom_phase"]);
            description_phase = r["description_phase"] == DBNull.Value ? string.Empty : Convert.ToString(r["description_phase"]);
            RecompensesDeLaJourneeAnnulees = Convert.ToBoolean(r["recompenses_journee_annulees"]);
            RecompensesDeLaSemaineAnnulees = Convert.ToBoolean(r["recompenses_semaine_annulees"]);
            RecompensesDuMoisAnnulees = Convert.ToBoolean(r["recompenses_mois_annulees"]);
            TypeMVPPhase = Convert.ToByte(r["type_mvp_phase"]);
            PrioriteDesMatchs = Convert.ToByte(r["priorite_matchs"]);
            EstCeQueLaPhaseAuthorizeLesSelectionsNationales = Convert.ToBoolean(r["autorise_selections_nationales"]);
        }

        /// <summary>Copy of the settings and rule lists of another phase (the lists are new lists).</summary>
        public PhaseCompetition(PhaseCompetition phase)
        {
            _id = phase._id;
            _idCompetition = phase._idCompetition;
            _ordre = phase._ordre;
            _type = phase._type;
            _typeClassement = phase._typeClassement;
            _provenanceEquipes = phase._provenanceEquipes;
            _typeDateDebut = phase._typeDateDebut;
            _dateDebut = phase._dateDebut;
            _ecartMatchs = phase._ecartMatchs;
            _nombreMatchs = phase._nombreMatchs;
            _nombreGroupes = phase._nombreGroupes;
            _nombreEquipeParGroupe = phase._nombreEquipeParGroupe;
            _nombreEquipesTotal = phase._nombreEquipesTotal;
            _nombreEquipesQualifieesParGroupe = phase._nombreEquipesQualifieesParGroupe;
            nom_phase = phase.nom_phase;
            description_phase = phase.description_phase;
            NumeroDepartGroupes = phase.NumeroDepartGroupes;
            TypeNommageGroupes = phase.TypeNommageGroupes;
            TypeRepartition = phase.TypeRepartition;
            TypeGroupe = phase.TypeGroupe;
            ReportClassementDeLaPhasePrecedente = phase.ReportClassementDeLaPhasePrecedente;
            IsActive = phase.IsActive;
            IdTeamHosting = phase.IdTeamHosting;
            RecompensesDeLaJourneeAnnulees = phase.RecompensesDeLaJourneeAnnulees;
            RecompensesDeLaSemaineAnnulees = phase.RecompensesDeLaSemaineAnnulees;
            RecompensesDuMoisAnnulees = phase.RecompensesDuMoisAnnulees;
            TypeMVPPhase = phase.TypeMVPPhase;
            PrioriteDesMatchs = phase.PrioriteDesMatchs;
            EstCeQueLaPhaseAuthorizeLesSelectionsNationales = phase.EstCeQueLaPhaseAuthorizeLesSelectionsNationales;
            _listeBrackets = new List<CompetitionBracket>(phase._listeBrackets);
            _listeJoursDeMatch = new List<CompetitionJourDeMatch>(phase._listeJoursDeMatch);
            _listeCoupures = new List<CompetitionCoupure>(phase._listeCoupures);
            _listeNomsTours = new List<CompetitionNomTour>(phase._listeNomsTours);
            _listEndMeetingNationalTeam = new List<EndMeetingNationalTeam>(phase._listEndMeetingNationalTeam);
            ListeEquipesQualifiees = new List<CompetitionEquipeQualifiee>(phase.ListeEquipesQualifiees);
            ListePhasesConcurrentes = new List<PhaseConcurrenteInterdite>(phase.ListePhasesConcurrentes);
            ListeCompetitionsAAttendre = new List<CompetitionAAttendre>(phase.ListeCompetitionsAAttendre);
            ListSchedulesToGenerateAtTheEnd = new List<ScheduleToGenerateAtTheEnd>(phase.ListSchedulesToGenerateAtTheEnd);
            ListStartMeetingNationalTeam = new List<StartMeetingNationalTeam>(phase.ListStartMeetingNationalTeam);
            ArenasToUse = new List<ArenaToUse>(phase.ArenasToUse);
        }

        /// <summary>Phase built from its settings (editor); it starts active with empty rule lists.</summary>
        protected PhaseCompetition(int id, int id_competition, byte ordre, byte provenance_equipes, byte ecart_matchs,
            int date_debut, byte type_date_debut, byte type_repartition, byte type, byte nombre_matchs,
            byte nombre_equipe_total, byte type_classement)
        {
            _id = id;
            _idCompetition = id_competition;
            _ordre = ordre;
            _provenanceEquipes = provenance_equipes;
            _ecartMatchs = ecart_matchs;
            _dateDebut = date_debut;
            _typeDateDebut = type_date_debut;
            TypeRepartition = type_repartition;
            _type = type;
            _nombreMatchs = nombre_matchs;
            _nombreEquipesTotal = nombre_equipe_total;
            _typeClassement = type_classement;
            TypeGroupe = type_classement;
            _nombreGroupes = 1;
            IsActive = true;
        }

        public int Id { get => _id; set => _id = value; }
        public int IdCompetition { get => _idCompetition; set => _idCompetition = value; }
        public byte Ordre { get => _ordre; set => _ordre = value; }
        public bool IsActive { get; set; }
        /// <summary>Phase format (Calendrier_CONSTANTES.TypePhase values).</summary>
        public byte Type { get => _type; set => _type = value; }
        public TypeClassement TypeClassement { get => _typeClassement; set => _typeClassement = value; }
        public byte TypeGroupe { get; set; }
        /// <summary>How teams are spread (TypesRepartitionPhase / Calendrier_CONSTANTES.RepartitionCompetition values).</summary>
        public byte TypeRepartition { get; set; }
        public TypeDateDebut TypeDateDebut { get => _typeDateDebut; set => _typeDateDebut = value; }
        /// <summary>Start date in seconds, or a number of days when the start is indexed on today.</summary>
        public int DateDebut { get => _dateDebut; set => _dateDebut = value; }
        public byte ProvenanceEquipes { get => _provenanceEquipes; set => _provenanceEquipes = value; }
        public byte EcartMatchs { get => _ecartMatchs; set => _ecartMatchs = value; }
        public byte NombreMatchs { get => _nombreMatchs; set => _nombreMatchs = value; }
        public int NombreEquipesTotal { get => _nombreEquipesTotal; set => _nombreEquipesTotal = value; }
        public byte NombreGroupes { get => _nombreGroupes; set => _nombreGroupes = value; }
        public byte NombreEquipesParGroupe { get => _nombreEquipeParGroupe; set => _nombreEquipeParGroupe = value; }
        public byte NumeroDepartGroupes { get; set; }
        public byte NombreEquipesQualifieesParGroupe { get => _nombreEquipesQualifieesParGroupe; set => _nombreEquipesQualifieesParGroupe = value; }
        /// <summary>Group naming style (EnumNomGroupe values).</summary>
        public byte TypeNommageGroupes { get; set; }
        /// <summary>REPORT_CLASSEMENT value: whether standings carry over from the previous phase.</summary>
        public byte ReportClassementDeLaPhasePrecedente { get; set; }
        /// <summary>National team hosting the phase (international tournaments), 0 if none.</summary>
        public int IdTeamHosting { get; set; }
        public bool RecompensesDeLaJourneeAnnulees { get; set; }
        public bool RecompensesDeLaSemaineAnnulees { get; set; }
        public bool RecompensesDuMoisAnnulees { get; set; }
        /// <summary>How the MVP of the phase is awarded (0 none, 1 one for all, 2 one per conference, 40 national and foreign).</summary>
        public byte TypeMVPPhase { get; set; }
        /// <summary>Rank of the phase's games when two games of a team fall on the same day: the lower one is moved.</summary>
        public byte PrioriteDesMatchs { get; set; }
        /// <summary>False when the clubs keep their players during the phase (no national-team call-up).</summary>
        public bool EstCeQueLaPhaseAuthorizeLesSelectionsNationales { get; set; } = true;
        /// <summary>True once TerminerPhase has run.</summary>
        public bool EstTerminee { get; private set; }

        /// <summary>Individual awards are generated for this phase unless all of them are cancelled.</summary>
        public bool AuMoinsUneRecompenseAGenerer
            => !(RecompensesDeLaJourneeAnnulees && RecompensesDeLaSemaineAnnulees && RecompensesDuMoisAnnulees);

        public List<CompetitionBracket> ListeBrackets { get => _listeBrackets; set => _listeBrackets = value; }
        public List<CompetitionEquipeQualifiee> ListeEquipesQualifiees { get; set; } = new List<CompetitionEquipeQualifiee>();
        public List<PhaseConcurrenteInterdite> ListePhasesConcurrentes { get; set; } = new List<PhaseConcurrenteInterdite>();
        public List<CompetitionAAttendre> ListeCompetitionsAAttendre { get; set; } = new List<CompetitionAAttendre>();
        public List<ScheduleToGenerateAtTheEnd> ListSchedulesToGenerateAtTheEnd { get; set; } = new List<ScheduleToGenerateAtTheEnd>();
        public List<StartMeetingNationalTeam> ListStartMeetingNationalTeam { get; set; } = new List<StartMeetingNationalTeam>();
        public List<EndMeetingNationalTeam> ListEndMeetingNationalTeam => _listEndMeetingNationalTeam;
        public List<ArenaToUse> ArenasToUse { get; set; } = new List<ArenaToUse>();


        public void AjouterPhaseConcurrente(PhaseConcurrenteInterdite phase) => ListePhasesConcurrentes.Add(phase);
        public void AjouterNomTour(CompetitionNomTour nom) => _listeNomsTours.Add(nom);
        public void AjouterCompetitionAAttendre(CompetitionAAttendre attente) => ListeCompetitionsAAttendre.Add(attente);
        public void AjouterEquipeQualifiee(CompetitionEquipeQualifiee equipe) => ListeEquipesQualifiees.Add(equipe);
        public void AjouterUnBracket(CompetitionBracket bracket) => _listeBrackets.Add(bracket);
        public void AjouterUneCoupure(CompetitionCoupure coupure) => _listeCoupures.Add(coupure);
        public void AjouterUnJourDeMatch(CompetitionJourDeMatch jour) => _listeJoursDeMatch.Add(jour);
        public void AddScheduleToGenerate(ScheduleToGenerateAtTheEnd schedule) => ListSchedulesToGenerateAtTheEnd.Add(schedule);
        public void AddStartMeetingNationalTeam(StartMeetingNationalTeam meeting) => ListStartMeetingNationalTeam.Add(meeting);
        public void AddEndMeetingNationalTeam(EndMeetingNationalTeam meeting) => _listEndMeetingNationalTeam.Add(meeting);

        /// <summary>Adds the given arenas as venues of the group idGroupe (0 = every group).</summary>
        public void AddArenasToUse(List<int> idsArenes, int idGroupe)
        {
            foreach (int idArene in idsArenes)
                ArenasToUse.Add(new ArenaToUse { IdArena = idArene, IdGroup = idGroupe });
        }

        /// <summary>
        /// Keeps only usable match-day rules (weekday 0-6, week number 0-53), one per round/game/matchday,
        /// ordered by round, game and matchday.
        /// </summary>
        public void VerifierlesJoursDeMatchs()
        {
            _listeJoursDeMatch = _listeJoursDeMatch
                .Where(u => (int)u.JourDeLaSemaine >= 0 && (int)u.JourDeLaSemaine <= 6 && u.WeekNumber >= 0 && u.WeekNumber <= 53)
                .GroupBy(u => new { u.Tour, u.NumeroMatch, u.Journee })
                .Select(g => g.First())
                .OrderBy(u => u.Tour).ThenBy(u => u.NumeroMatch).ThenBy(u => u.Journee)
                .ToList();
        }

        public CompetitionAAttendre RechercherLaCompetitionAAttendreDepuisId(int idAttente)
            => ListeCompetitionsAAttendre.FirstOrDefault(u => u.Id == idAttente);

        public CompetitionNomTour RechercherNomDuTour(byte tour)
            => _listeNomsTours.FirstOrDefault(u => u.Tour == tour);



        /// <summary>
        /// Match-day rule of a league matchday (journee), or null when the matchday has none.
        /// </summary>
        public CompetitionJourDeMatch RechercherLeJourAuquelSeDisputeLeMatch(int numeroMatch, int groupe, int conference, int journee, DayOfWeek jourParDefaut)
        {
            return _listeJoursDeMatch.FirstOrDefault(u => u.Journee == journee && (u.NumeroMatch == 0 || u.NumeroMatch == numeroMatch));
        }

        /// <summary>
        /// Weekday on which game numeroMatch of a knockout round is played: the rule of that round and
        /// game, else the rule of the round, else jourParDefaut.
        /// </summary>
        public DayOfWeek RechercherLeJourAuquelSeDisputeLeMatch(int numeroMatch, int groupe, int conference, byte tour, DayOfWeek jourParDefaut)
        {
            var regle = _listeJoursDeMatch.FirstOrDefault(u => u.Tour == tour && u.NumeroMatch == numeroMatch)
                        ?? _listeJoursDeMatch.FirstOrDefault(u => u.Tour == tour && u.NumeroMatch == 0);
            return regle != null ? regle.JourDeLaSemaine : jourParDefaut;
        }

        /// <summary>
        /// Date of the next game: ecart days later (at least one), moved past any break (coupure) of the
        /// season that starts in annee. numeroMatch and tour are the game just dated.
        /// </summary>
        public DateTime RechercherLaProchaineDate(DateTime date, int numeroMatch, short annee, byte tour, int ecart)
        {
            var prochaine = date.AddDays(Math.Max(1, ecart));
            bool deplace = true;
            // Breaks can follow each other, so loop until the date is in none of them.
            while (deplace)
            {
                deplace = false;
                foreach (var coupure in _listeCoupures)
                {
                    var debut = coupure.DateDebutDansLaSaison(annee);
                    var fin = coupure.DateFinDansLaSaison(annee);
                    if (prochaine.Date >= debut && prochaine.Date <= fin)
                    {
                        prochaine = new DateTime(fin.Year, fin.Month, fin.Day, prochaine.Hour, prochaine.Minute, prochaine.Second).AddDays(1);
                        deplace = true;
                    }
                }
            }
            return prochaine;
        }

        /// <summary>Start date of the phase in the season of year; by default the competition's start date that year, never before tomorrow.</summary>
        protected virtual DateTime RechercherDateDebutPhase(Competition competition, short year)
        {
            var debut = competition.Regles.DateDebutChampionnat;
            var retour = new DateTime(year, debut.Month, debut.Day);
            var demain = LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.AddDays(1);
            return retour < demain ? demain : retour;
        }



        /// <summary>Marks the phase as finished.</summary>
        public virtual void TerminerPhase()
        {
            EstTerminee = true;
        }

        /// <summary>Schedules the phase. A plain phase has no format, so nothing is scheduled and a warning is logged.</summary>
        public virtual void CreerCalendrierPhase(Competition competition)
        {
            LibTRANSVERSE.Helper.Monitoring.Warning("Phase " + _id + " of type " + _type + " has no schedule builder", "CreerCalendrierPhase", null);
        }

        /// <summary>Builds the next knockout round. A plain phase has no rounds, so a warning is logged.</summary>
        public virtual void CreerCalendrierTourSuivant(Competition competition, byte tour_termine, int id_conference)
        {
            LibTRANSVERSE.Helper.Monitoring.Warning("Phase " + _id + " of type " + _type + " has no round after " + tour_termine, "CreerCalendrierTourSuivant", null);
        }

        /// <summary>Teams entering the phase; by default the teams already qualified.</summary>
        public virtual List<int> RechercherLesEquipesQualifieesAuDebut(Competition competition, List<int> _listeEquipesDejaQualifiees, short annee)
        {
            return _listeEquipesDejaQualifiees == null ? new List<int>() : new List<int>(_listeEquipesDejaQualifiees);
        }

        /// <summary>
        /// Starting teams that come from the given qualification entries only: the phase's own entries are
        /// swapped for them during the search.
        /// </summary>
        public List<int> RechercherLesEquipesQualifieesAuDebut(Competition competition, List<int> _listeEquipesDejaQualifiees, short annee, List<CompetitionEquipeQualifiee> entrees)
        {
            var propres = ListeEquipesQualifiees;
            ListeEquipesQualifiees = entrees;
            try
            {
                return RechercherLesEquipesQualifieesAuDebut(competition, _listeEquipesDejaQualifiees, annee);
            }
            finally
            {
                ListeEquipesQualifiees = propres;
            }
        }

        /// <summary>Final order of the phase's teams; by default the given order.</summary>
        public virtual List<int> RetournerLeClassementFinalDeLaPhase(List<int> classement)
        {
            return classement;
        }

        /// <summary>Standings of the phase (per conference / group); a plain phase keeps none.</summary>
        public virtual List<Classement> RechercherLeClassementDeLaPhase(int id_conference, int groupe)
        {
            return new List<Classement>();
        }

        /// <summary>Teams qualified at the end, one list per group: the first NombreEquipesQualifieesParGroupe of each group's standings.</summary>
        public virtual List<List<int>> RechercherLesEquipesQualifieesALaFin(Competition competition)
        {
            var retour = new List<List<int>>();
            int premier = _nombreGroupes > 1 ? NumeroDepartGroupes : 0;
            for (int groupe = premier; groupe < premier + Math.Max((byte)1, _nombreGroupes); groupe++)
            {
                retour.Add(RechercherLeClassementDeLaPhase(0, groupe).OrderBy(u => u.Position)
                    .Take(_nombreEquipesQualifieesParGroupe).Select(u => u.IdEquipe).ToList());
            }
            return retour;
        }

        /// <summary>Where the team stands in the phase, as a text; by default the phase name.</summary>
        public virtual TupleSituationTeamInCompetition RetournerLaSituationDeLEquipe(Equipe equipe, short annee, bool equipe_eliminee = false, bool afficher_nom_phase = true)
        {
            return new TupleSituationTeamInCompetition(null, afficher_nom_phase ? NomPhase : string.Empty);
        }

        /// <summary>Whether the team takes part in the phase: by default, whether it is among the starting teams.</summary>
        public virtual bool EstCeQueLEquipeEstEnLicePourCettePhase(Equipe equipe, Competition competition)
        {
            return RechercherLesEquipesQualifieesAuDebut(competition, new List<int>(), (short)LibMEMOIRE.Partie.Partie_Memoire.DateActuelle.Year)
                .Contains(equipe.IdEquipe);
        }

        /// <summary>Nobody is knocked out during a ranking phase; knockout phases override this.</summary>
        public virtual bool EstCeQueLEquipeEstElimineeDeLaPhase(Equipe equipe, Competition competition)
        {
            return false;
        }

        /// <summary>Number of matchdays: every team meets every other NombreMatchs times.</summary>
        public virtual int RechercherLeNombreDeJourneesTotalesDansLaPhase()
        {
            int equipes = _nombreEquipeParGroupe > 0 ? _nombreEquipeParGroupe : _nombreEquipesTotal;
            return _nombreMatchs * (equipes % 2 == 0 ? equipes - 1 : equipes);
        }

        /// <summary>Localised name of a knockout round, from the phase's round names.</summary>
        public virtual string RechercherNomDuTourDePlayoff(byte tour)
        {
            var nom = RechercherNomDuTour(tour);
            return nom != null ? Localisation.GetStringFromResources(nom.CleLocalisation) : tour.ToString();
        }

        public virtual string DescriptionOrganisateurs(Competition competition, short annee)
        {
            return string.Empty;
        }

        public virtual string NomPhase => nom_phase.Length > 0 ? Localisation.GetStringFromResources(nom_phase) : string.Empty;
        public virtual string DescriptionPhase => description_phase.Length > 0 ? Localisation.GetStringFromResources(description_phase) : string.Empty;
        public virtual string DescriptionFormat => string.Empty;
        public virtual string DescriptionQualificationDebut => string.Empty;
        public virtual string DescriptionQualificationFin => string.Empty;
        public virtual string DescriptionRelegationsPromotions => string.Empty;

        public virtual string DescriptionQualificationDebutDetaillee(ref List<LinkSentence> liens) => DescriptionQualificationDebut;
        public virtual string DescriptionQualificationFinDetaillee(ref List<LinkSentence> liens) => DescriptionQualificationFin;
        public virtual string DescriptionRelegationsPromotionsDetaillee(ref List<LinkSentence> liens) => DescriptionRelegationsPromotions;

    }
}
