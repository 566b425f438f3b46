/*
 * Edits the device location name, which SettingsStore holds as a byte buffer. GetLocationString
 * decodes the buffer as UTF-8 up to the first zero byte. SetLocationString encodes the typed text
 * into a new 97-byte array, so shorter names are zero-padded. Each TextName change rewrites the
 * buffer and calls UpdateDev, and navigation registers the observer, calls UpdateDev and reloads
 * the text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.SettingsItem;

public partial class NameSettingsViewModel : SettingsBase, IObserverProperty, Wpf.Ui.Abstractions.Controls.INavigationAware
{
    [ObservableProperty] private string _textName;

    public NameSettingsViewModel(SettingsStore store,
        IObservable observable, IObservableProperty observableProperty,
        IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs) : base(
        store, reader, hidSharp, logs)
    {
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;
        // If the decoded name differs from TextName, OnTextNameChanged runs here and rewrites the
        // same bytes through SetLocationString.
        UpdateProperty();
    }

    public void UpdateProperty()
    {
        TextName = GetLocationString();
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

    private string GetLocationString()
    {
        // IndexOf returns -1 when there is no zero byte, and then the whole array is decoded.
        int nullTerminatorIndex = Array.IndexOf(_store._settingsDev.location, (byte)0);
        nullTerminatorIndex = nullTerminatorIndex == -1 ? _store._settingsDev.location.Length : nullTerminatorIndex;
            
        return Encoding.UTF8.GetString(_store._settingsDev.location, 0, nullTerminatorIndex);
    }

    private void SetLocationString(string value)
    {
        byte[]? locationBytes = Encoding.UTF8.GetBytes(value);
        // A new array replaces the old one, so no bytes from a longer previous name remain. For
        // example, "Hall" gives 4 bytes followed by 93 zeros.
        _store._settingsDev.location = new byte[97];
        // Copies at most 97 bytes: a name whose UTF-8 form is 120 bytes keeps only its first 97.
        Array.Copy(locationBytes, _store._settingsDev.location, Math.Min(locationBytes.Length, 97));
    }

    partial void OnTextNameChanged(string value)
    {
        SetLocationString(value);
        UpdateDev();
    }
}
