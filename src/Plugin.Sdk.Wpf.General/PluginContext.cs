using Autofac;

namespace Plugin.Sdk.Wpf
{
    /// <summary>
    /// Plugin Context
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// Container
        /// </summary>
        public static IContainer Container { get; private set; }

        /// <summary>
        /// Set container
        /// </summary>
        /// <param name="container">Autofac container</param>
        public static void SetContainer(IContainer container)
        {
            // Container is null until this runs; a later call replaces the earlier container.
            Container = container;
        }
    }
}
