namespace CharacterCustomization
{
    /// <summary>
    /// The part of the model that the customization camera frames.
    /// </summary>
    public enum CameraCustomizationTarget
    {
        Body,
        Head
    }
}
