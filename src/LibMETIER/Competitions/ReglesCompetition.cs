using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibMETIER.Calendrier;
using LibMETIER.Classements;
using LibMETIER.Competitions.Phases;
using LibMETIER.Competitions.Regles;

namespace LibMETIER.Competitions
{
    /// <summary>
    /// Rules of a competition: match rules and quotas (columns of the competition row), its phases, and the
    /// rule tables loaded by Charger (promotions/relegations, protected teams, imposed final places, awards).
    /// </summary>
    public class ReglesCompetition
    {
        /// <summary>Default rules (friendlies): 4 quarters of 10 minutes, 5 fouls, 2/1 points.</summary>
        public ReglesCompetition()
        {
            NbQuartTemps = 4;
            QuartTempsDuree = 10;
            Faute_max = 5;
            NombrePointsVictoire = 2;
            NombrePointsDefaite = 1;
            UsaMax = 100;
            EtrangerMax = 100;
            AgeMinEspoirs = 18;
            AgeMaxEspoirs = 22;
            NombreDeJoueursAutorises = 12;
            DureeMinPigistesMedicauxEnSemaines = 255;
            DateDebutChampionnat = new DateTime(DateTime.Now.Year, 9, 1);
        }

        /// <summary>Reads the rule columns of a competition row (DYN_championnat / DYN_championnat_international).</summary>
        public ReglesCompetition(SQLiteDataReader r)
        {
            NbQuartTemps = Convert.ToByte(r["nb_quart_temps"]);
            QuartTempsDuree = Convert.ToByte(r["quart_temps_duree"]);
            Faute_max = Convert.ToByte(r["faute_max"]);
            NombrePointsVictoire = Convert.ToByte(r["points_victoire"]);
            NombrePointsDefaite = Convert.ToByte(r["points_defaite"]);
            UsaMax = Convert.ToByte(r["usa_max"]);
            EtrangerMax = Convert.ToByte(r["etranger_max"]);
            AgeMinEspoirs = Convert.ToByte(r["age_min_espoirs"]);
            AgeMaxEspoirs = Convert.ToByte(r["age_max_espoirs"]);
            NombreDeJoueursAutorises = Convert.ToByte(r["nombre_joueurs_autorises"]);
            AUnCursus = Convert.ToBoolean(r["a_un_cursus"]);
            NombreAnneesMaxCursus = Convert.ToByte(r["nombre_annees_max_cursus"]);
            NationaliteJoueursNationaux = Convert.ToInt32(r["nationalite_joueurs_nationaux"]);
            DureeMinPigistesMedicauxEnSemaines = Convert.ToByte(r["duree_min_pigistes_medicaux"]);
            ScheduleOverSeveralYears = Convert.ToBoolean(r["schedule_over_several_years"]);
            DateDebutChampionnat = Dates.DateMetier.RechercherDateDepuisSecondes(Convert.ToInt32(r["date_debut"]));
        }

        public int IdCompetition { get; set; }
        public byte NbQuartTemps { get; set; }
        /// <summary>Length of a quarter in minutes.</summary>
        public byte QuartTempsDuree { get; set; }
        public byte Faute_max { get; set; }
        public byte NombrePointsVictoire { get; set; }
        public byte NombrePointsDefaite { get; set; }
        /// <summary>Maximum US players per team, 100 = no limit.</summary>
        public byte UsaMax { get; set; }
        /// <summary>Maximum foreign players per team, 100 = no limit.</summary>
        public byte EtrangerMax { get; set; }
        public byte AgeMinEspoirs { get; set; }
        public byte AgeMaxEspoirs { get; set; }
        public byte NombreDeJoueursAutorises { get; set; }
        /// <summary>Players follow a schooling cursus (college leagues).</summary>
        public bool AUnCursus { get; set; }
        public byte NombreAnneesMaxCursus { get; set; }
        /// <summary>Country whose players count as nationals, 0 = the league's country.</summary>
        public int NationaliteJoueursNationaux { get; set; }
        /// <summary>Minimum length of a medical-joker contract, 255 = none allowed.</summary>
        public byte DureeMinPigistesMedicauxEnSemaines { get; set; }
        public bool ScheduleOverSeveralYears { get; set; }
        /// <summary>Referees of a played match (the match engine keeps it within 2-3).</summary>
        public byte NombreArbitres { get; set; } = 3;
        public DateTime DateDebutChampionnat { get; set; }

        public List<PhaseCompetition> ListePhases { get; set; } = new List<PhaseCompetition>();
        /// <summary>Inactive phases, kept so that old results can still be read.</summary>
        public List<PhaseCompetition> ListeAnciennesPhases { get; set; } = new List<PhaseCompetition>();
        public List<CompetitionRelegationPromotion> ListeRelegationsPromotions { get; set; } = new List<CompetitionRelegationPromotion>();
        public List<CompetitionEquipeNonRelegable> ListeEquipesNonRelegables { get; set; } = new List<CompetitionEquipeNonRelegable>();
        public List<ClassementFinalImpose> ListeClassementsFinauxImposes { get; set; } = new List<ClassementFinalImpose>();
        public List<PeriodeRecrutementTheorique> ListePeriodesRecrutementTheoriques { get; set; } = new List<PeriodeRecrutementTheorique>();
        public List<PeriodeRecrutement> ListePeriodesRecrutement { get; set; } = new List<PeriodeRecrutement>();
        public CompetitionInformationsRecompenses InformationsRecompenses { get; set; } = new CompetitionInformationsRecompenses();

