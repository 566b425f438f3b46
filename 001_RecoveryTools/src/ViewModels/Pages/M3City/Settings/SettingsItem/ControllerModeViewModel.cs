/*
 * Binds two controller flags, debug and test, to the otherFlag fields of the shared SettingsStore
 * device settings. Toggling either property writes the flag into the store and calls UpdateDev
 * from SettingsBase. On navigation the view model registers as a property observer, calls
 * UpdateDev and then reloads both flags from the store. On leaving the page it unregisters.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.SettingsItem;

public partial class ControllerModeViewModel : SettingsBase, IObserverProperty, Wpf.Ui.Abstractions.Controls.INavigationAware
{
    [ObservableProperty] private bool _debugMode;

    [ObservableProperty] private bool _testMode;

    public ControllerModeViewModel(SettingsStore store,
        IObservable observable, IObservableProperty observableProperty,
        IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs) : base(
        store, reader, hidSharp, logs)
    {
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;
        // When a stored flag differs from the current value, the generated setter runs the
        // matching change handler. That handler writes the same value back and calls UpdateDev.
        UpdateProperty();
    }

    public void UpdateProperty()
    {
        DebugMode = _store._settingsDev.otherFlag.debug;
        TestMode = _store._settingsDev.otherFlag.test;
    }
    
    partial void OnDebugModeChanged(bool value)
    {
        _store._settingsDev.otherFlag.debug = value;
        UpdateDev();
    }
    
    partial void OnTestModeChanged(bool value)
    {
        _store._settingsDev.otherFlag.test = value;
        UpdateDev();
    }
        
    public Task OnNavigatedToAsync()
    {
        // Registration lasts only while the page is shown and is undone in OnNavigatedFromAsync.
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
}
