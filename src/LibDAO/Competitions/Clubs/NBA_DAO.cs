namespace LibDAO.Competitions.Clubs
{
    /// <summary>
    /// The NBA rookie scale: yearly salary of a first-round pick by pick position and contract year
    /// (STA_nba_rookie_scale: position, annee_contrat, salaire).
    /// </summary>
    public static class NBA_DAO
    {
        /// <summary>Salary of that year of a first-round pick's contract; 0 when the scale has no such line.</summary>
        public static int RechercherSalairePremierTourDraft(int position, int annee_contrat)
        {
            return Requete.Entier("SELECT salaire FROM STA_nba_rookie_scale WHERE position=@position AND annee_contrat=@annee", new { position, annee = annee_contrat });
        }
    
        // Draft picks: DYN_draft_pick (id, id_competition, annee = draft year, idt = owner, idt_origine = team whose record sets
        // the position, tour, position (0 before the draw), joueur_choisi, idt_origine_joueur); declared players: DYN_draft_inscrit.
        private static LibMETIER.Competitions.Clubs.DraftPick LirePick(System.Data.SQLite.SQLiteDataReader r)
        {
            return new LibMETIER.Competitions.Clubs.DraftPick
            {
                id = System.Convert.ToInt32(r["id"]),
                idt = System.Convert.ToInt32(r["idt"]),
                tour = System.Convert.ToByte(r["tour"]),
                position = System.Convert.ToInt32(r["position"]),
                joueur_choisi = System.Convert.ToInt32(r["joueur_choisi"]),
                IdtOrigineJoueur = System.Convert.ToInt32(r["idt_origine_joueur"])
            };
        }

        /// <summary>Creates the team's pick of that draft and round unless it exists.</summary>
        public static void AjouterUnPickSiAbsent(int id_competition, int annee, int idt, byte tour)
        {
            Requete.Modifier("INSERT INTO DYN_draft_pick (id_competition, annee, idt, idt_origine, tour, position, joueur_choisi, idt_origine_joueur) " +
                "SELECT @id_competition, @annee, @idt, @idt, @tour, 0, 0, 0 WHERE NOT EXISTS (SELECT 1 FROM DYN_draft_pick " +
                "WHERE id_competition=@id_competition AND annee=@annee AND idt_origine=@idt AND tour=@tour)", new { id_competition, annee, idt, tour });
        }

        /// <summary>Picks of a draft by round then position.</summary>
        public static System.Collections.Generic.List<LibMETIER.Competitions.Clubs.DraftPick> RechercherLesPicks(int id_competition, int annee)
        {
            return Requete.Lire("SELECT * FROM DYN_draft_pick WHERE id_competition=@id_competition AND annee=@annee ORDER BY tour, position, id", new { id_competition, annee }, LirePick);
        }

        /// <summary>Team each pick of a draft originally belonged to, by pick id.</summary>
        public static System.Collections.Generic.Dictionary<int, int> RechercherLesEquipesDOrigineDesPicks(int id_competition, int annee)
        {
            var retour = new System.Collections.Generic.Dictionary<int, int>();
            foreach (var p in Requete.Lire("SELECT id, idt_origine FROM DYN_draft_pick WHERE id_competition=@id_competition AND annee=@annee", new { id_competition, annee },
                r => new { Id = System.Convert.ToInt32(r["id"]), Idt = System.Convert.ToInt32(r["idt_origine"]) }))
                retour[p.Id] = p.Idt;
            return retour;
        }

        /// <summary>Unused picks the team owns in drafts annee_min to annee_max.</summary>
        public static System.Collections.Generic.List<LibMETIER.Competitions.Clubs.DraftPick> RechercherLesPicksDeLEquipe(int idt, int annee_min, int annee_max)
        {
            return Requete.Lire("SELECT * FROM DYN_draft_pick WHERE idt=@idt AND annee BETWEEN @annee_min AND @annee_max AND joueur_choisi=0 ORDER BY annee, tour",
                new { idt, annee_min, annee_max }, LirePick);
        }

        public static LibMETIER.Competitions.Clubs.DraftPick RechercherPickParId(int id)
        {
            return Requete.Premier("SELECT * FROM DYN_draft_pick WHERE id=@id", new { id }, LirePick);
        }

        /// <summary>Saves the owner, position and chosen player of a pick.</summary>
        public static void ModifierUnPick(LibMETIER.Competitions.Clubs.DraftPick pick)
        {
            Requete.Modifier("UPDATE DYN_draft_pick SET idt=@idt, position=@position, joueur_choisi=@joueur_choisi, idt_origine_joueur=@idt_origine_joueur WHERE id=@id",
                new { pick.idt, pick.position, pick.joueur_choisi, idt_origine_joueur = pick.IdtOrigineJoueur, pick.id });
        }

        /// <summary>Position of the player's first-round pick in that draft, -1 when he was not picked in the first round.</summary>
        public static int RechercherPositionAuPremierTour(int id_joueur, int annee, int id_competition)
        {
            object position = Requete.Valeur("SELECT position FROM DYN_draft_pick WHERE joueur_choisi=@id_joueur AND annee=@annee AND id_competition=@id_competition AND tour=1",
                new { id_joueur, annee, id_competition });
            return position == null ? -1 : System.Convert.ToInt32(position);
        }

        /// <summary>Replaces the players declared for a draft.</summary>
        public static void EnregistrerLesInscritsALaDraft(int id_competition, int annee, System.Collections.Generic.List<int> joueurs)
        {
            Requete.EnTransaction(cnx =>
            {
                Requete.Modifier("DELETE FROM DYN_draft_inscrit WHERE id_competition=@id_competition AND annee=@annee", new { id_competition, annee }, cnx);
                foreach (int id_joueur in joueurs)
                    Requete.Modifier("INSERT OR IGNORE INTO DYN_draft_inscrit (id_competition, annee, id_joueur) VALUES (@id_competition, @annee, @id_joueur)",
                        new { id_competition, annee, id_joueur }, cnx);
            });
        }

        public static System.Collections.Generic.List<int> RechercherLesInscritsALaDraft(int id_competition, int annee)
        {
            return Requete.Lire("SELECT id_joueur FROM DYN_draft_inscrit WHERE id_competition=@id_competition AND annee=@annee", new { id_competition, annee },
                r => System.Convert.ToInt32(r["id_joueur"]));
        }
    }
}
