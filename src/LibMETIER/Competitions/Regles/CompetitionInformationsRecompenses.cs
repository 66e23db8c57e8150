/*
 * Holds one competition's settings for the match-day, week, month, phase and year awards, as bytes
 * plus localisation keys. The values are read column by column from one SQLite row, or left at
 * their defaults when the competition has no row. With the parameterless constructor every type
 * and count stays 0, so each AuMoinsUne… property reports nothing to generate. Those properties
 * fold the award-type and team-size bytes of one period into a single yes/no test.
 */
using System;
using System.Data.SQLite;

namespace LibMETIER.Competitions.Regles
{
    /// <summary>
    /// Which individual awards a competition hands out and how (table STA_competition_informations_recompenses,
    /// one row per competition). A Type* of 0 means the award is not given; Nombre5* is the size of the
    /// "team of the period" (0 = none).
    /// </summary>
    public class CompetitionInformationsRecompenses
    {
        /// <summary>No award at all (competition without a row).</summary>
        public CompetitionInformationsRecompenses()
        {
            // Only this byte differs from the 0 defaults: 255, the same value as
            // PhasesTypeCompetition.EN_FIN_DE_SAISON.
            OrdrePhaseGenererRecompensesAnnuelles = 255;
        }

        /// <summary>
        /// Every column must exist and the byte columns must hold non-NULL values from 0 to 255.
        /// Convert.ToByte throws InvalidCastException on DBNull and OverflowException on larger
        /// numbers, so one bad column aborts the whole object.
        /// </summary>
        public CompetitionInformationsRecompenses(SQLiteDataReader r)
        {
            TypeRecompenseMVPJournee = Convert.ToByte(r["type_recompense_mvp_journee"]);
            TypeRepartitionMVPJournee = Convert.ToByte(r["type_repartition_mvp_journee"]);
            Type5AGenererJournee = Convert.ToByte(r["type5a_generer_journee"]);
            Nombre5AGenererJournee = Convert.ToByte(r["nombre5a_generer_journee"]);
            TypeRecompenseMVPSemaine = Convert.ToByte(r["type_recompense_mvp_semaine"]);
            TypeRepartitionMVPSemaine = Convert.ToByte(r["type_repartition_mvp_semaine"]);
            Type5AGenererSemaine = Convert.ToByte(r["type5a_generer_semaine"]);
            Nombre5AGenererSemaine = Convert.ToByte(r["nombre5a_generer_semaine"]);
            TypeRepartitionMVPMois = Convert.ToByte(r["type_repartition_mvp_mois"]);
            TypeRecompenseJeuneMois = Convert.ToByte(r["type_recompense_jeune_mois"]);
            TypeRepartitionMVPJeuneMois = Convert.ToByte(r["type_repartition_mvp_jeune_mois"]);
            Type5AGenererMois = Convert.ToByte(r["type5a_generer_mois"]);
            Nombre5AGenererMois = Convert.ToByte(r["nombre5a_generer_mois"]);
            TypeRecompenseMVPPhase = Convert.ToByte(r["type_recompense_mvp_phase"]);
            TypeRecompenseMVPAnnee = Convert.ToByte(r["type_recompense_mvp_annee"]);
            TypeRepartitionMVPAnnee = Convert.ToByte(r["type_repartition_mvp_annee"]);
            TypeRecompenseJeuneAnnee = Convert.ToByte(r["type_recompense_jeune_annee"]);
            TypeRepartitionMVPJeuneAnnee = Convert.ToByte(r["type_repartition_mvp_jeune_annee"]);
            TypeRecompenseDefenseurAnnee = Convert.ToByte(r["type_recompense_defenseur_annee"]);
            TypeRepartitionDefenseurAnnee = Convert.ToByte(r["type_repartition_defenseur_annee"]);
            TypeRecompense6EmeHommeAnnee = Convert.ToByte(r["type_recompense6eme_homme_annee"]);
            TypeRepartition6emeHommeAnnee = Convert.ToByte(r["type_repartition6eme_homme_annee"]);
            TypeRecompenseCoachAnnee = Convert.ToByte(r["type_recompense_coach_annee"]);
            Type5AGenererAnnee = Convert.ToByte(r["type5a_generer_annee"]);
            Nombre5AGenererAnnee = Convert.ToByte(r["nombre5a_generer_annee"]);
            Type5JeuneAGenererAnnee = Convert.ToByte(r["type5jeune_a_generer_annee"]);
            Nombre5JeuneAGenererAnnee = Convert.ToByte(r["nombre5jeune_a_generer_annee"]);
            TypeChoixJeune = Convert.ToByte(r["type_choix_jeune"]);
            AgeMaxJeune = Convert.ToByte(r["age_max_jeune"]);
            OrdrePhaseGenererRecompensesAnnuelles = Convert.ToByte(r["ordre_phase_generer_recompenses_annuelles"]);
            // Convert.ToString turns a NULL column into an empty string, so a missing key lands on
            // the same "empty = generic" meaning as the initializers these assignments overwrite.
            CleLocaMVPAnnee = Convert.ToString(r["cle_loca_mvp_annee"]);
            CleLocaJeuneAnnee = Convert.ToString(r["cle_loca_jeune_annee"]);
            CleLoca6emeHommeAnnee = Convert.ToString(r["cle_loca6eme_homme_annee"]);
            CleLocaDefenseurAnnee = Convert.ToString(r["cle_loca_defenseur_annee"]);
            CleLocaMeilleureProgression = Convert.ToString(r["cle_loca_meilleure_progression"]);
            CleLocaCoachAnnee = Convert.ToString(r["cle_loca_coach_annee"]);
        }

