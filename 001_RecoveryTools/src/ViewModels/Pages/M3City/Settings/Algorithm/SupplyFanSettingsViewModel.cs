/*
 * Shows the supply fan's maximum and minimum speed settings from the shared settings store, with
 * their limit values, and writes edited speeds back to the store. Initial formats the current
 * store values. The constructor and UpdateInitialProperty copy them into the Initial properties,
 * while UpdateProperty copies them into the editable properties and formats the limits from the
 * min and max records. Each valid edit updates the store, then calls the base class's UpdateDev.
 * While the page is shown, the model is registered as a property observer.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm
{
    public partial class SupplyFanSettingsViewModel : SettingsBase, IObserverProperty, INavigationAware
    {
        [ObservableProperty]
        private string _fan1SpeedMax;

        [ObservableProperty]
        private string _fan1SpeedMin;

        [ObservableProperty]
        private string _fan1SpeedMaxMaxValue;

        [ObservableProperty]
        private string _fan1SpeedMaxMinValue;

        [ObservableProperty]
        private string _fan1SpeedMinMaxValue;

        [ObservableProperty]
        private string _fan1SpeedMinMinValue;

        [ObservableProperty]
        private string? _fan1SpeedMaxInitial;

        [ObservableProperty]
        private string? _fan1SpeedMinInitial;

        public SupplyFanSettingsViewModel(SettingsStore store, IObservable observable, IObservableProperty observableProperty, IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs)
            : base(store, reader, hidSharp, logs)
        {
            _store = store;
            _observable = observable;
            _observableProperty = observableProperty;
            Initial(out string fan1SpeedMax, out string fan1SpeedMin);
            Fan1SpeedMaxInitial = fan1SpeedMax;
            Fan1SpeedMinInitial = fan1SpeedMin;

            UpdateProperty();
        }

        protected override void UpdateInitialProperty()
        {
            Initial(out string fan1SpeedMax, out string fan1SpeedMin);
            Fan1SpeedMaxInitial = fan1SpeedMax;
            Fan1SpeedMinInitial = fan1SpeedMin;
        }
        public void UpdateProperty()
        {
            Initial(out string fan1SpeedMax, out string fan1SpeedMin);
            // When the text differs, these assignments run the change handlers below, which write
            // the values back into the store and call UpdateDev.
            Fan1SpeedMax = fan1SpeedMax;
            Fan1SpeedMin = fan1SpeedMin;

            Fan1SpeedMaxMaxValue = string.Join(", ", _store._maxValueDevSettings.algo.fan1SpeedMax);
            Fan1SpeedMaxMinValue = string.Join(", ", _store._minValueDevSettings.algo.fan1SpeedMax);
            Fan1SpeedMinMaxValue = string.Join(", ", _store._maxValueDevSettings.algo.fan1SpeedMin);
            Fan1SpeedMinMinValue = string.Join(", ", _store._minValueDevSettings.algo.fan1SpeedMin);
        }

        public Task OnNavigatedToAsync()
        {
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

        void Initial(out string fan1SpeedMax, out string fan1SpeedMin)
        {
            // string.Join on a single value yields just its text.
            fan1SpeedMax = string.Join(", ", _store._settingsDev.algo.fan1SpeedMax);
            fan1SpeedMin = string.Join(", ", _store._settingsDev.algo.fan1SpeedMin);
        }

        partial void OnFan1SpeedMaxChanged(string? value)
        {
            // Non-numeric text or values outside 0 to 65535 are ignored and leave the store
            // unchanged.
            if (!ushort.TryParse(value, out ushort Fan1SpeedMaxNewValue))
                return;

            _store._settingsDev.algo.fan1SpeedMax = Fan1SpeedMaxNewValue;
            UpdateDev();
        }

        partial void OnFan1SpeedMinChanged(string? value)
        {
            // This is parsed as a byte, so the minimum speed accepts only 0 to 255; anything else,
            // such as 300, is ignored.
            if (!byte.TryParse(value, out byte Fan1SpeedMinNewValue))
                return;

            _store._settingsDev.algo.fan1SpeedMin = Fan1SpeedMinNewValue;
            UpdateDev();
        }
    }
}