        /// <summary>Number of relegation places.</summary>
        public int RelegueNb => RechercherRelegations().Count;

        /// <summary>
        /// Loads the rule tables of the competition: STA_competition_relegation_promotion,
        /// STA_competition_equipe_non_relegable, STA_competition_classement_final_impose and
        /// STA_competition_informations_recompenses.
        /// </summary>
        public void Charger(SQLiteConnection connexion)
        {
            ListeRelegationsPromotions = Lire(connexion, "STA_competition_relegation_promotion", r => new CompetitionRelegationPromotion(r));
            ListeEquipesNonRelegables = Lire(connexion, "STA_competition_equipe_non_relegable", r => new CompetitionEquipeNonRelegable(r));
            ListeClassementsFinauxImposes = Lire(connexion, "STA_competition_classement_final_impose", r => new ClassementFinalImpose(r));
            InformationsRecompenses = Lire(connexion, "STA_competition_informations_recompenses", r => new CompetitionInformationsRecompenses(r))
                .FirstOrDefault() ?? new CompetitionInformationsRecompenses();
        }

        private List<T> Lire<T>(SQLiteConnection connexion, string table, Func<SQLiteDataReader, T> creer)
        {
            var retour = new List<T>();
            using (var commande = new SQLiteCommand("SELECT * FROM " + table + " WHERE id_competition=@id", connexion))
            {
                commande.Parameters.Add(new SQLiteParameter("@id") { Value = IdCompetition, DbType = System.Data.DbType.Int32 });
                using (var lecteur = commande.ExecuteReader())
                {
                    while (lecteur.Read())
                        retour.Add(creer(lecteur));
                }
            }
            return retour;
        }

        public PhaseCompetition RechercherPhaseDepuisIndex(byte ordre) => ListePhases.FirstOrDefault(u => u.Ordre == ordre);

        /// <summary>Phase by id among the current phases, and among the old ones too when avecAnciennes is set.</summary>
        public PhaseCompetition RechercherPhaseDepuisId(int id, bool avecAnciennes = false)
        {
            return ListePhases.FirstOrDefault(u => u.Id == id)
                   ?? (avecAnciennes ? ListeAnciennesPhases.FirstOrDefault(u => u.Id == id) : null);
        }

        public List<CompetitionRelegationPromotion> RechercherPromotions()
            => ListeRelegationsPromotions.Where(u => u.Type == (byte)TypeRelegationPromotion.Promotion).ToList();

        public List<CompetitionRelegationPromotion> RechercherRelegations()
            => ListeRelegationsPromotions.Where(u => u.Type == (byte)TypeRelegationPromotion.Relegation).ToList();

        /// <summary>Whether a promotion rule of phase ordrePhase (and of the conference / group when given) targets the position.</summary>
        public bool EstCeQueCettePositionEstPromue(byte ordrePhase, int nbEquipes, short position, int groupe = 0, int idConference = 0)
            => EstCeQueCettePositionEstVisee(RechercherPromotions(), ordrePhase, nbEquipes, position, idConference, groupe);

        /// <summary>Whether a relegation rule of phase ordrePhase (and of the conference / group when given) targets the position.</summary>
        public bool EstCeQueCettePositionEstReleguee(byte ordrePhase, int nbEquipes, short position, int groupe = 0, int idConference = 0)
            => EstCeQueCettePositionEstVisee(RechercherRelegations(), ordrePhase, nbEquipes, position, idConference, groupe);

        private static bool EstCeQueCettePositionEstVisee(List<CompetitionRelegationPromotion> regles, byte ordrePhase, int nbEquipes,
            short position, int idConference, int groupe)
        {
            return regles.Any(u => u.OrdrePhase == ordrePhase
                                   && (idConference == 0 || u.IdConference == 0 || u.IdConference == idConference)
                                   && (groupe == 0 || u.Groupe == 0 || u.Groupe == groupe)
                                   && u.RechercherPosition(nbEquipes, 0) == position);
        }

        /// <summary>Protection rule of a team against promotion/relegation, null if it has none.</summary>
        public CompetitionEquipeNonRelegable RechercherEquipeQuiNePeutPasDescendreOuMonter(int idEquipe)
            => ListeEquipesNonRelegables.FirstOrDefault(u => u.IdEquipe == idEquipe);

        /// <summary>Whether the team may move in direction type (TypeRelegationPromotion value).</summary>
        public bool EstCeQueLEquipePeutMonterOuDescendre(int idEquipe, byte type)
        {
            var regle = RechercherEquipeQuiNePeutPasDescendreOuMonter(idEquipe);
            return regle == null || regle.EstCeQueLEquipePeutMonterOuDescendre(type);
        }

        /// <summary>Transfer window open (negotiations started, not closed) on the date, null if none.</summary>
        public PeriodeRecrutement RechercherPeriodeEnCours(DateTime date)
            => ListePeriodesRecrutement.FirstOrDefault(u => u.DateDebutNegociations <= date && date <= u.DateFin);
    }
}
