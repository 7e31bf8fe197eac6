namespace Plugin.Sdk.Example
{
    /// <summary>
    /// Does the host's part: creates the plugin's entry point and disposes it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using var entryPoint = new SampleEntryPoint();
        }
    }
}
