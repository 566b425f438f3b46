// Stand-in for the ventilation controller board: its flash memory, settings, limits, system
// settings, scheduler, clock and network state, answering each packet from that state.
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Helpers;

namespace VirtualBoard;

public class Board
{
    public const string FactoryPassword = "1234";

    /// <summary>
    /// 24-bit addressed flash, erased (0xFF) at first.
    /// </summary>
    public byte[] Memory { get; } = Enumerable.Repeat((byte)0xFF, 1 << 24).ToArray();

    public byte[] CpuId { get; set; } = [0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3A, 0x3B];
    public int BoardId { get; set; } = 6;
    public int Revision { get; set; } = 2;

    /// <summary>
    /// 1 recovery, 2 bootloader, 3 main firmware.
    /// </summary>
    public byte Type { get; set; } = 3;
    public byte Protocol { get; set; } = 1;

    public byte[] Settings { get; set; }
    public byte[] MinSettings { get; set; }
    public byte[] MaxSettings { get; set; }
    public byte[] SysSettings { get; set; }
    public byte[] Scheduler { get; set; } = new byte[Marshal.SizeOf<scheduler_t>()];

    public byte[] Ip { get; set; } = [192, 168, 1, 50];
    public byte[] Mask { get; set; } = [255, 255, 255, 0];
    public byte[] Gateway { get; set; } = [192, 168, 1, 1];
    public byte[] Mac { get; set; } = [0x02, 0x31, 0x4B, 0x07, 0x00, 0x01];
    public bool LinkUp { get; set; } = true;

    /// <summary>
    /// Answers an erase with a non-zero status and erases nothing.
    /// </summary>
    public bool RefuseErase { get; set; }

    public bool LoggedIn { get; private set; }
    public bool IsAttached => _push != null;

