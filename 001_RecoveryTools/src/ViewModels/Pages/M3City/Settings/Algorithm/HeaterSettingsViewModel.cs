using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Enums;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;

public partial class HeaterSettingsViewModel : SettingsBase, IObserverProperty, INavigationAware
{
    /// <summary>
    /// Each editable field holds the text of one value from the store's device settings. Its change
    /// handler further down parses that text back into the store.
    /// </summary>
    [ObservableProperty] private string _timeWarmUp;
    [ObservableProperty] private string _timeDefrost;

    [ObservableProperty] private string _timeWarmUpMin;
    [ObservableProperty] private string _timeWarmUpMax;

    [ObservableProperty] private string _timeDefrostMin;
    [ObservableProperty] private string _timeDefrostMax;

    [ObservableProperty] private string _nanosRollTime;
    [ObservableProperty] private string _nanosRollTimeMin;
    [ObservableProperty] private string _nanosRollTimeMax;


    /// <summary>
    /// These hold the store's values as read at construction and again whenever
    /// UpdateInitialProperty runs. Edits to the editable fields do not change them.
    /// </summary>
    [ObservableProperty] private string _timeWarmUpInitial;
    [ObservableProperty] private string _timeDefrostInitial;
    [ObservableProperty] private string _nanosRollTimeInitial;

    [ObservableProperty] private string _pi2KofP;
    [ObservableProperty] private string _pi2KofI;
    [ObservableProperty] private string _pi2Err;

    [ObservableProperty] private string _pi2KofPMax;
    [ObservableProperty] private string _pi2KofPMin;
    [ObservableProperty] private string _pi2KofIMax;
    [ObservableProperty] private string _pi2KofIMin;
    [ObservableProperty] private string _pi2ErrMax;
    [ObservableProperty] private string _pi2ErrMin;

    [ObservableProperty] private string _pi2KofPInitial;
    [ObservableProperty] private string _pi2KofIInitial;
    [ObservableProperty] private string _pi2ErrInitial;
    
    public HeaterSettingsViewModel(SettingsStore store, IObservable observable,
        IObservableProperty observableProperty, IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs)
        : base(store, reader, hidSharp, logs)
    {
        // Every read and write below goes through this store reference, so this view model and the
        // store share one set of device settings.
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;
        Initial(out var timeWarmUp, out var timeDefrost, out var nanosRollTime); // запись начальных параметров

        TimeWarmUpInitial = timeWarmUp;
        TimeDefrostInitial = timeDefrost;
        NanosRollTimeInitial = nanosRollTime;

        InitialPi(out var pi2KofP, out var pi2KofI, out var pi2Err); // запись начальных параметров

        Pi2KofPInitial = pi2KofP;
        Pi2KofIInitial = pi2KofI;
        Pi2ErrInitial = pi2Err;

        // The editable fields are filled after the snapshot. Each assignment that changes a field
        // runs its change handler, which parses the same text back into the store and calls
        // UpdateDev.
        UpdateProperty();
    }
    
    /// <summary>
    /// This re-reads the store so the snapshot matches its current values. The editable fields are
    /// left as they are.
    /// </summary>
    protected override void UpdateInitialProperty()
    {
        Initial(out var timeWarmUp, out var timeDefrost, out var nanosRollTime);
        TimeWarmUpInitial = timeWarmUp;
        TimeDefrostInitial = timeDefrost;
        NanosRollTimeInitial = nanosRollTime;
        
        InitialPi(out var pi2KofP, out var pi2KofI, out var pi2Err);
        Pi2KofPInitial = pi2KofP;
        Pi2KofIInitial = pi2KofI;
        Pi2ErrInitial = pi2Err;
    }
    
    
    /// <summary>
    /// The editable fields are copied from the store, and the limit texts from the store's minimum
    /// and maximum records. The handlers write the editable values back, so this round trip leaves
    /// the same numbers in the store.
    /// </summary>
    public void UpdateProperty()
    {
        Initial(out var timeWarmUp, out var timeDefrost, out var nanosRollTime); // запись начальных параметров

        TimeWarmUp = timeWarmUp;
        TimeDefrost = timeDefrost;
        NanosRollTime = nanosRollTime;

        // The limits come from separate minimum and maximum records in the store, not from the
        // current device settings.
        TimeWarmUpMin = string.Join(".", _store._minValueDevSettings.timeWarmUp);
        TimeWarmUpMax = string.Join(".", _store._maxValueDevSettings.timeWarmUp);

        TimeDefrostMin = string.Join(".", _store._minValueDevSettings.timeDefrost);
        TimeDefrostMax = string.Join(".", _store._maxValueDevSettings.timeDefrost);

        NanosRollTimeMin = string.Join(".", _store._minValueDevSettings.nanosRollTime);
        NanosRollTimeMax = string.Join(".", _store._maxValueDevSettings.nanosRollTime);


        InitialPi(out var pi2KofP, out var pi2KofI, out var pi2Err); // запись начальных параметров
        Pi2KofP = pi2KofP;
        Pi2KofI = pi2KofI;
        Pi2Err = pi2Err;

        Pi2KofPMax = string.Join(".", _store._maxValueDevSettings.algo.pi2KofP);
        Pi2KofPMin = string.Join(".", _store._minValueDevSettings.algo.pi2KofP);
        Pi2KofIMax = string.Join(".", _store._maxValueDevSettings.algo.pi2KofI);
        Pi2KofIMin = string.Join(".", _store._minValueDevSettings.algo.pi2KofI);
        Pi2ErrMax = string.Join(".", _store._maxValueDevSettings.algo.pi2Err);
        Pi2ErrMin = string.Join(".", _store._minValueDevSettings.algo.pi2Err);
    }

