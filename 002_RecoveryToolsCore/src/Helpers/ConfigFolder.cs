using System.Text.Json;

namespace RecoveryTools.Core.Helpers;

/// <summary>
/// The folder the program keeps its configuration files in: RECOVERYTOOLS_CONFIG when set, else
/// RecoveryTools in the user's application data.
/// </summary>
public static class ConfigFolder
{
    /// <summary>
    /// The settings structs keep their data in fields.
    /// </summary>
    private static readonly JsonSerializerOptions _options = new() { IncludeFields = true };

    public static string Path => Environment.GetEnvironmentVariable("RECOVERYTOOLS_CONFIG")
        ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RecoveryTools");

    public static T? Read<T>(string file) where T : class =>
        File.Exists(file) ? JsonSerializer.Deserialize<T>(File.ReadAllText(file), _options) : null;

    public static void Write<T>(string file, T value)
    {
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file)!);
        File.WriteAllText(file, JsonSerializer.Serialize(value, _options));
    }
}
