/*
 * Tests settings exchanges with the shared virtual board. At connect, the store holds the board's
 * device settings and their limits. A changed setting sent back is read again, and a short reply
 * gives no settings. Static devState setters push each field's offset and length through SendData.
 * Other tests cover system settings with login, password change and factory reset, setting the
 * clock and the DevState report, and a scheduler task kept within the set-point limits and written
 * back.
 */
using System.Collections.Concurrent;
using System.Text;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;
using RecoveryTools.Core.Services;
using VirtualBoard;

namespace RecoveryTools.Core.Tests;

[Collection("board")]
public class SettingsTests(BoardFixture rig)
{
    /// <summary>
    /// Serialising with command 0 and dropping the first byte leaves the raw struct bytes, which
    /// can then be compared with the board's arrays.
    /// </summary>
    private static byte[] Bytes<T>(T value) => BoardEntitiesHandlerHelper.Serialize(value, 0)[1..];

    [Fact]
    public void AChangedSettingIsWrittenToTheBoardAndReadBack()
    {
        var board = new Board();
        rig.Replug(board);
        var store = rig.Get<SettingsStore>();
        var facade = rig.Get<IHidSharpFacade>();
        var reader = rig.Get<IReader>();
        // After a replug, the store holds exactly the settings, minimum and maximum blocks the
        // board sent.
        Assert.Equal(board.Settings, Bytes(store._settingsDev));
        Assert.Equal(board.MinSettings, Bytes(store._minValueDevSettings));
        Assert.Equal(board.MaxSettings, Bytes(store._maxValueDevSettings));
        Assert.True(store.CompareDev());

        // As SettingsBase sends a page's change.
        store._settingsDev.algo.fan1SpeedMax = 55;
        Assert.False(store.CompareDev());
        // The packet uses command 12, and the board answers with that command byte followed by 0.
        var reply = facade.SendPacketAsync(BoardEntitiesHandlerHelper.Serialize(store._settingsDev, 12), 350);
        Assert.Equal([12, 0], reply);
        // Both arguments come from separate reads with command 12. After the update, CompareDev is
        // true again.
        store.UpdateDevSettings(reader.ReadSettings<devSettings_t>(12), reader.ReadSettings<devSettings_t>(12));

        Assert.Equal(board.Settings, Bytes(store._settingsDev));
        Assert.Equal(55, store._settingsDev.algo.fan1SpeedMax);
        Assert.True(store.CompareDev());
    }

    [Fact]
    public void AShortReplyIsNotReadAsSettings()
    {
        rig.Replug(new Board());
        // Command 0x7F gets too short a reply, so the result's location stays null.
        Assert.Null(rig.Get<IReader>().ReadSettings<devSettings_t>(0x7F).location);
    }

    [Fact]
    public void AStatusFieldIsSentAtItsPlaceAndItsTextStaysInItsField()
    {
        var sent = new List<(ushort, ushort)>();
        // The stub records each field's offset and length and returns 1. SendData is static, so
        // the stub is removed in finally.
        Func<byte[], ushort, ushort, int> send = (_, at, length) => { sent.Add((at, length)); return 1; };
        devState.SendData += send;
        try
        {
            devState.ipAddr = 0x0101A8C0;
            // The 60 'Ж' characters take 120 bytes in UTF-8, yet the recorded length is 91, the
            // field's size.
            devState.tunState_t.metricAddr = new string('Ж', 60);
        }
        finally
        {
            devState.SendData -= send;
        }
        Assert.Equal([(48, 4), (97, 91)], sent);
    }

