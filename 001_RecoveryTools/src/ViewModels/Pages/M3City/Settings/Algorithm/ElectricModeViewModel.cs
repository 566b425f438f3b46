/*
 * Binds a heat PWM period and a boolean flag to the device settings in SettingsStore, and shows
 * the store's min and max beside the period. Edits pass through the generated change hooks into
 * _store._settingsDev, and UpdateDev then decides whether the send button is active.
 * HeatPwmPeriodInitial takes a snapshot of the stored period at construction and again after each
 * successful send, through the base UpdateInitialProperty hook. Navigation adds and removes this
 * page as a property observer and reloads its values.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm
{
    public partial class ElectricModeViewModel : SettingsBase, IObserverProperty, INavigationAware
    {
        [ObservableProperty] private string _heatPwmPeriod;
        [ObservableProperty] private bool _useBresem;
        [ObservableProperty] private string _heatPwmPeriodMax;
        [ObservableProperty] private string _heatPwmPeriodMin;
        [ObservableProperty] private string _heatPwmPeriodInitial;
        
        
        public ElectricModeViewModel(SettingsStore store, IObservable observable, IObservableProperty observableProperty, IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs) : base(store, reader, hidSharp, logs)
        {
            // The base constructor does not assign _observable, but the base send path uses it to
            // post messages, so it is set here.
            _store = store;
            _observable = observable;
            _observableProperty = observableProperty;

            Initial(out var heatPwmPeriod);
            HeatPwmPeriodInitial = heatPwmPeriod;
            
            UpdateProperty();
        }
        
        protected override void UpdateInitialProperty()
        {
            Initial(out var heatPwmPeriod);
            HeatPwmPeriodInitial = heatPwmPeriod;
        }

        public void UpdateProperty()
        {
            Initial(out var heatPwmPeriod);
            HeatPwmPeriod = heatPwmPeriod;
            UseBresem = _store._settingsDev.usePwmBresem;
            HeatPwmPeriodMax = string.Join(".", _store._maxValueDevSettings.algo.heatPwmPeriod);
            HeatPwmPeriodMin = string.Join(".", _store._minValueDevSettings.algo.heatPwmPeriod);
        }

        public Task OnNavigatedToAsync()
        {
            _observableProperty.AddObserverProperty(this);
            // UpdateDev runs first so the button matches the store even when UpdateProperty
            // changes no property.
            UpdateDev();
            UpdateProperty();
            return Task.CompletedTask;
        }

        public Task OnNavigatedFromAsync()
        {
            _observableProperty.RemoveObserverProperty(this);
            return Task.CompletedTask;
        }

        private void Initial(out string heatPwmPeriod)
        {
            // The field accepts a byte (see OnHeatPwmPeriodChanged), so the join has one element
            // and yields its text, e.g. 20 becomes "20".
            heatPwmPeriod = string.Join(".", _store._settingsDev.algo.heatPwmPeriod);
        }
    
        partial void OnHeatPwmPeriodChanged(string? value)
        {
            // Text that is empty, non-numeric or outside 0..255, e.g. "300", is ignored, so the
            // store and the button state keep their previous values.
            if(!byte.TryParse(value, out var result)) return;
            _store._settingsDev.algo.heatPwmPeriod = result;
            UpdateDev();
        }
        
        partial void OnUseBresemChanged(bool value)
        {
            _store._settingsDev.usePwmBresem = value;
            UpdateDev();
        }
    }
}
