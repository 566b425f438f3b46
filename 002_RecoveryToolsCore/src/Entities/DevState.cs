using RecoveryTools.Core.Property;
using RecoveryTools.Core.Services;

namespace RecoveryTools.Core.Entities;

/// <summary>
/// The board's live status: each status block read from the board goes into devState and is told
/// to the subscribers as a DevStateItem.
/// </summary>
public static class DevState
{
    public static event Action<DevStateItem>? UpdateProperty;

    /// <summary>
    /// Firmware version of the connected board.
    /// </summary>
    public static int BoardVer { get; set; }

    /// <summary>
    /// Takes a status reply: its id byte, then the 388-byte block.
    /// </summary>
    public static void Update(byte[] packet)
    {
        new devState().Init(packet);
        DateTime? time = devState.rtcTimeNow_t.year == 0 ? null : new DateTime(devState.rtcTimeNow_t.year,
            devState.rtcTimeNow_t.month, devState.rtcTimeNow_t.day, devState.rtcTimeNow_t.hour,
            devState.rtcTimeNow_t.min, devState.rtcTimeNow_t.sec);
        UpdateProperty?.Invoke(new DevStateItem
        {
            Ip = ToAddress(devState.ipAddr),
            Mask = ToAddress(devState.netmask),
            GateWay = ToAddress(devState.gw),
            MacAddr = string.Join(":", devState.macAddr.Take(4).Select(b => b.ToString("X2"))),
            IsLinkUp = devState.isLinkUp != 0,
            Time = time?.ToString("dd.MM.yyyy HH:mm:ss") ?? string.Empty,
            DateTime = time ?? default
        });
    }

    private static string ToAddress(uint value) => value == 0 ? string.Empty : string.Join(".", BitConverter.GetBytes(value));
}
