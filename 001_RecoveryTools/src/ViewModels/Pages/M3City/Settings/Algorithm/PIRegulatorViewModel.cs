/*
 * Edits the PI regulator settings in the shared settings store: an auto-enable flag and three byte
 * coefficients shown as text, each with Max and Min limits and an Initial snapshot. Initial
 * formats the three stored values. The constructor and UpdateInitialProperty copy that result into
 * the Initial properties, and UpdateProperty copies it into the editable ones along with the flag
 * and limits. The change hooks parse or map each edit back into the store and then call the base
 * UpdateDev. Navigating in registers the page as a property observer and refreshes it, and
 * navigating out unregisters it.
 */
using System;
using System.Threading.Tasks;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;

public partial class PIRegulatorViewModel : SettingsBase, IObserverProperty, INavigationAware
{
    [ObservableProperty] private bool _piAutoEn;
    [ObservableProperty] private string _piKofP;
    [ObservableProperty] private string _piKofI;
    [ObservableProperty] private string _piErr;
        
    [ObservableProperty] private string _piKofPMax;
    [ObservableProperty] private string _piKofPMin;
    [ObservableProperty] private string _piKofIMax;
    [ObservableProperty] private string _piKofIMin;
    [ObservableProperty] private string _piErrMax;
    [ObservableProperty] private string _piErrMin;
    
    [ObservableProperty] private string _piKofPInitial;
    [ObservableProperty] private string _piKofIInitial;
    [ObservableProperty] private string _piErrInitial;
    
    public PIRegulatorViewModel(SettingsStore store, 
        IObservable observable,
        IObservableProperty observableProperty,
        IReader reader,
        IHidSharpFacade hidSharp,
        IApplicationLogs logs) : base(store, reader, hidSharp, logs)
    {
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;
        // The Initial values are read before UpdateProperty, whose assignments trigger the change
        // hooks and write the same values back to the store.
        Initial(out var piKofP, out var piKofI, out var piErr);
        PiKofPInitial = piKofP;
        PiKofIInitial = piKofI;
        PiErrInitial = piErr;
        UpdateProperty();
    }

    protected override void UpdateInitialProperty()
    {
        Initial(
            out var piKofP, 
            out var piKofI,
            out var piErr
        );
        PiKofPInitial = piKofP;
        PiKofIInitial = piKofI;
        PiErrInitial = piErr;
    }

    public void UpdateProperty()
    {
        // Only a stored 1 turns auto mode on, and the hook below stores true as 1 and false as 0.
        PiAutoEn = _store._settingsDev.algo.piAutoEn == 1;
        
        Initial(
            out var piKofP,
            out var piKofI,
            out var piErr
        );
        PiKofP = piKofP;
        PiKofI = piKofI;
        PiErr = piErr;
        // These limits are only formatted into properties, and no change hook compares an edit
        // against them.
        PiKofPMax = string.Join(".", _store._maxValueDevSettings.algo.piKofP);
        PiKofPMin = string.Join(".", _store._minValueDevSettings.algo.piKofP);
        
        PiKofIMax = string.Join(".", _store._maxValueDevSettings.algo.piKofI);
        PiKofIMin = string.Join(".", _store._minValueDevSettings.algo.piKofI);
        
        PiErrMax = string.Join(".", _store._maxValueDevSettings.algo.piErr);
        PiErrMin = string.Join(".", _store._minValueDevSettings.algo.piErr);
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
    
    /// <summary>
    /// Reads the store and sets no properties, so each caller decides whether the text goes to the
    /// Initial or the editable properties. For a single numeric value such as 12 the result is
    /// "12", since the dot separator only appears between several elements.
    /// </summary>
    public void Initial(
        out string piKofP,
        out string piKofI,
        out string piErr
        )
    {
        piKofP = string.Join(".", _store._settingsDev.algo.piKofP);
        piKofI = string.Join(".", _store._settingsDev.algo.piKofI);
        piErr = string.Join(".", _store._settingsDev.algo.piErr);
    }
    
    // bool property
    partial void OnPiAutoEnChanged(bool value)
    {
        _store._settingsDev.algo.piAutoEn= (byte)(value ? 1 : 0);
        UpdateDev();
       
    }
    
    // set value
    partial void OnPiKofPChanged(string value)
    {
        // TryParse accepts only 0 to 255, so input like "-1", "256" or "abc" returns early. The
        // property keeps showing that text while the store holds the previous coefficient and
        // UpdateDev is not called.
        if (!byte.TryParse(value, out var valueResult))
        {
            return;
        }
        _store._settingsDev.algo.piKofP = valueResult;
        UpdateDev();
       
    }
    
    partial void OnPiKofIChanged(string value)
    {
        if (!byte.TryParse(value, out var valueResult))
        {
            return;
        }
        _store._settingsDev.algo.piKofI = valueResult;
        UpdateDev();
       
    }
    
    /// <summary>
    /// The same parse rule applies as for the other coefficients, so a rejected error value leaves
    /// the store and device state as they were.
    /// </summary>
    partial void OnPiErrChanged(string value)
    {
        if (!byte.TryParse(value, out var valueResult))
        {
            return;
        }
        _store._settingsDev.algo.piErr = valueResult;
        UpdateDev();
       
    }
  
}