    public Task OnNavigatedToAsync()
    {
        // The page registers for property notifications first, then calls UpdateDev, and only then
        // reads the store, so the fields show the store as it stands after UpdateDev.
        _observableProperty.AddObserverProperty(this);
        UpdateDev();
        UpdateProperty();
        return Task.CompletedTask;
    }

    public Task OnNavigatedFromAsync()
    {
        // This undoes the AddObserverProperty call made in OnNavigatedToAsync.
        _observableProperty.RemoveObserverProperty(this);
        return Task.CompletedTask;
    }

    private void Initial(out string timeWarmUp, out string timeDefrost, out string nanosRollTime)
    {
        // The handlers assign a byte to each of these values, so each is a single number. Join
        // with one item returns just its text, for example 15 becomes "15", and the separator
        // never appears.
        timeWarmUp = string.Join(".", _store._settingsDev.timeWarmUp);
        timeDefrost = string.Join(".", _store._settingsDev.timeDefrost);
        nanosRollTime = string.Join(".", _store._settingsDev.nanosRollTime);
    }

    private void InitialPi(out string pi2KofP, out string pi2KofI, out string pi2Err)
    {
        // The PI values are read from the nested algo record rather than from the top level of the
        // device settings.
        pi2KofP = string.Join(".", _store._settingsDev.algo.pi2KofP);
        pi2KofI = string.Join(".", _store._settingsDev.algo.pi2KofI);
        pi2Err = string.Join(".", _store._settingsDev.algo.pi2Err);
    }


    /** Событие Изменение свойств **/

    partial void OnTimeWarmUpChanged(string value)
    {
        // byte.TryParse accepts only whole numbers from 0 to 255, with surrounding whitespace
        // allowed. Text such as "300", "-1", "2.5" or an empty string leaves the store unchanged
        // and skips UpdateDev, and the field keeps the typed text.
        if (byte.TryParse(value, out var result))
        {
            _store._settingsDev.timeWarmUp = result;
            UpdateDev();
        }
    }

    partial void OnTimeDefrostChanged(string value)
    {
        if (byte.TryParse(value, out var result))
        {
            // The parsed value replaces the stored one, and UpdateDev runs only after the store
            // already holds it.
            _store._settingsDev.timeDefrost = result;
            UpdateDev();
        }
    }

    partial void OnNanosRollTimeChanged(string value)
    {
        if (byte.TryParse(value, out var result))
        {
            // For example, "20" stores 20 in nanosRollTime and then calls UpdateDev.
            _store._settingsDev.nanosRollTime = result;
            UpdateDev();
        }
    }

    partial void OnPi2KofPChanged(string value)
    {
        if (byte.TryParse(value, out var result))
        {
            // The PI handlers write into the nested algo record but follow the same parse, store
            // and UpdateDev rule as the time values.
            _store._settingsDev.algo.pi2KofP = result;
            UpdateDev();
        }
    }

    partial void OnPi2KofIChanged(string value)
    {
        if (byte.TryParse(value, out var result))
        {
            // For example, " 4 " parses to 4 and is stored, while "4a" is ignored.
            _store._settingsDev.algo.pi2KofI = result;
            UpdateDev();
        }
    }

    partial void OnPi2ErrChanged(string value)
    {
        if (byte.TryParse(value, out var result))
        {
            // For example, "7" stores 7 in algo.pi2Err and calls UpdateDev, while "256" overflows
            // a byte and changes nothing.
            _store._settingsDev.algo.pi2Err = result;
            UpdateDev();
        }
    }
}
