using Plugin.Sdk.Interfaces;

namespace Plugin.Sdk.Example
{
    /// <summary>
    /// The sample plugin's constants.
    /// </summary>
    public class SampleConstants : IGeneralConstantsService
    {
        public const int PinLength = 4;
    }
}
