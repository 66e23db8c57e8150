namespace LibMETIER.Humains.Affinites
{
    /// <summary>
    /// Affinity between a player and a coach, in either direction (the person types say who likes whom).
    /// </summary>
    public class AffiniteJoueurCoach : Affinite
    {
        public AffiniteJoueurCoach(byte type_affinite, byte valeur, byte type_personne_qui_aime, byte type_personne_aimee, int id_personne_qui_aime, int id_personne_aimee)
            : base(type_affinite, valeur, type_personne_qui_aime, type_personne_aimee, id_personne_qui_aime, id_personne_aimee)
        {
        }
    }
}
