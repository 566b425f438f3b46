/*
 * Backs the Ethernet settings page by turning the device settings held in the shared store into
 * editable text for DHCP, the static IPv4 address, mask and gateway, and the last two MAC bytes.
 * Each valid edit is written straight back to the store, followed by UpdateDev. Values reported by
 * the device arrive through DevState.UpdateProperty and fill the read-only dynamic fields and the
 * fixed MAC prefix. Navigating to the page registers it as a property observer and loads the
 * store, and leaving unregisters it. The MAC and IP handlers compute the new field text and caret
 * position for each keystroke.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using Wpf.Ui.Abstractions.Controls;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Property;
using System.Diagnostics.CodeAnalysis;
using System.Buffers.Binary;
using RecoveryTools.Helpers;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Connections;

public partial class EthernetSettingsViewModel : SettingsBase, IObserverProperty, INavigationAware
{
    [ObservableProperty] private bool _dhcp;
    [ObservableProperty] private string _ethIp;
    [ObservableProperty] private string _ethMask;
    [ObservableProperty] private string _ethGw;
    [ObservableProperty] private string _ethMac;
    [ObservableProperty] private string _ethIpDynamic = "0";
    [ObservableProperty] private string _ethMaskDynamic = "0";
    [ObservableProperty] private string _ethGwDynamic = "0";
    /// <summary>
    /// Four-group MAC prefix reported by the device, and EthMac is this prefix plus the two
    /// editable bytes kept in the store.
    /// </summary>
    [ObservableProperty]public string _macAddr = "00:00:00:00";
    [ObservableProperty] private bool _isVisibleMacAddr;

          
    public EthernetSettingsViewModel(SettingsStore store, IObservable observable, IObservableProperty observableProperty, IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs) : base(store, reader, hidSharp, logs)
    {
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;

        DevState.UpdateProperty += (item) =>
        {
            EthIpDynamic = string.IsNullOrEmpty(item.Ip) ? "0.0.0.0" : item.Ip;
            EthMaskDynamic = string.IsNullOrEmpty(item.Mask) ? "0.0.0.0" : item.Mask;
            EthGwDynamic = string.IsNullOrEmpty(item.GateWay) ? "0.0.0.0" : item.GateWay;
            MacAddr = item.MacAddr;
            EthMac = $"{_macAddr}:{string.Format("{0:X2}:{1:X2}", _store._settingsDev.ethMac[0], _store._settingsDev.ethMac[1])}";
            // The MAC field is shown only once the reported prefix differs from the initial
            // "00:00:00:00".
            IsVisibleMacAddr = item.MacAddr != "00:00:00:00";
        };
    }
    
    /// <summary>
    /// Reads the parsed address bytes in machine byte order, which matches BitConverter.GetBytes in
    /// UpdateProperty, so text converted here prints back as the same dotted form.
    /// </summary>
    private bool TryConvertIpToUint(string ipString, out uint ipUint)
    {
        if (!System.Net.IPAddress.TryParse(ipString, out var ipAddress))
        {
            ipUint = 0;
            return false;
        }
        
        byte[] bytes = ipAddress.GetAddressBytes();
        ipUint = BitConverter.ToUInt32(bytes, 0);
        return true;
    }

    /// <summary>
    /// Setting these properties fires the OnXChanged handlers below, which write the parsed values
    /// back to the store and call UpdateDev.
    /// </summary>
    public void UpdateProperty()
    {
        Dhcp = _store._settingsDev.ethFlag.dhcp;
        EthIp = string.Join<byte>(".", BitConverter.GetBytes(_store._settingsDev.ethIp));
        EthMask = string.Join<byte>(".", BitConverter.GetBytes(_store._settingsDev.ethMask));
        EthGw = string.Join<byte>(".", BitConverter.GetBytes(_store._settingsDev.ethGw));
        EthMac = $"{_macAddr}:{string.Format("{0:X2}:{1:X2}", _store._settingsDev.ethMac[0], _store._settingsDev.ethMac[1])}";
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

    #region MAC HANDLERS
    
    /// <summary>
    /// The editable part follows prefix and its colon. With a prefix of length 11, it starts at
    /// index 12 and has the form "5D:6E", so its inner colon sits at index 14, and a caret there
    /// moves to 15.
    /// </summary>
    public (string Text, int CaretIndex) OnMacTextInput(string currentText, int caretIndex, int selectionStart, int selectionLength, char inputChar, string prefix, int prefixLength, int totalLength)
    {
        if (!Regex.IsMatch(inputChar.ToString(), @"^[0-9A-Fa-f]$"))
            return (currentText, caretIndex);

        if (currentText.Length != totalLength)
            currentText = prefix + ":00:00";

        // Корректируем каретку
        if (caretIndex <= prefixLength)
            caretIndex = prefixLength + 1;
        else if (caretIndex == prefixLength + 3)
            caretIndex += 1;

        // A selection that reaches into the fixed prefix is not edited, and only the caret moves
        // to the first editable character.
        if (selectionLength > 0 && selectionStart < prefixLength + 1)
            return (currentText, prefixLength + 1);

        // Position inside the "XX:XX" tail, measured from the selection start when text is
        // selected.
        int rawPos = (selectionLength > 0 ? selectionStart : caretIndex) - (prefixLength + 1);

        (string newText, int newRelativeCaret) = MacAddressHelper.ConvertTextInput(currentText.Substring(prefixLength + 1), rawPos, inputChar);
        return (prefix + ":" + newText, prefixLength + 1 + newRelativeCaret);
    }

    public (string Text, int CaretIndex) OnMacKeyDown(string currentText, int caretIndex, int selectionLength, Key key, string prefix, int prefixLength, int totalLength)
    {
        if (currentText.Length != totalLength)
            currentText = prefix + ":00:00";

        // Deleting the whole selected text resets both editable bytes to 00 instead of removing
        // characters.
        if (selectionLength == currentText.Length)
            return (prefix + ":00:00", prefixLength + 1);

        // Корректируем каретку
        if (caretIndex <= prefixLength)
            caretIndex = prefixLength + 1;
        else if (caretIndex == prefixLength + 3)
            caretIndex += 1;

        var rawPos = caretIndex - (prefixLength + 1);
        // Back goes to ProcessBackspace, and every other key is handled by ProcessDelete.
        var (newText, newRelativeCaret) = key == Key.Back
            ? MacAddressHelper.ProcessBackspace(currentText.Substring(prefixLength + 1), rawPos)
            : MacAddressHelper.ProcessDelete(currentText.Substring(prefixLength + 1), rawPos);
        return (prefix + ":" + newText, prefixLength + 1 + newRelativeCaret);
    }
    
    #endregion

    #region IP HANDLERS
    
    public (string Text, int SelectionStart) OnIpTextInput(string currentText, int selectionStart, int selectionLength, string input)
    {
        // Input is forwarded only when its first character is a digit, and anything else leaves
        // the text and caret unchanged.
        if (char.IsDigit(input[0]))
        {
            return IpAddressHelper.ProcessTextInput(currentText, selectionStart, selectionLength, input);
        }
        return (currentText, selectionStart);
    }

    public (string Text, int SelectionStart) OnIpKeyDown(string currentText, int selectionStart, int selectionLength, Key key)
    {
        // Only Back and Delete are processed, and other keys return the text unchanged.
        if (key == Key.Back || key == Key.Delete)
            return IpAddressHelper.ProcessKeyDown(currentText, selectionStart, selectionLength, key);
        
        return (currentText, selectionStart);
    }
    #endregion
    

    partial void OnDhcpChanged(bool value)
    {
        _store._settingsDev.ethFlag.dhcp = value;
        UpdateDev();
    }

    partial void OnEthIpChanged(string value)
    {
        // Text that doesn't parse, such as a partly typed "192.168.", leaves the stored value
        // untouched.
        if(!TryConvertIpToUint(value, out uint ip))
            return;

        _store._settingsDev.ethIp = ip;
        UpdateDev();
    }

    partial void OnEthMaskChanged(string value)
    {
        if(!TryConvertIpToUint(value, out uint ip))
            return;
        
        _store._settingsDev.ethMask = ip;
        UpdateDev();
    }

    partial void OnEthGwChanged(string value)
    {
        if(!TryConvertIpToUint(value, out uint ip))
            return;

        _store._settingsDev.ethGw = ip;
        UpdateDev();
    }

    partial void OnEthMacChanged(string value)
    {
        // For "02:1A:3B:4C:5D:6E", groups 4 and 5, "5D" and "6E", are parsed as hex into the two
        // stored MAC bytes.
        var macBytes = value.Split(':');
        _store._settingsDev.ethMac[0] = Convert.ToByte(macBytes[4], 16);
        _store._settingsDev.ethMac[1] = Convert.ToByte(macBytes[5], 16);
        UpdateDev();
    }

}
