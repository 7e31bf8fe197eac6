/*
 * Adds WPF steps to the plugin container lifecycle. Before the Autofac container is built, screens
 * found in the plugin assembly are registered. After the build, PluginContext.SetContainer is
 * passed to SetContainerToLocator and a reactive lifetime scope is set.
 */
using System.Reflection;
using Autofac;
using Plugin.Sdk.Base;
using Plugin.Sdk.Extensions.Container;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf.Extensions;

namespace Plugin.Sdk
{
    public abstract class EntryPointWpf<TFrontPlugin, TGeneralConstantsService> : BaseEntryPoint<TFrontPlugin, TGeneralConstantsService>
        where TFrontPlugin : IFrontPlugin, new()
        where TGeneralConstantsService : IGeneralConstantsService
    {
        /// <inheritdoc cref="IBasicPlugin.PreBuild" />
        public override ContainerBuilder PreBuild(ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterScreens(assembly);

            return builder;
        }

        /// <inheritdoc cref="IBasicPlugin.AfterBuild" />
        public override IContainer AfterBuild(IContainer container, Assembly assembly)
        {
            container
                .SetContainerToLocator(Sdk.Wpf.PluginContext.SetContainer)
                .SetReactiveLifetimeScope();

            return container;
        }
    }
}
