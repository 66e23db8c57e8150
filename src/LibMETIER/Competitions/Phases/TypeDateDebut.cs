namespace LibMETIER.Competitions.Phases
{
    /// <summary>
    /// How a phase's start date is found (STA_competition_phase.type_date_debut); converts to and from byte
    /// so a phase's TypeDateDebut reads like a byte and TypeDateDebut.A_LA_DATE_INDIQUEE stays a constant.
    /// </summary>
    public readonly struct TypeDateDebut
    {
        /// <summary>Computed from the first games (after the previous phase).</summary>
        public const byte DEPUIS_PREMIER_MATCH = 0;
        /// <summary>On the date stored in seconds in date_debut.</summary>
        public const byte A_LA_DATE_INDIQUEE = 1;
        /// <summary>date_debut days after the current game date.</summary>
        public const byte ALS_DATE_INDEXEE = 2;
        /// <summary>On the competition's start date (end of a half-year).</summary>
        public const byte ALAFINDUNSEMESTRE = 3;

        private readonly byte _valeur;

        public TypeDateDebut(byte valeur)
        {
            _valeur = valeur;
        }

        public static implicit operator byte(TypeDateDebut type) => type._valeur;
        public static implicit operator TypeDateDebut(byte valeur) => new TypeDateDebut(valeur);

        public override string ToString() => _valeur.ToString();
    }
}
