/*
 * Keeps a device settings struct and a system settings struct together.
 */
using RecoveryTools.Core.Entities.Structs;

namespace RecoveryTools.Core.Property;

public class BoardConfigItems
{
    public devSettings_t DevSettings { get; set; }
    public devSysSettings_t SysSettings { get; set; }
}
