/*
 * Binds three algorithm timing values of the device settings in the shared SettingsStore to
 * editable text properties, along with their min and max limits and a snapshot of their initial
 * values. Text entered into a timing property is parsed as a byte, written back to the store, and
 * followed by a call to UpdateDev. The page observer is registered once in the constructor so
 * Update can follow the water flag, while the property observer is added only between navigating
 * to and away from the page.
 */
using System;
using System.Threading.Tasks;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;

public partial class TimingSettingsViewModel : SettingsBase, IObserverProperty, IObserver, INavigationAware
{
    /// <summary>
    /// Changed only through Update when a water flag message arrives.
    /// </summary>
    [ObservableProperty] private bool _isWater;
    [ObservableProperty] private string _timeOpenDamper;
    [ObservableProperty] private string _timeAccelerFan;
    [ObservableProperty] private string _timeBlowHeat;
    [ObservableProperty] private string _timeOpenDamperMin;
    [ObservableProperty] private string _timeOpenDamperMax;
    [ObservableProperty] private string _timeAccelerFanMin;
    [ObservableProperty] private string _timeAccelerFanMax;
    [ObservableProperty] private string _timeBlowHeatMin;
    [ObservableProperty] private string _timeBlowHeatMax;
    /// <summary>
    /// Snapshot of the store values, kept apart from the editable properties; edits never touch it,
    /// only the constructor and UpdateInitialProperty do.
    /// </summary>
    [ObservableProperty] private string _timeOpenDamperInitial;
    [ObservableProperty] private string _timeAccelerFanInitial;
    [ObservableProperty] private string _timeBlowHeatInitial;
    
    public TimingSettingsViewModel(
        SettingsStore store,
        IObservable observable, 
        IObservableProperty observableProperty,
        IReader reader,
        IHidSharpFacade hidSharp,
        IApplicationLogs? logs) : base(store, reader, hidSharp, logs)
    {
        _store = store;
        
        // добавляем страницы для наблюдения
        _observable = observable;
        // Registered once here, unlike the property observer, which is added and removed with
        // navigation.
        _observable.AddObserver(this);
        
        // добавляем свойство для наблюдения
        _observableProperty = observableProperty;
        
        Initial(out string timeOpenDamper, out string timeAccelerFan, out string timeBlowHeat);
        TimeOpenDamperInitial = timeOpenDamper;
        TimeAccelerFanInitial = timeAccelerFan;
        TimeBlowHeatInitial = timeBlowHeat;
        
        // Loads the editable values and their limits from the same store that seeded the initial
        // snapshot above.
        UpdateProperty();
    }
    
    protected override void UpdateInitialProperty()
    {
        Initial(out string timeOpenDamper, out string timeAccelerFan, out string timeBlowHeat);
        TimeOpenDamperInitial = timeOpenDamper;
        TimeAccelerFanInitial = timeAccelerFan;
        TimeBlowHeatInitial = timeBlowHeat;
    }
    
    public void UpdateProperty()
    {
        Initial(out string timeOpenDamper, out string timeAccelerFan, out string timeBlowHeat);
        // Assigning these runs the generated change handlers whenever the text differs from the
        // current one, so each value is parsed, written back to the store and followed by
        // UpdateDev.
        TimeOpenDamper = timeOpenDamper;
        TimeAccelerFan = timeAccelerFan;
        TimeBlowHeat = timeBlowHeat;
        // Limits are shown as given by the store and are not checked against the entered values
        // anywhere in this class.
        TimeOpenDamperMin = string.Join("", _store._minValueDevSettings.algo.timeOpenDamper);
        TimeOpenDamperMax = string.Join("", _store._maxValueDevSettings.algo.timeOpenDamper);
        TimeAccelerFanMin = string.Join("", _store._minValueDevSettings.algo.timeAccelerFan);
        TimeAccelerFanMax = string.Join("", _store._maxValueDevSettings.algo.timeAccelerFan);
        TimeBlowHeatMin = string.Join("", _store._minValueDevSettings.algo.timeBlowHeat);
        TimeBlowHeatMax = string.Join("", _store._maxValueDevSettings.algo.timeBlowHeat);
    }

    public Task OnNavigatedToAsync()
    {
        // подписываем страницу на обновление свойства
        _observableProperty.AddObserverProperty(this);
        
        UpdateDev();// вызов обязательно до обновления свойств !!!!
        UpdateProperty();
        return Task.CompletedTask;
    }

    public Task OnNavigatedFromAsync()
    {
        // удаляем обновление свойства для этой страницы
        _observableProperty.RemoveObserverProperty(this);
        return Task.CompletedTask;
    }
    
    private void Initial(out string timeOpenDamper, out string timeAccelerFan, out string timeBlowHeat)
    {
        // A single value passed to string.Join yields just its text, so the "." separator does not
        // appear; a stored 45 becomes "45".
        timeOpenDamper = string.Join(".", _store._settingsDev.algo.timeOpenDamper);
        timeAccelerFan = string.Join(".", _store._settingsDev.algo.timeAccelerFan);
        timeBlowHeat = string.Join(".", _store._settingsDev.algo.timeBlowHeat);
    }
    
    partial void OnTimeOpenDamperChanged(string value)
    {
        // For example, "45" stores 45, while "", "-1", "300" or "4.5" fail byte parsing and leave
        // the store untouched with no UpdateDev call, although the property keeps the rejected
        // text.
        if (!byte.TryParse(value, out byte result))
            return;
        _store._settingsDev.algo.timeOpenDamper = result;
        UpdateDev();
    }
    partial void OnTimeAccelerFanChanged(string value)
    {
        if (!byte.TryParse(value, out byte result))
            return;
        _store._settingsDev.algo.timeAccelerFan = result;
        UpdateDev();
    }
    partial void OnTimeBlowHeatChanged(string value)
    {
        if (!byte.TryParse(value, out byte result))
            return;
        _store._settingsDev.algo.timeBlowHeat = result;
        UpdateDev();
    }

    /// <summary>
    /// Follows the water heater flag of the system settings.
    /// </summary>
    public void Update<T>(T message, object msg)
    {
        // Any other message type, or a payload that is not a bool, is ignored.
        if (message is Core.Enums.Message.SendWaterFlag && msg is bool isWater)
        {
            IsWater = isWater;
        }
    }
}
