namespace Plugin.Sdk.Example
{
    /// <summary>
    /// The sample plugin's entry point, which the host creates.
    /// </summary>
    public class SampleEntryPoint : EntryPointWpf<SamplePlugin, SampleConstants>
    {
    }
}
