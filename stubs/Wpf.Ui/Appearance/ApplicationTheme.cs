// Stand-in for the WPF control library's theme names.
namespace Wpf.Ui.Appearance;

public enum ApplicationTheme
{
    Unknown,
    Dark,
    Light,
    HighContrast
}
