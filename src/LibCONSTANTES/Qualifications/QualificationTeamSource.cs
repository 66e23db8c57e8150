namespace LibCONSTANTES.Qualifications
{
    /// <summary>Origin of a bracket slot (STA_competition_phase_brackets.type_provenance_equipe).</summary>
    public enum QualificationTeamSource : byte
    {
        /// <summary>A fixed team named in the bracket (EnumTypeProvenanceEquipe.IT).</summary>
        equipe_s = 5
    }
}