    [Fact]
    public void SystemSettingsThePasswordAndTheFactoryReset()
    {
        rig.Replug(new Board());
        var store = rig.Get<SettingsStore>();
        var facade = rig.Get<IHidSharpFacade>();
        var reader = rig.Get<IReader>();
        // The packet is AutorisationSend followed by the UTF-8 password, and byte 1 of the reply
        // is the status code.
        byte Login(string password) => facade.SendPacketAsync([(byte)DeviceCmd.AutorisationSend, .. Encoding.UTF8.GetBytes(password)], 250)[1];

        Assert.Equal((byte)PasswordStausCode.Denied, Login("0000"));
        Assert.Equal((byte)PasswordStausCode.Complite, Login(Board.FactoryPassword));

        // As SystemSettingsViewModel changes the password and the water heater.
        store._sys.flags.isWater = true;
        // The new passCrc is the CRC-32/ISO-HDLC of StringToHex("ssss4321"). Once it is sent, the
        // board accepts "4321" and denies the factory password.
        store._sys.passCrc = CRCHelper.ComputeCrc32IsoHdlc(CRCHelper.StringToHex("ssss" + "4321"));
        Assert.False(store.CompareSettings());
        facade.SendPacketAsync(BoardEntitiesHandlerHelper.Serialize(store._sys, (byte)DeviceCmd.SendSettings), 1500);
        store.UpdateSysSettings(reader.ReadSettings<devSysSettings_t>((byte)DeviceCmd.ReciveSettings),
                                reader.ReadSettings<devSysSettings_t>((byte)DeviceCmd.ReciveSettings));
        Assert.True(store.CompareSettings());
        Assert.True(store._sys.flags.isWater);
        Assert.Equal((byte)PasswordStausCode.Complite, Login("4321"));
        Assert.Equal((byte)PasswordStausCode.Denied, Login(Board.FactoryPassword));

        // A reset packet with the Reset code brings the factory password back.
        facade.SendPacket([(byte)DeviceCmd.reset, (byte)PasswordStausCode.Reset]);
        Assert.Equal((byte)PasswordStausCode.Complite, Login(Board.FactoryPassword));
    }

    [Fact]
    public void TheClockSetOnTheBoardIsReportedWithItsAddresses()
    {
        rig.Replug(new Board());
        var states = new BlockingCollection<DevStateItem>();
        // UpdateProperty is static, so the handler is removed in finally.
        DevState.UpdateProperty += states.Add;
        try
        {
            var time = new DateTime(2030, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            // As TimeSettingsViewModel sets the clock: 0x10, then Unix seconds.
            var reply = rig.Get<IHidSharpFacade>().SendPacketAsync([0x10, .. BitConverter.GetBytes((int)(time - DateTime.UnixEpoch).TotalSeconds)], 1000);
            Assert.Equal([0x10, 0], reply);

            DevStateItem item;
            // Reports taken before the clock changed are skipped. The first report at or after the
            // set time must be within 5 s of it.
            do item = BoardFixture.Take(states);
            while (item.DateTime < time);
            Assert.InRange(item.DateTime, time, time.AddSeconds(5));
            Assert.Equal(("192.168.1.50", "255.255.255.0", "192.168.1.1", "02:31:4B:07", true),
                (item.Ip, item.Mask, item.GateWay, item.MacAddr, item.IsLinkUp));
        }
        finally
        {
            DevState.UpdateProperty -= states.Add;
        }
    }

    [Fact]
    public void ASchedulerTaskIsWrittenBackAndHeldToTheSetPointLimits()
    {
        var board = new Board();
        // Setting this byte makes task 0 read as on after the replug.
        board.Scheduler[4] = 0x01;
        rig.Replug(board);
        var service = SchedulerService.Instance;
        Assert.True(service.Tasks[0].on);
        var errors = new List<string>();
        service.ErrorProperty = errors.Add;

        // The board's limits are 15.0 to 30.0 degrees.
        service.Tasks[1].temp = 22.5;
        // 35 is above the 30.0 limit, so it is refused: the value stays 22.5 and one error goes to
        // ErrorProperty.
        service.Tasks[1].temp = 35;
        ((Entities.Base.SchedulerSettings.tasks_t)service.Tasks[1]).hour = 6;
        Assert.Equal(22.5, service.Tasks[1].temp);
        Assert.Single(errors);

        // The whole scheduler is sent with SendScheduler, and the board answers with that command
        // byte and 0.
        var reply = rig.Get<IHidSharpFacade>().SendPacketAsync(BoardEntitiesHandlerHelper.Serialize(service.Scheduler, (byte)DeviceCmd.SendScheduler), 350);
        Assert.Equal([(byte)DeviceCmd.SendScheduler, 0], reply);
        // Tasks start at byte 4 and take 8 bytes each. Task 1's hour is at 4+8+1, and its
        // temperature is a UInt16 in tenths at 4+8+6, so 22.5 is stored as 225.
        Assert.Equal(225, BitConverter.ToUInt16(board.Scheduler, 4 + 8 + 6));
        Assert.Equal(6, board.Scheduler[4 + 8 + 1]);
    }
}
