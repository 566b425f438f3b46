/*
 * Binds two exhaust-fan speed limits from the store's device settings to editable text, alongside
 * bound texts from the store's maximum and minimum device settings and an Initial copy of the
 * values. Edits flow back through the generated change handlers, which parse the text and, when
 * parsing succeeds, write the number into the store and call UpdateDev. Navigating to the page
 * registers the model as a property observer and re-reads everything, and leaving unregisters it.
 */
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.ComponentModel;

using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;

using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm
{
    // Интерфейс INavigationAware позволяет упростить навигацию
    // https://wpfui.lepo.co/documentation/class_wpf_ui_1_1_controls_1_1_navigation_view.html#ae9cccc25d8e9cf03d21b72604811f9ff
    public partial class ExhaustFanSettingsViewModel : SettingsBase, IObserverProperty, INavigationAware
    {
        public ExhaustFanSettingsViewModel(
            SettingsStore store,
            IObservable observable,
            IObservableProperty observableProperty,
            IReader reader,
            IHidSharpFacade hidSharp,
            IApplicationLogs logs
            )
            : base(store, reader, hidSharp, logs)
        {
            // These fields are set before Initial and UpdateProperty run, since both read _store
            // and the change handlers they trigger use it.
            _store = store;
            _observable = observable;
            _observableProperty = observableProperty;
            Initial(out string fan2SpeedMax, out string fan2SpeedMin);
            Fan2SpeedMaxInitial = fan2SpeedMax;
            Fan2SpeedMinInitial = fan2SpeedMin;
            // Setting the editable properties fires a change handler only when the text differs
            // from the field, so the store gets its own parsed value back and UpdateDev runs once
            // per changed property.
            UpdateProperty();
        }

        protected override void UpdateInitialProperty()
        {
            // Refreshes only the Initial copies, and the editable texts keep whatever the user
            // typed.
            Initial(out string fan2SpeedMax, out string fan2SpeedMin);
            Fan2SpeedMaxInitial = fan2SpeedMax;
            Fan2SpeedMinInitial = fan2SpeedMin;
        }

        public void UpdateProperty()
        {
            Initial(out string fan2SpeedMax, out string fan2SpeedMin);
            Fan2SpeedMax = fan2SpeedMax;
            Fan2SpeedMin = fan2SpeedMin;

            // Bounds come from two separate store snapshots, one holding the largest and one the
            // smallest allowed device values.
            Fan2SpeedMaxMaxValue = string.Join(".", _store._maxValueDevSettings.algo.fan2SpeedMax);
            Fan2SpeedMaxMinValue = string.Join(".", _store._minValueDevSettings.algo.fan2SpeedMax);
            Fan2SpeedMinMaxValue = string.Join(".", _store._maxValueDevSettings.algo.fan2SpeedMin);
            Fan2SpeedMinMinValue = string.Join(".", _store._minValueDevSettings.algo.fan2SpeedMin);
        }

        // метод, который вызывается при выборе страницы
        public Task OnNavigatedToAsync()
        {
            // Registration comes first so the model receives property notifications while the page
            // is shown, and OnNavigatedFromAsync undoes it.
            _observableProperty.AddObserverProperty(this);
            UpdateDev();
            UpdateProperty();
            return Task.CompletedTask;
        }

        // Task - метод, когда уходишь со страницы
        public Task OnNavigatedFromAsync()
        {
            _observableProperty.RemoveObserverProperty(this);
            return Task.CompletedTask;
        }


        /// <summary> Начальные данные </summary>
        private void Initial(out string fan2SpeedMax, out string fan2SpeedMin)
        {
            fan2SpeedMax = string.Join(".", _store._settingsDev.algo.fan2SpeedMax);
            fan2SpeedMin = string.Join(".", _store._settingsDev.algo.fan2SpeedMin);
        }

        // для установки
        [ObservableProperty] private string _fan2SpeedMax;

        [ObservableProperty] private string _fan2SpeedMin;

        [ObservableProperty] private string _fan2SpeedMaxMaxValue;
        [ObservableProperty] private string _fan2SpeedMaxMinValue;
        [ObservableProperty] private string _fan2SpeedMinMaxValue;
        [ObservableProperty] private string _fan2SpeedMinMinValue;

        [ObservableProperty] private string _fan2SpeedMaxInitial;
        [ObservableProperty] private string _fan2SpeedMinInitial;

        partial void OnFan2SpeedMaxChanged(string value)
        {
            // Text that does not parse as a ushort, such as an empty box or "70000", is ignored
            // and the store keeps its previous value.
            if (ushort.TryParse(value, out ushort result))
            {
                _store._settingsDev.algo.fan2SpeedMax = result;
                UpdateDev();
            }
        }

        partial void OnFan2SpeedMinChanged(string value)
        {
            // The minimum parses as a byte, so "300" or "-1" fails and leaves the store unchanged,
            // while "255" is accepted.
            if (byte.TryParse(value, out byte result))
            {
                _store._settingsDev.algo.fan2SpeedMin = result;
                UpdateDev();
            }
        }
    }
}
