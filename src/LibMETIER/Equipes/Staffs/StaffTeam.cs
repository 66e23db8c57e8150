using LibMETIER.Humains;

namespace LibMETIER.Equipes.Staffs
{
    /// <summary>
    /// A staff member of a team: the person and the job held.
    /// </summary>
    public class StaffTeam
    {
        public int IdPerson { get; set; }
        public JobType Job { get; set; }

        public StaffTeam(int idPerson, JobType job)
        {
            IdPerson = idPerson;
            Job = job;
        }
    }
}
