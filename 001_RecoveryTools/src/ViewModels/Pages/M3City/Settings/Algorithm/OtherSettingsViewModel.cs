/*
 * Binds four on/off flags and an alarm restart count to the shared settings store. The store's 0/1
 * bytes become bools, and its count becomes text for editing. The constructor and
 * UpdateInitialProperty keep the count's starting text in AlarmRestartCountInitial, while
 * UpdateProperty reloads every current value plus the Max/Min limits. Each change hook writes the
 * edit back into the store and then calls the base UpdateDev.
 */
using System;
using System.Threading.Tasks;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;

public partial class OtherSettingsViewModel : SettingsBase, IObserverProperty, INavigationAware
{
    [ObservableProperty] private bool _tempControl;
    [ObservableProperty] private bool _filterEn;
    [ObservableProperty] private bool _autoStartEn;
    [ObservableProperty] private bool _isDistPower;
        
    [ObservableProperty] private string _alarmRestartCount;
    [ObservableProperty] private string _alarmRestartCountInitial;
    [ObservableProperty] private string _alarmRestartCountMax;
    [ObservableProperty] private string _alarmRestartCountMin;
    
    public OtherSettingsViewModel(SettingsStore store, 
        IObservable observable,
        IObservableProperty observableProperty,
        IReader reader,
        IHidSharpFacade hidSharp,
        IApplicationLogs logs) : base(store, reader, hidSharp, logs)
    {
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;
        // The snapshot is taken before UpdateProperty, so the Initial text reflects the store as
        // it stood at construction.
        Initial(
            out var alarmRestartCount);
        AlarmRestartCountInitial = alarmRestartCount;
        // These assignments fire the generated change hooks for every value that differs from the
        // field default, so a flag stored as 1 is written back as 1 and UpdateDev runs while the
        // object is still being built.
        UpdateProperty();
    }

    protected override void UpdateInitialProperty()
    {
        Initial(
            out var alarmRestartCount);
        AlarmRestartCountInitial = alarmRestartCount;
    }

    public void UpdateProperty()
    {
        // Only a stored 1 reads as true, while 0, 2 or any other byte reads as false, and the
        // hooks below write back just 0 or 1.
        TempControl = _store._settingsDev.algo.tempControl == 1; 
        FilterEn = _store._settingsDev.algo.filterEn == 1;
        AutoStartEn = _store._settingsDev.algo.autoStartEn == 1;  
        IsDistPower = _store._settingsDev.isDistPower == 1;
        
        Initial(
            out var alarmRestartCount);
        AlarmRestartCount = alarmRestartCount;
        AlarmRestartCountMax = string.Join(".", _store._maxValueDevSettings.alarmRestartCount);
        AlarmRestartCountMin = string.Join(".", _store._minValueDevSettings.alarmRestartCount);
    }

    public Task OnNavigatedToAsync()
    {
        // The page registers as an observer first, then UpdateDev runs before UpdateProperty
        // reloads the properties from the store.
        _observableProperty.AddObserverProperty(this);
        UpdateDev();
        UpdateProperty();
        return Task.CompletedTask;
    }

    public Task OnNavigatedFromAsync()
    {
        _observableProperty.RemoveObserverProperty(this);
        return Task.CompletedTask;
    }
    
    private void Initial(
        out string alarmRestartCount)
    {
        alarmRestartCount = string.Join(".", _store._settingsDev.alarmRestartCount);
    }
    
    // bool property
    partial void OnTempControlChanged(bool value)
    {
        _store._settingsDev.algo.tempControl = (byte)(value ? 1 : 0);
        UpdateDev();
       
    }
    
    partial void OnFilterEnChanged(bool value)
    {
        _store._settingsDev.algo.filterEn = (byte)(value ? 1 : 0);
        UpdateDev();
       
    }
    
    partial void OnAutoStartEnChanged(bool value)
    {
        _store._settingsDev.algo.autoStartEn = (byte)(value ? 1 : 0);
        UpdateDev();
       
    }
    
    partial void OnIsDistPowerChanged(bool value)
    {
        _store._settingsDev.isDistPower = (byte)(value ? 1 : 0);
        UpdateDev();
       
    }
    
    
    // set value
    partial void OnAlarmRestartCountChanged(string value)
    {
        // Empty, non-numeric, negative or over-255 text such as "300" fails here, leaving the
        // stored count unchanged and skipping UpdateDev. The Max/Min limits are not compared.
        if (!byte.TryParse(value, out var valueResult))
        {
            return;
        }
        _store._settingsDev.alarmRestartCount = valueResult;
        UpdateDev();
       
    }
}
