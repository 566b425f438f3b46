/*
 * Edits the value of alarm slot 9 in the store's device settings as text. UpdatePropertyExtension
 * fills the value and its min and max limits from the store, and OnTempChanged writes a parsed
 * edit back and calls UpdateDev.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents.Base.M3City;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;

/// <summary>
/// Логика взаимодействия для TemperatureLessPage.xaml
/// </summary>
public partial class TemperatureLessViewModel : AccidentBase
{
    #region Property

    [ObservableProperty]  private string _temp;
    [ObservableProperty]  private string _tempMin;
    [ObservableProperty]  private string _tempMax;
    
    protected override void UpdatePropertyExtension()
    {
        // With one non-array argument, string.Join just gives that value's text, so -5 becomes
        // "-5".
        Temp    = string.Join(".", _store._settingsDev.alarm[9].value);
        TempMin = string.Join(".", _store._minValueDevSettings.alarm[9].value);
        TempMax = string.Join(".", _store._maxValueDevSettings.alarm[9].value);
    }

    #endregion

    #region Constructor

    public TemperatureLessViewModel(
        SettingsStore store,
        IObservable observable,
        IObservableProperty observableProperty,
        IReader reader,
        IHidSharpFacade hidSharp,
        IApplicationLogs logs)
        : base(store, observable, observableProperty, reader, hidSharp, logs, 9)
    {
    }

    #endregion
    
    #region Converter

    /// <summary>
    /// The generated Temp setter calls this whenever the text changes, including when
    /// UpdatePropertyExtension refreshes it, so a refresh also writes back and calls UpdateDev.
    /// </summary>
    partial void OnTempChanged(string value)
    {
        // Text that is not a whole number from -128 to 127, such as "12.5", "200" or an empty box,
        // is ignored and the stored value stays as it was.
        if (!sbyte.TryParse(value, out sbyte val)) return;
        _store._settingsDev.alarm[9].value = val;
        UpdateDev();
    }
    
    #endregion
}
