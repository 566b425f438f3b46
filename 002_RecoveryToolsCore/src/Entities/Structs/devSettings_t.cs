/*
 * Lays out the board's settings block for marshalling byte for byte: Pack = 1 leaves no padding,
 * so the field order and sizes must match the board's exactly. The same layout holds the edited
 * settings and the lower and upper limits, read with commands 12, 0x0A and 0x0B. Marshalled, it is
 * 220 bytes, or 188 without the last 32. The constructor gives the arrays their fixed lengths. A
 * default instance has null arrays, and SettingsStore takes that as a failed read.
 */
using System.Runtime.InteropServices;
using RecoveryTools.Core.Entities.Enums;

namespace RecoveryTools.Core.Entities.Structs;

/// <summary>
/// The board's settings block (command 12), byte for byte. The last 32 bytes, from
/// modeZimaLetoSource on, are the fields firmware 16 added; older firmware gets the block without
/// them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct devSettings_t
{
    public ushort verStruct;

    /// <summary>
    /// Alarm slots; 1..9 are the board's alarms.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public alarm_t[] alarm;

    public algo_t algo;

    /// <summary>
    /// U1 marshals the bool as one byte; without it the marshaller would use a four-byte BOOL and
    /// shift every later field.
    /// </summary>
    [MarshalAs(UnmanagedType.U1)]
    public bool usePwmBresem;

    public byte timeWarmUp;
    public byte timeDefrost;
    public byte nanosRollTime;
    public byte isDistPower;
    public byte alarmRestartCount;

    public ethFlag_t ethFlag;
    public uint ethIp;
    public uint ethMask;
    public uint ethGw;

    /// <summary>
    /// The last two bytes of the MAC; the first four are the device's own.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public byte[] ethMac;

    public mbFlag_t mbFlag;
    public byte mbRtuBaudrate;
    public byte mbRtuParity;
    public byte mbRtuAddr;
    public byte mbRtuDelay;

    public otherFlag_t otherFlag;

    /// <summary>
    /// Zero-terminated UTF-8 device name.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 97)]
    public byte[] location;

    /// <summary>
    /// Start of the 32 bytes dropped for firmware below 16: 4 one-byte mode fields, 2+2 for the
    /// set-point limits, 3 fan flags, 1 time flag, 4 SNTP address, 1 zone, 3 HTTP flags and 3×4
    /// CRCs make 32.
    /// </summary>
    public byte modeZimaLetoSource;
    public byte modeZimaLetoUser;
    public sbyte modeZimaLetoTemp;
    public sbyte modeZimaLetoGist;
    /// <summary>
    /// Set-point limits; SettingsStore hands these to the scheduler to bound its task temperatures.
    /// </summary>
    public ushort setTempMin;
    public ushort setTempMax;
    public fanFlags_t FanFlags;
    public timeFlag_t timeFlag;
    public uint timeSntpIp;
    public sbyte timeZone;
    public httpFlag_t httpFlag;
    public uint httpPassCrcR;
    public uint httpPassCrcW;
    public uint httpPassCrcU;

    /// <summary>
    /// ByValArray fields are marshalled at their SizeConst length, so the arrays are made exactly
    /// that long here; default(devSettings_t) skips this constructor and leaves them null.
    /// </summary>
    public devSettings_t()
    {
        alarm = new alarm_t[10];
        ethMac = new byte[2];
        location = new byte[97];
    }

    /// <summary>
    /// Four one-byte fields per alarm, so the ten slots take 40 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct alarm_t
    {
        [MarshalAs(UnmanagedType.U1)]
        public bool enable;
        public alarmAction_t action;
        public byte delay;
        public sbyte value;
    }

    /// <summary>
    /// 20 bytes in all: the two fan maximums are 16-bit and the other sixteen fields one byte each.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct algo_t
    {
        public byte heatPwmPeriod;
        public ushort fan1SpeedMax;
        public byte fan1SpeedMin;
        public ushort fan2SpeedMax;
        public byte fan2SpeedMin;
        public byte piKofP;
        public byte piKofI;
        public byte piErr;
        public byte piAutoEn;
        public byte pi2KofP;
        public byte pi2KofI;
        public byte pi2Err;
        public byte tempControl;
        public byte filterEn;
        public byte autoStartEn;
        public byte timeOpenDamper;
        public byte timeAccelerFan;
        public byte timeBlowHeat;
    }

    /// <summary>
    /// Each flag struct is a run of one-byte bools placed inline in the block, so adding a flag
    /// grows the block by one byte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct fanFlags_t
    {
        [MarshalAs(UnmanagedType.U1)] public bool offFanHeater;
        [MarshalAs(UnmanagedType.U1)] public bool useSeparate;
        [MarshalAs(UnmanagedType.U1)] public bool unitsPercent;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ethFlag_t
    {
        [MarshalAs(UnmanagedType.U1)] public bool dhcp;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mbFlag_t
    {
        [MarshalAs(UnmanagedType.U1)] public bool tcp;
        [MarshalAs(UnmanagedType.U1)] public bool rtu;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct otherFlag_t
    {
        [MarshalAs(UnmanagedType.U1)] public bool debug;
        [MarshalAs(UnmanagedType.U1)] public bool test;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct timeFlag_t
    {
        [MarshalAs(UnmanagedType.U1)] public bool sntp;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct httpFlag_t
    {
        [MarshalAs(UnmanagedType.U1)] public bool passR;
        [MarshalAs(UnmanagedType.U1)] public bool passW;
        [MarshalAs(UnmanagedType.U1)] public bool passU;
    }
}
