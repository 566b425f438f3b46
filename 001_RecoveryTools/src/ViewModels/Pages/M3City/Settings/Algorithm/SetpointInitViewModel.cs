/*
 * Lets the user pick minimum and maximum temperature setpoints from half-degree lists and writes
 * each pick into the shared settings store, which holds them in tenths of a degree. The
 * constructor builds bound labels and option lists from the store's limit records, then loads the
 * current selections. The two selection handlers keep the maximum at least five degrees above the
 * minimum by moving the other selection. Each change ends in the base class's UpdateDev.
 * UpdateInitialProperty sends the parsed pair to the observable as an UpdateUISetpoint message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Enums;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using System.Collections.ObjectModel;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm
{
    public partial class SetpointInitViewModel : SettingsBase, IObserverProperty, INavigationAware
    {
        [ObservableProperty]
        private string? _setTempMinInitial;

        [ObservableProperty]
        private string? _setTempMaxInitial;

        [ObservableProperty]
        private string? _setTempMinMin;

        [ObservableProperty]
        private string? _setTempMinMax;

        [ObservableProperty]
        private string? _setTempMaxMin;

        [ObservableProperty]
        private string? _setTempMaxMax;

        protected override void UpdateInitialProperty()
        {
            // Both selections must parse as numbers; if either is empty or not numeric, no message
            // is sent.
            if (double.TryParse(_setTempMinSelectedItem, out double value1) &&
                double.TryParse(_setTempMaxSelectedItem, out double value2))
            {
                _observable.NotifyObservers(
                    Message.UpdateUISetpoint,
                (value1, value2));
            }
        }

        [ObservableProperty]
        private string? _setTempMinSelectedItem = string.Empty;

        [ObservableProperty]
        private string _setTempMaxSelectedItem = string.Empty;

        [ObservableProperty]
        private ObservableCollection<string> _setTempMinData = new();

        [ObservableProperty]
        private ObservableCollection<string> _setTempMaxData = new();

        public SetpointInitViewModel(SettingsStore store, IObservable observable, IObservableProperty property, IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs)
            : base(store, reader, hidSharp, logs)
        {
            _observable = observable;
            _observableProperty = property;
            // Store limits are kept in tenths, so dividing by 10.0 gives degrees: a stored 150
            // becomes 15.0.
            double setTempMinMin = _store._minValueDevSettings.setTempMin / 10.0;
            double setTempMinMax = _store._maxValueDevSettings.setTempMin / 10.0;
            double setTempMaxMin = _store._minValueDevSettings.setTempMax / 10.0;
            double setTempMaxMax = _store._maxValueDevSettings.setTempMax / 10.0;

            SetTempMinMin = setTempMinMin.ToString("##.0");
            SetTempMinMax = setTempMinMax.ToString("##.0");
            SetTempMaxMin = setTempMaxMin.ToString("##.0");
            SetTempMaxMax = setTempMaxMax.ToString("##.0");

            // The lists are filled in place, stepping by 0.5 up to and including the upper limit.
            // With limits of 15.0 and 30.0 that gives 31 entries.
            InitialList(ref _setTempMinData, setTempMinMin, setTempMinMax);
            InitialList(ref _setTempMaxData, setTempMaxMin, setTempMaxMax);

            UpdateProperty();
        }

        void Initial(out string setTempMax, out string setTempMin)
        {
            setTempMax = (_store._settingsDev.setTempMax / 10.0).ToString("##.0");
            setTempMin = (_store._settingsDev.setTempMin / 10.0).ToString("##.0");
        }

        public Task OnNavigatedToAsync()
        {
            // The model is registered for property updates only while the page is shown;
            // OnNavigatedFromAsync removes the registration.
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

        public void UpdateProperty()
        {
            // Maximum is assigned before minimum, so when both change, the maximum handler checks
            // against the minimum that is still in the store.
            Initial(out string setTempMax, out string setTempMin);
            SetTempMaxSelectedItem = setTempMax;
            SetTempMinSelectedItem = setTempMin;
        }

        void InitialList(ref ObservableCollection<string> collection, double minValue, double maxValue)
        {
            for (double i = minValue; i <= maxValue; i += 0.5)
            {
                collection.Add(i.ToString("##.0"));
            }
        }

        partial void OnSetTempMinSelectedItemChanged(string? value)
        {
            double currentValue;
            if (!double.TryParse(value, out currentValue))
            {
                return;
            }
            double newValue;
            // Pushes the maximum up when the gap would fall under five degrees. With a stored
            // maximum of 250 (25.0), picking 21.0 sets the maximum to 26.0. That assignment runs
            // the maximum handler at once, before this handler stores 210.
            if (currentValue >= (_store._settingsDev.setTempMax / 10.0) - 5)
            {
                newValue = currentValue + 5;
                SetTempMaxSelectedItem = newValue.ToString("##.0");
            }

            _store._settingsDev.setTempMin = (ushort)(currentValue * 10);
            UpdateDev();
        }

        partial void OnSetTempMaxSelectedItemChanged(string value)
        {
            double currentValue;
            if (!double.TryParse(value, out currentValue))
            {
                return;
            }
            double newValue;
            // This mirrors the minimum rule. With a stored minimum of 180 (18.0), picking 22.0
            // moves the minimum selection to 17.0. The minimum handler runs before the maximum is
            // stored here.
            if (currentValue - 5 <= _store._settingsDev.setTempMin / 10.0)
            {
                newValue = currentValue - 5;
                SetTempMinSelectedItem = newValue.ToString("##.0");
            }

            _store._settingsDev.setTempMax = (ushort)(currentValue * 10);

            UpdateDev();
        }
    }
}
