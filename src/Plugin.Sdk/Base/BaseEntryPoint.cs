/*
 * Builds a plugin's Autofac container in the constructor and only then creates the plugin through
 * its parameterless constructor. The builder receives Serilog's static Log.Logger as ILogger and
 * the constants type as a singleton IGeneralConstantsService. The builder then goes through
 * PreBuild and the built container through AfterBuild, both given the derived type's assembly.
 */
using System;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Interfaces;
using Serilog;

namespace Plugin.Sdk.Base
{
    /// <summary>
    /// The base of a plugin's entry point: builds the plugin's container and then creates the plugin.
    /// </summary>
    /// <typeparam name="TFrontPlugin">The plugin's logic.</typeparam>
    /// <typeparam name="TGeneralConstantsService">The plugin's constants.</typeparam>
    public abstract class BaseEntryPoint<TFrontPlugin, TGeneralConstantsService> : IBasicPlugin, IDisposable
        where TFrontPlugin : IFrontPlugin, new()
        where TGeneralConstantsService : IGeneralConstantsService
    {
        private readonly IContainer _container;
        private readonly TFrontPlugin _plugin;

        protected BaseEntryPoint()
        {
            // GetType() returns the derived entry point, so this is the plugin's assembly, not the
            // SDK's.
            var assembly = GetType().Assembly;
            var builder = new ContainerBuilder();

            builder.RegisterInstance(Log.Logger).As<ILogger>();
            builder.RegisterType<TGeneralConstantsService>().As<IGeneralConstantsService>().SingleInstance();

            // PreBuild and AfterBuild are virtual calls made from the base constructor, before any
            // derived constructor body runs, so overrides cannot rely on fields that the derived
            // constructor sets.
            _container = AfterBuild(PreBuild(builder, assembly).Build(), assembly);
            _plugin = new TFrontPlugin();
        }

        /// <inheritdoc />
        public virtual ContainerBuilder PreBuild(ContainerBuilder builder, Assembly assembly) => builder;

        /// <inheritdoc />
        public virtual IContainer AfterBuild(IContainer container, Assembly assembly) => container;

        /// <inheritdoc />
        public void Dispose()
        {
            // The plugin is disposed first, so its Dispose still runs while the container's
            // services are undisposed.
            _plugin.Dispose();
            _container.Dispose();
        }
    }
}
