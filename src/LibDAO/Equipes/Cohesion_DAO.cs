using LibMETIER.Equipes;
using LibMETIER.Equipes.Nationales;

namespace LibDAO.Equipes
{
    /// <summary>Offensive and defensive cohesion of a team (DYN_equipe, or DYN_equipe_nationale for a national team).</summary>
    public class Cohesion_DAO
    {
        public static void ModifierValeurCohesionEquipe(Equipe equipe)
        {
            string table = equipe is EquipeNationale ? "DYN_equipe_nationale" : "DYN_equipe";
            Requete.Modifier("UPDATE " + table + " SET cohesion_offensive=@off, cohesion_defensive=@def WHERE id_equipe=@id",
                new { off = equipe.OffensiveCohesion, def = equipe.DefensiveCohesion, id = equipe.IdEquipe });
        }
    }
}