    private DateTime _clockUtc = new(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private readonly System.Diagnostics.Stopwatch _clockRunning = System.Diagnostics.Stopwatch.StartNew();
    private Action<byte[]>? _push;

    public Board()
    {
        (Settings, MinSettings, MaxSettings) = FactorySettings();
        SysSettings = FactorySys();
    }

    public void Attach(Action<byte[]> push) => _push = push;

    public void Detach()
    {
        _push = null;
        LoggedIn = false;
    }

    /// <summary>
    /// The board's clock in its own time zone.
    /// </summary>
    public DateTime Clock => _clockUtc + _clockRunning.Elapsed + TimeSpan.FromHours((sbyte)Settings[OffsetOf("timeZone")]);

    /// <summary>
    /// Updates itself, telling each step as [UpdateProgress, step, percent]; step 4 is done.
    /// </summary>
    public void SelfUpdate()
    {
        for (byte step = 0; step <= 4; step++)
            _push?.Invoke([(byte)DeviceCmd.UpdateProgress, step, (byte)(step * 25)]);
    }

    /// <summary>
    /// Answers one packet body; the reply's first byte is the request's command.
    /// </summary>
    public byte[]? Handle(byte[] body)
    {
        byte command = body[0];
        switch (command)
        {
            case 0x03:
                return [command, .. MD5.HashData(Memory.AsSpan(Address(body), Length24(body)))];
            case 0x05:
                return [command, .. Memory.AsSpan(Address(body), body[4] == 0 ? 256 : body[4])];
            case 0x06:
                if (RefuseErase)
                    return [command, 1];
                Memory.AsSpan(Address(body), Length24(body)).Fill(0xFF);
                return [command, 0];
            case 0x08:
                int length = body[4] == 0 ? 256 : body[4];
                body.AsSpan(5, Math.Min(length, body.Length - 5)).CopyTo(Memory.AsSpan(Address(body)));
                return [command, 0];
            case 12:
                // A read is the command alone; a write may be shorter than the block (older
                // firmware), and only what came is taken.
                if (body.Length == 1)
                    return [command, .. Settings];
                body.AsSpan(1, Math.Min(body.Length - 1, Settings.Length)).CopyTo(Settings);
                return [command, 0];
            case 0x10:
                _clockUtc = DateTime.UnixEpoch.AddSeconds(BitConverter.ToInt32(body, 1));
                _clockRunning.Restart();
                return [command, 0];
        }

        switch ((DeviceCmd)command)
        {
            case DeviceCmd.Identify:
                byte[] block = [.. CpuId, (byte)BoardId, (byte)(BoardId >> 8), (byte)Revision, (byte)(Revision >> 8), Type, Protocol];
                return [command, .. block, .. BitConverter.GetBytes(CRCHelper.CalculateCrc32(block, block.Length))];
            case DeviceCmd.ReciveMinSettings:
                return [command, .. MinSettings];
            case DeviceCmd.ReciveMaxSettings:
                return [command, .. MaxSettings];
            case DeviceCmd.ReciveSettings:
                return [command, .. SysSettings];
            case DeviceCmd.SendSettings:
                body.AsSpan(1, SysSettings.Length).CopyTo(SysSettings);
                return [command, 0];
            case DeviceCmd.AutorisationSend:
                if (body.Length > 1)
                    LoggedIn = PasswordCrc(Encoding.UTF8.GetString(body, 1, body.Length - 1)) == BitConverter.ToUInt32(SysSettings, OffsetOfSys("passCrc"));
                return [command, (byte)(LoggedIn ? PasswordStausCode.Complite : PasswordStausCode.Denied)];
            case DeviceCmd.reset:
                if (body.Length > 1 && body[1] == (byte)PasswordStausCode.Reset)
                {
                    SysSettings = FactorySys();
                    LoggedIn = false;
                }
                return [command, 0];
            case DeviceCmd.ReciveState:
                return [command, .. State()];
            case DeviceCmd.ReciveScheduler:
                return [command, .. Scheduler];
            case DeviceCmd.SendScheduler:
                body.AsSpan(1, Scheduler.Length).CopyTo(Scheduler);
                return [command, 0];
        }
        return [command, 0xFF];
    }

    public static uint PasswordCrc(string password) => CRCHelper.ComputeCrc32IsoHdlc("", Encoding.UTF8.GetBytes("ssss" + password));

    private static int Address(byte[] body) => body[1] | (body[2] << 8) | (body[3] << 16);

    private static int Length24(byte[] body) => body[4] | (body[5] << 8) | (body[6] << 16);

    private static int OffsetOf(string field) => (int)Marshal.OffsetOf<devSettings_t>(field);

    private static int OffsetOfSys(string field) => (int)Marshal.OffsetOf<devSysSettings_t>(field);

    /// <summary>
    /// The 388-byte status block, at the offsets the program's devState reads.
    /// </summary>
    private byte[] State()
    {
        var state = new byte[388];
        BitConverter.GetBytes((ushort)2).CopyTo(state, 0);
        state[45] = (byte)(LinkUp ? 1 : 0);
        Ip.CopyTo(state, 48);
        Mask.CopyTo(state, 52);
        Gateway.CopyTo(state, 56);
        Mac.CopyTo(state, 60);
        var clock = Clock;
        BitConverter.GetBytes((uint)(_clockUtc + _clockRunning.Elapsed - DateTime.UnixEpoch).TotalSeconds).CopyTo(state, 68);
        BitConverter.GetBytes((ushort)clock.Year).CopyTo(state, 72);
        state[74] = (byte)clock.Month;
        state[75] = (byte)clock.Day;
        state[76] = (byte)clock.Hour;
        state[77] = (byte)clock.Minute;
        state[78] = (byte)clock.Second;
        return state;
    }

    private static (byte[], byte[], byte[]) FactorySettings()
    {
        devSettings_t settings = new(), min = new(), max = new();
        settings.verStruct = min.verStruct = max.verStruct = 2;
        (settings.setTempMin, settings.setTempMax) = (150, 300);
        (min.setTempMin, min.setTempMax, max.setTempMin, max.setTempMax) = (50, 100, 250, 350);
        (settings.timeWarmUp, min.timeWarmUp, max.timeWarmUp) = (30, 0, 120);
        for (int i = 0; i < settings.alarm.Length; i++)
            (settings.alarm[i].delay, min.alarm[i].delay, max.alarm[i].delay) = (10, 0, 60);
        (settings.algo.fan1SpeedMax, min.algo.fan1SpeedMax, max.algo.fan1SpeedMax) = (80, 20, 100);
        (settings.ethIp, settings.ethMask, settings.ethGw) = (BitConverter.ToUInt32([192, 168, 1, 50]), BitConverter.ToUInt32([255, 255, 255, 0]), BitConverter.ToUInt32([192, 168, 1, 1]));
        Encoding.UTF8.GetBytes("M3 City").CopyTo(settings.location, 0);
        return (Bytes(settings), Bytes(min), Bytes(max));
    }

    private static byte[] FactorySys() => Bytes(new devSysSettings_t { passCrc = PasswordCrc(FactoryPassword) });

    private static byte[] Bytes<T>(T value) => BoardEntitiesHandlerHelper.Serialize(value, 0)[1..];
}
