namespace LibMETIER.Messagerie
{
    /// <summary>
    /// Mail types (MessageEmail.TypeEmail) named in the code.
    /// </summary>
    public enum MessageEmailConstantes
    {
        TypeEmail_Message_118 = 118,
        TypeEmail_Message_124 = 124,
        TypeEmail_Message_125 = 125,
        TypeEmail_Messsage_5027 = 5027
    }
}
