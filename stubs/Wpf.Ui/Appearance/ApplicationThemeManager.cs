// Stand-in for the WPF control library's theme manager: applies a theme by swapping the application's
// theme dictionary (Themes/Light.xaml or Themes/Dark.xaml) and tells which one is applied.
using System.Windows;

namespace Wpf.Ui.Appearance;

public static class ApplicationThemeManager
{
    private const string ThemesUri = "pack://application:,,,/Wpf.Ui;component/Themes/";

    private static ApplicationTheme? _applied;

    /// <summary>
    /// The theme Apply set last; before any Apply, the one the application's resources merge.
    /// </summary>
    public static ApplicationTheme GetAppTheme()
    {
        if (_applied is { } applied)
        {
            return applied;
        }

        return FindThemeDictionary()?.Source.OriginalString switch
        {
            null => ApplicationTheme.Unknown,
            var source when source.EndsWith("Light.xaml") => ApplicationTheme.Light,
            _ => ApplicationTheme.Dark
        };
    }

    /// <summary>
    /// Light takes the light dictionary; any other theme the dark one.
    /// </summary>
    public static void Apply(ApplicationTheme theme)
    {
        _applied = theme;

        var dictionaries = Application.Current?.Resources.MergedDictionaries;
        if (dictionaries == null)
        {
            return;
        }

        var name = theme == ApplicationTheme.Light ? "Light.xaml" : "Dark.xaml";
        var fresh = new ResourceDictionary { Source = new Uri(ThemesUri + name, UriKind.Absolute) };
        var old = FindThemeDictionary();

        if (old == null)
        {
            dictionaries.Add(fresh);
        }
        else
        {
            dictionaries[dictionaries.IndexOf(old)] = fresh;
        }
    }

    private static ResourceDictionary? FindThemeDictionary() =>
        Application.Current?.Resources.MergedDictionaries.FirstOrDefault(d =>
            d.Source != null && d.Source.OriginalString.StartsWith(ThemesUri, StringComparison.OrdinalIgnoreCase));
}
