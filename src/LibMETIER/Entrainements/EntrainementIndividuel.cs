namespace LibMETIER.Entrainements
{
    /// <summary>
    /// Individual training plan of one player inside a team's training.
    /// </summary>
    public class EntrainementIndividuel
    {
        public int IdJoueur { get; set; }
        /// <summary>NiveauIntensite value.</summary>
        public byte Intensite { get; set; }
        public bool EstEnRepos { get; set; }
        /// <summary>Secondary position worked on (1-5), 0 for none.</summary>
        public byte PosteSecondaireTravaille { get; set; }

        public EntrainementIndividuel(int id_joueur, byte intensite, bool est_en_repos, byte poste_secondaire_travaille)
        {
            IdJoueur = id_joueur;
            Intensite = intensite;
            EstEnRepos = est_en_repos;
            PosteSecondaireTravaille = poste_secondaire_travaille;
        }

        public EntrainementIndividuel(EntrainementIndividuel source)
            : this(source.IdJoueur, source.Intensite, source.EstEnRepos, source.PosteSecondaireTravaille)
        {
        }
    }
}
