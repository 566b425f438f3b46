/*
 * Mirrors three fan flags of the stored device settings, offFanHeater, useSeparate and
 * unitsPercent, as bindable booleans. Each toggle writes its flag into the store, broadcasts a
 * FanSettingsChanged message carrying all three current values as a tuple, and then calls
 * UpdateDev. UpdateProperty pulls the flags back from the store and runs on construction and
 * whenever the page is navigated to.
 */
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.ComponentModel;

using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Enums;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;

using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm
{
    // Интерфейс INavigationAware позволяет упростить навигацию
    // https://wpfui.lepo.co/documentation/class_wpf_ui_1_1_controls_1_1_navigation_view.html#ae9cccc25d8e9cf03d21b72604811f9ff
    public partial class FanSettingsViewModel : SettingsBase, IObserverProperty, INavigationAware
    {
        public FanSettingsViewModel(
            SettingsStore store,
            IReader reader,
            IObservable observable,
            IObservableProperty observableProperty,
            IHidSharpFacade hidSharp,
            IApplicationLogs logs
            )
            : base(store, reader, hidSharp, logs)
        {
            _store = store;
            _observable = observable;
            // _observable must be set before UpdateProperty, because any flag that changes from
            // its default false raises a handler that calls NotifyObservers on it.
            _observableProperty = observableProperty;
            UpdateProperty();
        }

        public void UpdateProperty()
        {
            // The flags are assigned one at a time, so a handler fired here sends a tuple in which
            // later flags still hold their previous values, e.g. on construction with all three
            // true in the store the first message is (true, false, false).
            IsActiveReduceSpeed = _store._settingsDev.FanFlags.offFanHeater;
            IsSeparateControl = _store._settingsDev.FanFlags.useSeparate;
            IsValuePercent = _store._settingsDev.FanFlags.unitsPercent;
        }

        // метод, который вызывается при выборе страницы
        public Task OnNavigatedToAsync()
        {
            UpdateProperty();
            UpdateDev();
            return Task.CompletedTask;
        }

        // Task - метод, когда уходишь со страницы
        public Task OnNavigatedFromAsync()
        {
            return Task.CompletedTask;
        }


        // для установки
        [ObservableProperty] private bool _isActiveReduceSpeed;

        [ObservableProperty] private bool _isSeparateControl;

        [ObservableProperty] private bool _isValuePercent;

        partial void OnIsActiveReduceSpeedChanged(bool value)
        {
            _store._settingsDev.FanFlags.offFanHeater = value;

            // The tuple reads the backing fields, which the generated setter has already updated,
            // so it carries the new value of the flag that changed.
            _observable.NotifyObservers(Message.FanSettingsChanged, (
                _isActiveReduceSpeed,
                _isSeparateControl,
                _isValuePercent
            ));
            UpdateDev();
        }

        partial void OnIsSeparateControlChanged(bool value)
        {
            _store._settingsDev.FanFlags.useSeparate = value;

            _observable.NotifyObservers(Message.FanSettingsChanged, (
                _isActiveReduceSpeed,
                _isSeparateControl,
                _isValuePercent
            ));
            UpdateDev();
        }

        partial void OnIsValuePercentChanged(bool value)
        {
            _store._settingsDev.FanFlags.unitsPercent = value;

            _observable.NotifyObservers(Message.FanSettingsChanged, (
                _isActiveReduceSpeed,
                _isSeparateControl,
                _isValuePercent
            ));
            UpdateDev();
        }
    }
}
