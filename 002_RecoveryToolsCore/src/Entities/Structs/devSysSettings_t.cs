using System.Runtime.InteropServices;

namespace RecoveryTools.Core.Entities.Structs;

/// <summary>
/// The board's system settings block (DeviceCmd.SendSettings / ReciveSettings).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct devSysSettings_t
{
    public flags_t flags;

    /// <summary>
    /// CRC-32 of "ssss" and the board password.
    /// </summary>
    public uint passCrc;

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct flags_t
    {
        [MarshalAs(UnmanagedType.U1)] public bool isWater;
        [MarshalAs(UnmanagedType.U1)] public bool useTwoHeater;
    }
}
