using System.Linq;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Extensions;

/// <summary>
/// Registration of the SDK's screens and services.
/// </summary>
public static class ContainerExtensions
{
    /// <summary>
    /// Registers the routable view models and views of the SDK and of the given assembly, and the SDK's services.
    /// </summary>
    /// <param name="builder">The container builder.</param>
    /// <param name="assembly">The plugin's assembly.</param>
    /// <returns>The builder.</returns>
    public static ContainerBuilder RegisterScreens(this ContainerBuilder builder, Assembly assembly)
    {
        var assemblies = new[] { typeof(ContainerExtensions).Assembly, assembly }.Distinct().ToArray();

        builder.RegisterAssemblyTypes(assemblies)
            .Where(type => typeof(IRoutableViewModel).IsAssignableFrom(type))
            .AsSelf();
        builder.RegisterAssemblyTypes(assemblies)
            .AsClosedTypesOf(typeof(IViewFor<>));

        builder.RegisterType<AppRouter>().AsSelf();
        builder.RegisterType<AppRouterScreen>().AsSelf();
        builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
        builder.RegisterType<DialogNotifyService>().As<IDialogNotifyService>().SingleInstance();
        builder.RegisterType<SimpleResourceService>().As<ResourceService>().SingleInstance();

        return builder;
    }

    /// <summary>
    /// Initialises ReactiveUI's services for WPF in Splat's locator.
    /// </summary>
    /// <param name="container">The container.</param>
    /// <returns>The container.</returns>
    public static IContainer SetReactiveLifetimeScope(this IContainer container)
    {
        Locator.CurrentMutable.InitializeReactiveUI(RegistrationNamespace.Wpf);

        return container;
    }
}
