/*
 * Declares how an ApplicationThemeConfig is saved and loaded back.
 */
using RecoveryTools.Core.Property;

namespace RecoveryTools.Abstractions.Core;

public interface IConfigThemeManager
{
    void SaveThemeConfig(ApplicationThemeConfig config);
    ApplicationThemeConfig LoadThemeConfig();
}