        public byte TypeRecompenseMVPJournee { get; set; }
        public byte TypeRepartitionMVPJournee { get; set; }
        /// <summary>
        /// The Type5AGenerer… bytes are not consulted by the AuMoinsUne… properties; only the
        /// matching Nombre5… count decides whether a team of the period is due.
        /// </summary>
        public byte Type5AGenererJournee { get; set; }
        public byte Nombre5AGenererJournee { get; set; }
        public byte TypeRecompenseMVPSemaine { get; set; }
        public byte TypeRepartitionMVPSemaine { get; set; }
        public byte Type5AGenererSemaine { get; set; }
        public byte Nombre5AGenererSemaine { get; set; }
        /// <summary>
        /// No month MVP award-type property exists, so AuMoinsUneRecompenseMoisAGenerer tests the
        /// month MVP through this repartition byte.
        /// </summary>
        public byte TypeRepartitionMVPMois { get; set; }
        public byte TypeRecompenseJeuneMois { get; set; }
        public byte TypeRepartitionMVPJeuneMois { get; set; }
        public byte Type5AGenererMois { get; set; }
        public byte Nombre5AGenererMois { get; set; }
        public byte TypeRecompenseMVPPhase { get; set; }
        public byte TypeRecompenseMVPAnnee { get; set; }
        public byte TypeRepartitionMVPAnnee { get; set; }
        public byte TypeRecompenseJeuneAnnee { get; set; }
        public byte TypeRepartitionMVPJeuneAnnee { get; set; }
        public byte TypeRecompenseDefenseurAnnee { get; set; }
        public byte TypeRepartitionDefenseurAnnee { get; set; }
        public byte TypeRecompense6EmeHommeAnnee { get; set; }
        public byte TypeRepartition6emeHommeAnnee { get; set; }
        public byte TypeRecompenseCoachAnnee { get; set; }
        public byte Type5AGenererAnnee { get; set; }
        public byte Nombre5AGenererAnnee { get; set; }
        public byte Type5JeuneAGenererAnnee { get; set; }
        public byte Nombre5JeuneAGenererAnnee { get; set; }
        public byte TypeChoixJeune { get; set; }
        public byte AgeMaxJeune { get; set; }
        /// <summary>
        /// Read straight from the row without range checks; only the parameterless constructor sets
        /// 255.
        /// </summary>
        public byte OrdrePhaseGenererRecompensesAnnuelles { get; set; }
        /// <summary>Localisation keys (without the sex suffix) overriding the generic award names; empty = generic.</summary>
        public string CleLocaMVPAnnee { get; set; } = string.Empty;
        public string CleLocaJeuneAnnee { get; set; } = string.Empty;
        public string CleLoca6emeHommeAnnee { get; set; } = string.Empty;
        public string CleLocaDefenseurAnnee { get; set; } = string.Empty;
        public string CleLocaMeilleureProgression { get; set; } = string.Empty;
        public string CleLocaCoachAnnee { get; set; } = string.Empty;

        /// <summary>
        /// Example: TypeRecompenseMVPJournee 0 with Nombre5AGenererJournee 5 gives true; both 0
        /// gives false, even if Type5AGenererJournee is non-zero.
        /// </summary>
        public bool AuMoinsUneRecompenseJourneeAGenerer => TypeRecompenseMVPJournee != 0 || Nombre5AGenererJournee > 0;
        public bool AuMoinsUneRecompenseSemaineAGenerer => TypeRecompenseMVPSemaine != 0 || Nombre5AGenererSemaine > 0;
        /// <summary>
        /// True when any of the month MVP repartition, the month young-player award type or the
        /// month team size is non-zero.
        /// </summary>
        public bool AuMoinsUneRecompenseMoisAGenerer
            => TypeRepartitionMVPMois != 0 || TypeRecompenseJeuneMois != 0 || Nombre5AGenererMois > 0;
    }
}
