/*
 * Base for settings pages that holds the store and device services and sends the edited device
 * settings to the board. SendStructCommand runs SendStruct, then SendStructExtension, then
 * IsSendStructSuccessfully, which serializes _store._settingsDev, shortens it for older firmware
 * and sends it over HID. On success the page posts a message, disables the button, rereads
 * settings into the store and calls the UpdateInitialProperty hook. On failure it posts a message
 * and logs the return code.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Enums;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;
using RecoveryTools.Services;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Base;

[ObservableObject]
public partial class SettingsBase
{
    protected SettingsStore _store;
    protected IObservable _observable;
    protected IObservableProperty _observableProperty;
    protected IReader _reader;
    protected IHidSharpFacade _hidSharp;
    protected IApplicationLogs _logs; 
    
    private bool _activeButton;
    public bool ActiveButton
    {
        // The setter raises PropertyChanged on every assignment, even when the value has not
        // changed.
        get => _activeButton;
        set
        {
            _activeButton = value;
            OnPropertyChanged(nameof(ActiveButton));
        }
    }
    public ICommand SendStructCommand { get; init; }

    public SettingsBase(SettingsStore store, IReader reader, IHidSharpFacade hidSharp, IApplicationLogs logs)
    {
        SendStructCommand = new RelayCommand(SendStruct);
        _store = store;
        _reader = reader;
        _hidSharp = hidSharp;
        _logs = logs;
    } 
    
    protected void UpdateDev()
    {
        // The send button is enabled only while CompareDev returns false.
        ActiveButton = !_store.CompareDev();
    }
    
    
    public void SendStruct()
    {
        SendStructExtension();
    }
    
    public void SendStructExtension()
    {
        var (success, rc) = IsSendStructSuccessfully();
        if (success)
        {
            _observable.NotifyObservers(Message.SnackbarMessage, "Данные успешно обновлены", true);
            ActiveButton = false;

            // Both reads pass 12, the same argument Serialize gets, and they fill the two
            // parameters of UpdateDevSettings.
            var dev = _reader.ReadSettings<devSettings_t>(12);
            var comm = _reader.ReadSettings<devSettings_t>(12);
            _store.UpdateDevSettings(dev, comm);
            
            UpdateInitialProperty();
        }
        else
        {
            _observable.NotifyObservers(Message.SnackbarMessage,"Ошибка обновления данных", false);
            _logs.AddErrorLog($"Ошибка отправки данных на плату. Код ошибки - {rc}", $"{typeof(SettingsBase)}SendStruct");
        }
    }

    protected virtual void UpdateInitialProperty()
    {
    }
    
    private (bool, int) IsSendStructSuccessfully()
    {
        var buffer = BoardEntitiesHandlerHelper.Serialize(_store._settingsDev, 12);
        byte[] bufferHost;
        // Firmware below version 16 gets the buffer without its last 32 bytes, e.g. 100 bytes
        // become 68.
        if (BoardInfo.FirmwareVer < 16)
        {
            bufferHost = new byte[buffer.Length - 32]; // Возвращаем к старым блокам настроек
            for (int i = 0; i < buffer.Length - 32; i++)
            {
                bufferHost[i] = buffer[i];
            }
        }
        else
        {
            bufferHost = buffer;
        }   
        var result = _hidSharp.SendPacketAsync(bufferHost, 350);
        
        // An empty reply maps to code -1, which the failure branch logs.
        if(result.Length == 0)
        {
            return (false, -1);
        }

        var rc = result[1];
        // The second byte of the reply is the return code. Values 0 through 5 count as success, so
        // a code of 6 fails and is logged.
        return (rc is >= 0 and <= 5, result[1]);
    }
}
