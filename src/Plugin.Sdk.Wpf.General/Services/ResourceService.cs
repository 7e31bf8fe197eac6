using System;
using System.Windows;

namespace Plugin.Sdk.Wpf.Services;

/// <summary>
/// A base class for services working with themes and styles.
/// </summary>
public abstract class ResourceService
{
    protected virtual string DarkThemeUri => "/Plugin.Sdk.Wpf.General;component/Styles/Theme.Colors.Dark.xaml";

    protected virtual string LightThemeUri => "/Plugin.Sdk.Wpf.General;component/Styles/Theme.Colors.Light.xaml";

    protected virtual ResourceDictionary DarkThemeResourceDictionary { get; set; }

    protected virtual ResourceDictionary LightThemeResourceDictionary { get; set; }

    /// <summary>
    /// Sets the Theme.
    /// </summary>
    /// <param name="dictionary">The ResourceDictionary.</param>
    public virtual void SetTheme(ResourceDictionary dictionary)
    {
        // Load must have run first so that the dictionaries are set. Each call merges another copy
        // into the target dictionary.
        if (IsDarkTheme)
        {
            dictionary.MergedDictionaries.Add(DarkThemeResourceDictionary);
        }
        else
        {
            dictionary.MergedDictionaries.Add(LightThemeResourceDictionary);
        }
    }

    /// <summary>
    /// Loads ResourceDictionaries.
    /// </summary>
    protected virtual void Load()
    {
        // The "as" cast gives null if the loaded XAML root is not a ResourceDictionary.
        DarkThemeResourceDictionary = Application.LoadComponent(new Uri(DarkThemeUri, UriKind.Relative)) as ResourceDictionary;
        LightThemeResourceDictionary = Application.LoadComponent(new Uri(LightThemeUri, UriKind.Relative)) as ResourceDictionary;
    }

    /// <summary>
    /// The dark theme is used unless a derived class overrides this.
    /// </summary>
    protected virtual bool IsDarkTheme { get; } = true;
}

/// <summary>
/// A service class for managing resources in a WPF application.
/// </summary>
public class SimpleResourceService : ResourceService
{
    /// <summary>
    /// Initializes a new instance of the SimpleResourceService class.
    /// </summary>
    public SimpleResourceService()
    {
        // Loading in the constructor makes SetTheme usable right away. Overridden URI properties
        // apply because Load reads them through virtual members.
        Load();
    }
}
