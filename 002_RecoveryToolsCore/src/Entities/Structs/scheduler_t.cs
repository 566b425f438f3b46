using System.Runtime.InteropServices;

namespace RecoveryTools.Core.Entities.Structs;

/// <summary>
/// The board's scheduler block: a 4-byte header, then 10 tasks of 8 bytes each.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scheduler_t
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 84)]
    public byte[] data;
}
