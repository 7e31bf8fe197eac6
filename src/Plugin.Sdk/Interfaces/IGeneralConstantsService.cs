namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// Marks the plugin's constants.
    /// </summary>
    public interface IGeneralConstantsService
    {
    }
}
