/*
 * Stores the selected WPF UI application theme.
 */
using Wpf.Ui.Appearance;

namespace RecoveryTools.Core.Property;

public class ApplicationThemeConfig
{
    public ApplicationTheme Theme { get; set; }
}
