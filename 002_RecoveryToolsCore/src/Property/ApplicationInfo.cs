/*
 * Holds update details: a success flag, name, version, download link and change log.
 */
namespace RecoveryTools.Core.Property;

public class ApplicationInfo
{
    public bool IsSeccuses { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
    public string Link { get; set; }
    public string ChangeLog { get; set; }
}
