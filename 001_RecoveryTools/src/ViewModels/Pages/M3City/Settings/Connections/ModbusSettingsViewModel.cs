/*
 * Binds the Modbus TCP/RTU connection settings page to the device settings held in the shared
 * store. UpdateProperty copies the store's values into bindable properties, and the generated
 * change handlers write each edit back into the store and call UpdateDev. The page registers as a
 * property observer only while it is navigated to. Raw address and delay values are also kept as
 * "Initial" strings, taken in the constructor and again in UpdateInitialProperty.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Connections;

public partial class ModbusSettingsViewModel : SettingsBase, IObserverProperty, INavigationAware
{
    public ModbusSettingsViewModel(SettingsStore store, IObservable observable, IObservableProperty observableProperty, IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs) : base(store, reader, hidSharp, logs)
    {
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;

        // The snapshot is taken before UpdateProperty runs, so it holds the store's values as they
        // were at construction.
        Initial(out var mbRtuAddr, out var mbRtuDelay);
        MbRtuAddrInitial = mbRtuAddr;
        MbRtuDelayInitial = mbRtuDelay;

        UpdateProperty();
    }

    protected override void UpdateInitialProperty()
    {
        Initial(out var mbRtuAddr, out var mbRtuDelay);
        MbRtuAddrInitial = mbRtuAddr;
        MbRtuDelayInitial = mbRtuDelay;
    }

    [ObservableProperty] private bool _tcp;
    [ObservableProperty] private bool _rtu;

    /// <summary>
    /// The store keeps only the position in this list, not the rate. For example, a stored
    /// mbRtuBaudrate of 5 selects 9600, so reordering or inserting entries changes what every
    /// stored index means.
    /// </summary>
    [ObservableProperty] private ObservableCollection<int> _mbRtuBaudrate =
    [
        300, 600, 1200, 2400, 4800, 9600
      , 14400, 19200, 38400, 56000, 57600, 115200
    ];

    [ObservableProperty] private int _mbRtuBaudrateSelectedItem;

    [ObservableProperty] private bool _none;
    [ObservableProperty] private bool _even;
    [ObservableProperty] private bool _odd;

    [ObservableProperty] private string _mbRtuAddr;
    [ObservableProperty] private string _mbRtuDelay;
    [ObservableProperty] private string _mbRtuAddrMax;
    [ObservableProperty] private string _mbRtuAddrMin;
    [ObservableProperty] private string _mbRtuDelayMax;
    [ObservableProperty] private string _mbRtuDelayMin;
    [ObservableProperty] private string _mbRtuAddrInitial;
    [ObservableProperty] private string _mbRtuDelayInitial;

    /// <summary>
    /// Each assignment that changes a value fires its On…Changed handler, which writes the same
    /// value back to the store and calls UpdateDev.
    /// </summary>
    public void UpdateProperty()
    {
        Tcp = _store._settingsDev.mbFlag.tcp;
        Rtu = _store._settingsDev.mbFlag.rtu;

        Initial(out var mbRtuAddr, out var mbRtuDelay);
        MbRtuAddr = mbRtuAddr;
        MbRtuDelay = mbRtuDelay;

        MbRtuBaudrateSelectedItem = MbRtuBaudrate[_store._settingsDev.mbRtuBaudrate];

        var parity = _store._settingsDev.mbRtuParity;
        // Parity codes are 0 for none, 1 for even and 2 for odd, mapped onto three mutually
        // exclusive flags.
        None = parity == 0;
        Even = parity == 1;
        Odd = parity == 2;

        MbRtuAddrMax = string.Join(".", _store._maxValueDevSettings.mbRtuAddr);
        MbRtuAddrMin = string.Join(".", _store._minValueDevSettings.mbRtuAddr);
        MbRtuDelayMax = string.Join(".", _store._maxValueDevSettings.mbRtuDelay);
        MbRtuDelayMin = string.Join(".", _store._minValueDevSettings.mbRtuDelay);
    }

    public Task OnNavigatedToAsync()
    {
        _observableProperty.AddObserverProperty(this);

        // UpdateDev runs before the properties are refreshed, so the page reads the store after
        // that call.
        UpdateDev();
        UpdateProperty();

        return Task.CompletedTask;
    }

    public Task OnNavigatedFromAsync()
    {
        // Unregistering stops property notifications from reaching the page after it is left.
        _observableProperty.RemoveObserverProperty(this);
        return Task.CompletedTask;
    }


    private void Initial(out string mbRtuAddr, out string mbRtuDelay)
    {
        // Joining a single byte just yields its decimal text, for example 17 becomes "17".
        mbRtuAddr = string.Join(".", _store._settingsDev.mbRtuAddr);
        mbRtuDelay = string.Join(".", _store._settingsDev.mbRtuDelay);
    }

    partial void OnTcpChanged(bool value)
    {
        _store._settingsDev.mbFlag.tcp = value;
        UpdateDev();
    }

    partial void OnRtuChanged(bool value)
    {
        _store._settingsDev.mbFlag.rtu = value;
        UpdateDev();
    }

    partial void OnMbRtuBaudrateSelectedItemChanged(int value)
    {
        // This looks up the selected rate's position in MbRtuBaudrate and stores it as a byte. For
        // example, 19200 is stored as 7.
        byte index = (byte)MbRtuBaudrate.IndexOf(value);

        _store._settingsDev.mbRtuBaudrate = index;
        UpdateDev();
    }

    partial void OnNoneChanged(bool value)
    {
        // Unchecking a flag writes nothing, so only the newly selected option sets the parity.
        if (!value) return;

        _store._settingsDev.mbRtuParity = 0;
        UpdateDev();
    }

    partial void OnEvenChanged(bool value)
    {
        if (!value) return;

        _store._settingsDev.mbRtuParity = 1;
        UpdateDev();
    }

    partial void OnOddChanged(bool value)
    {
        if (!value) return;

        _store._settingsDev.mbRtuParity = 2;
        UpdateDev();
    }

    partial void OnMbRtuAddrChanged(string value)
    {
        // Text that isn't a whole number from 0 to 255, such as "300" or "", leaves the store
        // unchanged. The Min/Max strings are not checked here.
        if (!byte.TryParse(value, out var mbRtuAddr)) return;

        _store._settingsDev.mbRtuAddr = mbRtuAddr;
        UpdateDev();
    }

    partial void OnMbRtuDelayChanged(string value)
    {
        if (!byte.TryParse(value, out var mbRtuDelay)) return;

        _store._settingsDev.mbRtuDelay = mbRtuDelay;
        UpdateDev();
    }
}
