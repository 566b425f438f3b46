/*
 * Shared base for one alarm entry in the device settings, picked by an index. The constructor and
 * UpdateProperty copy that entry's enable flag, action and delay, plus the delay limits, from the
 * store into bindable properties. Edits flow back through the generated change hooks, which write
 * the store and call UpdateDev. While the page is shown, it is registered with the property
 * observable.
 */
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Core.Entities.Enums;
using System.Threading.Tasks;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents.Base.M3City;

public abstract partial class AccidentBase : SettingsBase, IObserverProperty, INavigationAware
{
    /// <summary>
    /// Position of this alarm in the store's alarm arrays. The same index is used for the current
    /// settings and for the min and max settings.
    /// </summary>
    private readonly int _index;

    [ObservableProperty]
    private bool _isEnable;

    [ObservableProperty]
    private int _actionValue;

    [ObservableProperty]
    private string _delay;

    [ObservableProperty]
    private string _delayMin;

    [ObservableProperty]
    private string _delayMax;

    [ObservableProperty]
    public string _title;

    public AccidentBase(
        SettingsStore store,
        IObservable observable,
        IObservableProperty observableProperty,
        IReader reader,
        IHidSharpFacade hidSharp,
        IApplicationLogs logs,
        int index) : base(store, reader, hidSharp, logs)
    {
        _index = index;
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;
        UpdateProperty();
    }

    /// <summary>
    /// A generated change hook runs only when the new value differs from the current one. So a
    /// refresh can write the same value back to the store and call UpdateDev.
    /// </summary>
    public void UpdateProperty()
    {
        IsEnable = _store._settingsDev.alarm[_index].enable;
        ActionValue = (int) _store._settingsDev.alarm[_index].action;
        Delay = string.Join(".", _store._settingsDev.alarm[_index].delay);
        DelayMin = string.Join(".", _store._minValueDevSettings.alarm[_index].delay);
        DelayMax = string.Join(".", _store._maxValueDevSettings.alarm[_index].delay);
        // Lets subclasses load their extra fields after the base ones.
        UpdatePropertyExtension();
    }

    protected virtual void UpdatePropertyExtension()
    {
    }

    public Task OnNavigatedToAsync()
    {
        // Registration lasts only while the page is shown, because OnNavigatedFromAsync removes
        // it.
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

    partial void OnIsEnableChanged(bool value)
    {
        _store._settingsDev.alarm[_index].enable = value;
        UpdateDev();
    }

    partial void OnActionValueChanged(int value)
    {
        // The value is cast through byte, so it wraps: 258 becomes action 2.
        _store._settingsDev.alarm[_index].action = (alarmAction_t) (byte) value;
        UpdateDev();
    }

    partial void OnDelayChanged(string value)
    {
        // Text that is not a whole number from 0 to 255, such as "-1", "256" or "1.5", leaves the
        // stored delay unchanged and sends nothing. DelayMin and DelayMax are not checked here.
        if (!byte.TryParse(value, out var val))
        {
            return;
        }

        _store._settingsDev.alarm[_index].delay = val;
        UpdateDev();
    }
}
