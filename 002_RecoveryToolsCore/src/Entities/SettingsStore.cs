using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Services;

namespace RecoveryTools.Core.Entities;

/// <summary>
/// The board's settings as the pages edit them, its limits, and the copies last read from the
/// board that tell whether anything is left to send.
/// </summary>
public class SettingsStore
{
    public devSettings_t _settingsDev = new();
    public devSettings_t _minValueDevSettings = new();
    public devSettings_t _maxValueDevSettings = new();
    public devSysSettings_t _sys;

    private devSettings_t _boardDev = new();
    private devSysSettings_t _boardSys;

    public SettingsStore()
    {
        // The scheduler's temperatures are held to the set-point limits.
        SchedulerService.Instance.GetTemp += () => (_settingsDev.setTempMin, _settingsDev.setTempMax);
    }

    /// <summary>
    /// True when the edited settings equal those last read from the board.
    /// </summary>
    public bool CompareDev() => BoardEntitiesHandlerHelper.Serialize(_settingsDev, 0)
        .SequenceEqual(BoardEntitiesHandlerHelper.Serialize(_boardDev, 0));

    public bool CompareSettings() => BoardEntitiesHandlerHelper.Serialize(_sys, 0)
        .SequenceEqual(BoardEntitiesHandlerHelper.Serialize(_boardSys, 0));

    /// <summary>
    /// Takes two separate reads of the board's settings: the first to edit, the second to compare
    /// with. A failed read (no arrays) changes nothing.
    /// </summary>
    public void UpdateDevSettings(devSettings_t dev, devSettings_t comm)
    {
        if (dev.location == null || comm.location == null)
            return;
        _settingsDev = dev;
        _boardDev = comm;
    }

    public void UpdateSysSettings(devSysSettings_t sys, devSysSettings_t comm)
    {
        _sys = sys;
        _boardSys = comm;
    }
}
