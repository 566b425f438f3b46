/*
 * Backs a web interface settings page: three toggles mirror the read, write and user password
 * flags in the shared settings store, and three text boxes collect passwords that are stored as
 * CRC-32 (ISO-HDLC) values. Changing a toggle or sending a password writes into the store and then
 * calls UpdateDev. Arriving on the page registers it as a property observer and reloads the flags;
 * leaving unregisters it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Helpers;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using Wpf.Ui.Abstractions.Controls;


namespace RecoveryTools.ViewModels.Pages.M3City.Settings.WebInterface;

public partial class WebInterfaceViewModel: SettingsBase,  IObserverProperty, INavigationAware
{

    #region properties

    [ObservableProperty] private bool _passR;

    [ObservableProperty] private bool _passW;
    [ObservableProperty] private bool _passU;

    /// <summary>
    /// Each send button is enabled by its password text handler below.
    /// </summary>
    [ObservableProperty] private bool _activeReadPasswordButton;
    [ObservableProperty] private bool _activeWritePasswordButton;
    [ObservableProperty] private bool _activeUserPasswordButton;
    
    [ObservableProperty] private string _passwordReadText = string.Empty;
    [ObservableProperty] private string _passwordWriteText = string.Empty;
    [ObservableProperty] private string _passwordUserText = string.Empty;
    
    #endregion
    
    public WebInterfaceViewModel(
        SettingsStore store,
        IObservable observable,
        IObservableProperty observableProperty,
        IReader reader,
        IHidSharpFacade hidSharp,
        IApplicationLogs logs) : base(store,reader,hidSharp,logs)
    {
        _store            = store;
        _observable       = observable;
        _observableProperty = observableProperty;
        // Loading flags here runs an OnPass*Changed hook for any flag that differs from the
        // current value, which writes the same value back and calls UpdateDev.
        UpdateProperty();
    }
    
    [RelayCommand]
    public void SendReadPassword()
    {
        // A fixed prefix is added before hex conversion and CRC. Clearing the text afterward also
        // turns the send button off, since the length drops to 0.
        _store._settingsDev.httpPassCrcR = CRCHelper.ComputeCrc32IsoHdlc(CRCHelper.StringToHex("rrrr" + PasswordReadText));
        PasswordReadText = string.Empty;
        UpdateDev();
    }
    
    [RelayCommand]
    public void SendWritePassword()
    {
        // Same steps as the read password, with its own prefix and field.
        _store._settingsDev.httpPassCrcW = CRCHelper.ComputeCrc32IsoHdlc(CRCHelper.StringToHex("wwww" + PasswordWriteText));
        PasswordWriteText = string.Empty;
        UpdateDev();
    }

    [RelayCommand]
    public void SendUserPassword()
    {
        _store._settingsDev.httpPassCrcU= CRCHelper.ComputeCrc32IsoHdlc(CRCHelper.StringToHex("uuuu"+PasswordUserText));
        PasswordUserText = string.Empty;
        UpdateDev();
    }
    
    public void UpdateProperty()
    {
        PassR = _store._settingsDev.httpFlag.passR;
        PassW =  _store._settingsDev.httpFlag.passW;
        PassU = _store._settingsDev.httpFlag.passU;
    }
    
    public Task OnNavigatedToAsync()
    {
        // Registration comes first so that this page is an observer while UpdateDev and the flag
        // reload run.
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
    
    partial void OnPassRChanged(bool value)
    {
        _store._settingsDev.httpFlag.passR =  value;
        UpdateDev();
    }
    partial void OnPassWChanged(bool value)
    {
        _store._settingsDev.httpFlag.passW = value ;
        UpdateDev();
    }
    
    partial void OnPassUChanged(bool value)
    {
        _store._settingsDev.httpFlag.passU = value;
        UpdateDev();
    }

    partial void OnPasswordReadTextChanged(string value)
    {
        // The button turns on only at four or more characters; "abc" (length 3) keeps it off.
        ActiveReadPasswordButton = value.Length > 3;
    }
    
    partial void OnPasswordWriteTextChanged(string value)
    {
        ActiveWritePasswordButton = value.Length >3;
    }
    partial void OnPasswordUserTextChanged(string value)
    {
        ActiveUserPasswordButton = value.Length >3;
    }
   
}
