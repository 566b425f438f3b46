/*
 * Binds the winter-summer mode fields of the store's device settings to a page: two byte flags
 * shown as booleans, and Temp and Gist numbers shown as text with their min and max limits.
 * UpdateProperty copies the store into the properties, and the generated change callbacks copy
 * edits back into the store and call UpdateDev. The page is registered with the property observer
 * only between navigating to it and leaving it. The Initial properties keep the Temp and Gist text
 * from construction or from the last UpdateInitialProperty call.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;

public partial class WinterSummerModeViewModel : SettingsBase, IObserverProperty, INavigationAware
{
    #region Property

    /// <summary>
    /// A flag byte of 0 shows as true and any other byte as false. Writing back maps true to 0 and
    /// false to 1, so a stored 2 reads as false and is saved as 1 once toggled.
    /// </summary>
    [ObservableProperty]  private bool   _modeZimaLetoSource;
    [ObservableProperty]  private bool   _modeZimaLetoUser;
    [ObservableProperty]  private string _modeZimaLetoTemp;
    [ObservableProperty]  private string _modeZimaLetoGist;
    [ObservableProperty]  private string _modeZimaLetoTempMin;
    [ObservableProperty]  private string _modeZimaLetoTempMax;
    [ObservableProperty]  private string _modeZimaLetoGistMin;
    [ObservableProperty]  private string _modeZimaLetoGistMax;
    /// <summary>
    /// These snapshots are set only by the constructor and UpdateInitialProperty. UpdateProperty
    /// leaves them alone, so they can differ from the live Temp and Gist text.
    /// </summary>
    [ObservableProperty]  private string _modeZimaLetoTempInitial;
    [ObservableProperty]  private string _modeZimaLetoGistInitial;

    #endregion

    #region Constructor

    public WinterSummerModeViewModel(
        SettingsStore store,
        IObservable observable,
        IObservableProperty observableProperty,
        IReader reader,
        IHidSharpFacade hidSharp,
        IApplicationLogs logs) : base(store, reader, hidSharp, logs)
    {
        _store              = store;
        _observable         = observable;
        _observableProperty = observableProperty;

        // Setting properties here already fires the change callbacks. For example, a stored flag
        // of 0 turns a bool from false to true, which writes 0 back and calls UpdateDev during
        // construction.
        Initial(out string temp, out string gist);
        ModeZimaLetoTempInitial = temp;
        ModeZimaLetoGistInitial = gist;
        UpdateProperty();
    }

    /// <summary>
    /// Обновление начальных значений свойств
    /// </summary>
    protected override void UpdateInitialProperty()
    {
        Initial(out string temp, out string gist);
        ModeZimaLetoTempInitial = temp;
        ModeZimaLetoGistInitial = gist;
    }

    public void UpdateProperty()
    {
        ModeZimaLetoSource = _store._settingsDev.modeZimaLetoSource == 0;
        ModeZimaLetoUser   = _store._settingsDev.modeZimaLetoUser == 0;
        Initial(out string temp, out string gist);
        ModeZimaLetoTemp = temp;
        ModeZimaLetoGist = gist;

        // The limits come from the store's separate min and max settings, in the same text form as
        // the values.
        ModeZimaLetoTempMin = string.Join(".", _store._minValueDevSettings.modeZimaLetoTemp);
        ModeZimaLetoTempMax = string.Join(".", _store._maxValueDevSettings.modeZimaLetoTemp);
        ModeZimaLetoGistMin = string.Join(".", _store._minValueDevSettings.modeZimaLetoGist);
        ModeZimaLetoGistMax = string.Join(".", _store._maxValueDevSettings.modeZimaLetoGist);
    }

    /// <summary>
    /// При переходе на страницу
    /// </summary>
    public Task OnNavigatedToAsync()
    {
        // Registration here is undone in OnNavigatedFromAsync. UpdateDev runs before the
        // properties are reloaded from the store.
        _observableProperty.AddObserverProperty(this);
        UpdateDev();
        UpdateProperty();
        return Task.CompletedTask;
    }

    /// <summary>
    /// При уходе со страницы
    /// </summary>
    public Task OnNavigatedFromAsync()
    {
        _observableProperty.RemoveObserverProperty(this);
        return Task.CompletedTask;
    }

    #endregion

    #region Utilite

    /// <summary>
    /// Gives the constructor, UpdateInitialProperty and UpdateProperty one shared way to format the
    /// stored Temp and Gist as text.
    /// </summary>
    private void Initial(out string modeZimaLetoTemp, out string modeZimaLetoGist)
    {
        modeZimaLetoTemp = string.Join(".", _store._settingsDev.modeZimaLetoTemp);
        modeZimaLetoGist = string.Join(".", _store._settingsDev.modeZimaLetoGist);
    }

    #endregion

    #region Converters

    partial void OnModeZimaLetoSourceChanged(bool value)
    {
        _store._settingsDev.modeZimaLetoSource = value ? (byte)0 : (byte)1;
        UpdateDev();
    }

    partial void OnModeZimaLetoUserChanged(bool value)
    {
        _store._settingsDev.modeZimaLetoUser = value ? (byte)0 : (byte)1;
        UpdateDev();
    }

    partial void OnModeZimaLetoTempChanged(string value)
    {
        // Text that does not parse as an sbyte from -128 to 127, such as "" while the user clears
        // the box, is ignored and the store keeps its old value.
        if (!sbyte.TryParse(value, out sbyte val)) return;
        _store._settingsDev.modeZimaLetoTemp = val;
        UpdateDev();
    }

    partial void OnModeZimaLetoGistChanged(string value)
    {
        // The same sbyte rule as for Temp applies here, so "300" is dropped.
        if (!sbyte.TryParse(value, out sbyte val)) return;
        _store._settingsDev.modeZimaLetoGist = val;
        UpdateDev();
    }

    #endregion
}
