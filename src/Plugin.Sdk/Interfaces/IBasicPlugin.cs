using System.Reflection;
using Autofac;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// The steps of building a plugin's container.
    /// </summary>
    public interface IBasicPlugin
    {
        /// <summary>
        /// Adds the plugin's registrations before the container is built.
        /// </summary>
        /// <param name="builder">The container builder.</param>
        /// <param name="assembly">The assembly of the plugin's entry point.</param>
        /// <returns>The builder.</returns>
        ContainerBuilder PreBuild(ContainerBuilder builder, Assembly assembly);

        /// <summary>
        /// Sets up what needs the built container.
        /// </summary>
        /// <param name="container">The built container.</param>
        /// <param name="assembly">The assembly of the plugin's entry point.</param>
        /// <returns>The container.</returns>
        IContainer AfterBuild(IContainer container, Assembly assembly);
    }
}
