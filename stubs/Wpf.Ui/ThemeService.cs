// Stand-in for the WPF control library's theme service. The program only takes it from the container
// (ElectricModePage) and calls none of its members; the theme goes through ApplicationThemeManager.
namespace Wpf.Ui;

public interface IThemeService
{
}

public class ThemeService : IThemeService
{
}
