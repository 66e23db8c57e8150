namespace LibMETIER.Humains.Affinites
{
    /// <summary>
    /// Attachment of a player to a city (IdPersonneAimee is the city id).
    /// </summary>
    public class AffiniteJoueurVille : Affinite
    {
        public AffiniteJoueurVille(byte type_affinite, byte valeur, int id_joueur, int id_ville)
            : base(type_affinite, valeur, TYPE_PERSONNE_JOUEUR, TYPE_PERSONNE_VILLE, id_joueur, id_ville)
        {
        }
    }
}
