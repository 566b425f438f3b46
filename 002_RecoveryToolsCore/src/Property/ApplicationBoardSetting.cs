/*
 * Keeps a device's system settings and device settings together.
 */
using RecoveryTools.Core.Entities.Structs;

namespace RecoveryTools.Core.Property;

public class ApplicationBoardSetting
{
    public devSysSettings_t SysSetting { get; set; }
    public devSettings_t DevSetting { get; set; }
}
