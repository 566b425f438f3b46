using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;

namespace RecoveryTools.Core.Services
{
    /// <summary>
    /// Keeps the program's theme between runs.
    /// </summary>
    public class ConfigThemeManager : IConfigThemeManager
    {
        private readonly string _file = Path.Combine(ConfigFolder.Path, "ApplicationThemeConfig.json");

        public void SaveThemeConfig(ApplicationThemeConfig config) => ConfigFolder.Write(_file, config);

        /// <summary>
        /// Null until a theme has been saved.
        /// </summary>
        public ApplicationThemeConfig LoadThemeConfig() => ConfigFolder.Read<ApplicationThemeConfig>(_file);
    }
}
