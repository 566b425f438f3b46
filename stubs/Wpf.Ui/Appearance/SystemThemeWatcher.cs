// Stand-in for the WPF control library's system theme watcher and window backdrop kinds.
using System.Windows;

namespace Wpf.Ui.Appearance;

public enum WindowBackdropType
{
    None,
    Mica
}

public static class SystemThemeWatcher
{
    /// <summary>
    /// The stand-in does not follow the system theme: the theme the program applies (its saved one)
    /// stays in force, and the window keeps the plain background of that theme.
    /// </summary>
    public static void Watch(Window window, WindowBackdropType backdrop, bool updateAccents)
    {
    }
}
