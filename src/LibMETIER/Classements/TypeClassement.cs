namespace LibMETIER.Classements
{
    /// <summary>
    /// Kind of standings a phase keeps (byte stored in STA_competition_phase.type_classement); converts to and
    /// from byte so a phase's TypeClassement reads like a byte and TypeClassement.CLASSIQUE stays a constant.
    /// </summary>
    public readonly struct TypeClassement
    {
        public const byte CLASSIQUE = 0;
        public const byte GROUPE = 1;
        public const byte CONFERENCE = 2;
        public const byte SANS_CLASSEMENT = 255;

        private readonly byte _valeur;

        public TypeClassement(byte valeur)
        {
            _valeur = valeur;
        }

        public static implicit operator byte(TypeClassement type) => type._valeur;
        public static implicit operator TypeClassement(byte valeur) => new TypeClassement(valeur);

        public override string ToString() => _valeur.ToString();
    }
}
