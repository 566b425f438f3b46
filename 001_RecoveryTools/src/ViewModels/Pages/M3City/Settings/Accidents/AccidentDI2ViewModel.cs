/*
 * Defines a settings page view model with no logic of its own. It hands its services and the fixed
 * number 2 to AccidentBase.
 */
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents.Base.M3City;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;

/// <summary>
/// Логика взаимодействия для EmergencyDI2OilHighPage.xaml
/// </summary>
public class AccidentDI2ViewModel : AccidentBase
{
    #region Constructor

    /// <summary>
    /// The number 2 is all that tells this page apart from its sibling accident pages, which pass 1
    /// and 3 to 9.
    /// </summary>
    public AccidentDI2ViewModel(
        SettingsStore store,
        IObservable observable,
        IObservableProperty observableProperty,
        IReader reader,
        IHidSharpFacade hidSharp,
        IApplicationLogs logs)
        : base(store, observable, observableProperty, reader, hidSharp, logs, 2)
    {
    }

    #endregion
}
