/*
 * Holds one setting, AutoSave, which starts as true.
 */
namespace RecoveryTools.Core.Property;

public class BoardSettingConfig
{
    public bool AutoSave = true; 
}
