namespace LibMETIER.Humains.Affinites
{
    /// <summary>
    /// Affinity of a player for another player.
    /// </summary>
    public class AffiniteJoueurJoueur : Affinite
    {
        public AffiniteJoueurJoueur(byte type_affinite, byte valeur, int id_joueur_qui_aime, int id_joueur_aime)
            : base(type_affinite, valeur, TYPE_PERSONNE_JOUEUR, TYPE_PERSONNE_JOUEUR, id_joueur_qui_aime, id_joueur_aime)
        {
        }
    }
}
