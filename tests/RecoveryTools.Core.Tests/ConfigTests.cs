/*
 * Tests the configuration manager against the shared virtual board. They save the store's settings
 * to named files, then list, rename, delete and load them back, counting FilesInvoke events and
 * observer notifications. They also write a saved configuration to the board, where the board's
 * last four settings bytes depend on BoardInfo.FirmwareVer. The last test checks that the
 * auto-save flag and the theme can be read back by new instances. The class registers itself as an
 * IObserverProperty so it can count the UpdateProperty calls that a load raises.
 */
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Property;
using RecoveryTools.Core.Services;
using VirtualBoard;
using Wpf.Ui.Appearance;

namespace RecoveryTools.Core.Tests;

[Collection("board")]
public class ConfigTests(BoardFixture rig) : IObserverProperty
{
    /// <summary>
    /// Counts UpdateProperty calls, but only while this instance is registered as an observer
    /// around the load.
    /// </summary>
    private int _updates;

    void IObserverProperty.UpdateProperty() => _updates++;

    [Fact]
    public void ConfigurationsAreSavedListedRenamedDeletedAndLoaded()
    {
        var manager = rig.Get<IConfigBoardManager>();
        var store = rig.Get<SettingsStore>();
        // The fixture and its config directory are shared by the whole collection, so any saved
        // files left by other tests are deleted first.
        foreach (var name in manager.GetBoardSaving())
            manager.DeleteBoardConfig(name);
        int changes = 0;
        // The test expects four events in total, across the two saves, the accepted rename and the
        // delete.
        manager.FilesInvoke += () => changes++;

        // Each save records mbRtuAddr as it is at that moment, so "first" holds 7 and "second"
        // holds 8. After "first" is renamed to "third", loading "third" gives back 7.
        store._settingsDev.mbRtuAddr = 7;
        Assert.True(manager.SaveBoardFileConfig("first"));
        store._settingsDev.mbRtuAddr = 8;
        Assert.True(manager.SaveBoardFileConfig("second"));
        Assert.Equal(["first", "second"], manager.GetBoardSaving());

        // Renaming onto a name that is already saved is refused with false.
        Assert.False(manager.RenameBoardConfig("first", newName: "second"));
        Assert.True(manager.RenameBoardConfig("first", newName: "third"));
        manager.DeleteBoardConfig("second");
        Assert.Equal(["third"], manager.GetBoardSaving());
        Assert.Equal(4, changes);

        // The observer is removed in finally, so a failing load cannot leave this instance
        // subscribed to the shared observable.
        rig.Get<IObservableProperty>().AddObserverProperty(this);
        try
        {
            Assert.True(manager.LoadBoardConfig("third"));
        }
        finally
        {
            rig.Get<IObservableProperty>().RemoveObserverProperty(this);
        }
        Assert.Equal(7, store._settingsDev.mbRtuAddr);
        Assert.Equal(1, _updates);
    }

    [Fact]
    public void AConfigurationIsWrittenToTheBoardShortForOldFirmware()
    {
        var board = new Board();
        rig.Replug(board);
        var manager = rig.Get<IConfigBoardManager>();
        var store = rig.Get<SettingsStore>();
        store._settingsDev.mbRtuAddr = 9;
        store._settingsDev.httpPassCrcU = 0x12345678;
        store._sys.flags.useTwoHeater = true;
        manager.SaveBoardFileConfig("board");
        // These are the last four bytes of the board's settings block, where firmware 16 receives
        // httpPassCrcU and firmware 15 gets zero.
        int tail = board.Settings.Length - 4;

        // FirmwareVer is static and shared by every test, so it is set back to 0 at the end.
        BoardInfo.FirmwareVer = 15;
        Assert.True(manager.SaveBoardConfig("board"));
        // The mbRtuAddr byte is found at its marshalled offset in devSettings_t.
        Assert.Equal(9, board.Settings[(int)System.Runtime.InteropServices.Marshal.OffsetOf<Entities.Structs.devSettings_t>("mbRtuAddr")]);
        Assert.Equal(0u, BitConverter.ToUInt32(board.Settings, tail));
        Assert.True(store._sys.flags.useTwoHeater);
        // After the write, the store still compares equal to the board for both the device and the
        // system settings.
        Assert.True(store.CompareDev() && store.CompareSettings());

        BoardInfo.FirmwareVer = 16;
        Assert.True(manager.SaveBoardConfig("board"));
        Assert.Equal(0x12345678u, BitConverter.ToUInt32(board.Settings, tail));
        BoardInfo.FirmwareVer = 0;
    }

    [Fact]
    public void TheAutoSaveFlagAndTheThemeOutliveTheirInstances()
    {
        rig.Get<IConfigBoardManager>().SaveBoardSetting(false);
        rig.Get<IConfigThemeManager>().SaveThemeConfig(new ApplicationThemeConfig { Theme = ApplicationTheme.Dark });

        // A new ConfigBoardManager is built outside the container, and a new ConfigThemeManager is
        // created, so the values must come back from the files under the fixture's
        // RECOVERYTOOLS_CONFIG directory.
        Assert.False(ActivatorUtilities.CreateInstance<ConfigBoardManager>(rig.Services).LoadBoardSetting());
        Assert.Equal(ApplicationTheme.Dark, new ConfigThemeManager().LoadThemeConfig().Theme);
    }
}
