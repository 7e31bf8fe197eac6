using System;
using System.Linq;
using Autofac;
using Autofac.Core;
using Splat;

namespace Plugin.Sdk.Extensions.Container
{
    /// <summary>
    /// Hands a plugin's container on.
    /// </summary>
    public static class ContainerExtensions
    {
        /// <summary>
        /// Hands the container to setContainer and makes every service registered in it resolvable through Splat's Locator.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="setContainer">Where the plugin keeps its container.</param>
        /// <returns>The container.</returns>
        public static IContainer SetContainerToLocator(this IContainer container, Action<IContainer> setContainer)
        {
            setContainer(container);

            foreach (var service in container.ComponentRegistry.Registrations.SelectMany(item => item.Services).OfType<TypedService>())
            {
                Locator.CurrentMutable.Register(() => container.ResolveService(service), service.ServiceType);
            }

            return container;
        }
    }
}
