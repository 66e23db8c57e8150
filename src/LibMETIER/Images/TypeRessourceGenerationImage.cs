namespace LibMETIER.Images
{
    /// <summary>
    /// Types of image resources (STA_ressource_generation_image.type): 1 logo shapes, 2 logo symbols.
    /// </summary>
    public static class TypeRessourceGenerationImage
    {
        /// <summary>The placeholder picture shown when a team or person has no image.</summary>
        public const int PHOTO_INCONNU = 3;
    }
}
