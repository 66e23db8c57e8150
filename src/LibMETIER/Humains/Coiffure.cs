namespace LibMETIER.Humains
{
    /// <summary>
    /// A hairstyle available for faces, for one sex.
    /// </summary>
    public class Coiffure
    {
        public byte TypeCoiffure { get; set; }
        public byte Sexe { get; set; }

        public Coiffure(byte type_coiffure, byte sexe)
        {
            TypeCoiffure = type_coiffure;
            Sexe = sexe;
        }
    }
}
