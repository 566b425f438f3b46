/*
 * A view model that binds system-settings flags and a password form to a device reached over HID.
 * Toggling a flag writes it into the shared store's _sys block and enables the configuration
 * button whenever the store reports unsaved differences. The password command logs in first; once
 * the user is registered, the same command stores a new password checksum and pushes the whole
 * settings block. Entering the page subscribes to property notifications and reloads state from
 * the store and the device, and leaving the page unsubscribes. Every outcome is reported as a
 * Confirm message carrying a text and a success flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Model;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using System;
using System.Text;
using System.Threading.Tasks;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.SystemSettings
{
    public partial class SystemSettingsViewModel : SettingsBase, IObserver, IObserverProperty, Wpf.Ui.Abstractions.Controls.INavigationAware
    {
        /// <summary>
        /// Receives each new water-flag value through SetValue.
        /// </summary>
        private readonly PageEnable _pageEnable;
        #region ObservableProperty
        [ObservableProperty]
        private bool _isGod;

        [ObservableProperty]
        private bool _isWater;

        [ObservableProperty]
        private bool _useTwoHeater;

        [ObservableProperty]
        private bool _useBresem;

        [ObservableProperty]
        private string _buttonText = "Авторизоваться";

        [ObservableProperty]
        private bool _activeButtonConfiguration;

        [ObservableProperty]
        private bool _isRegister;

        [ObservableProperty]
        private string _passwordText;

        [ObservableProperty]
        private bool _activePasswordButton;
        #endregion

        #region Observer
        /// <summary>
        /// The generated setter calls this only when the value actually changes, so UpdateProperty
        /// loading a different value from the store also triggers it, writing the same value back
        /// and broadcasting SendWaterFlag.
        /// </summary>
        partial void OnIsWaterChanged(bool value)
        {
            _store._sys.flags.isWater = value;
            // True while the edited settings differ from the stored copy, as judged by
            // CompareSettings.
            ActiveButtonConfiguration = !_store.CompareSettings();
            _pageEnable.SetValue(value);
            _observable.NotifyObservers(Core.Enums.Message.SendWaterFlag, value);
        }
        partial void OnUseTwoHeaterChanged(bool value)
        {
            _store._sys.flags.useTwoHeater = value;
            ActiveButtonConfiguration = !_store.CompareSettings();
        }
        #endregion

        #region CTOR
        /// <summary>
        /// The constructor also calls UpdateProperty, so building the view model already queries
        /// the device for its registration status over HID.
        /// </summary>
        public SystemSettingsViewModel(SettingsStore store, IReader reader, IObservable observable, IObservableProperty observableProperty, IHidSharpFacade hidSharp, IApplicationLogs logs, PageEnable pageEnable) : base(store, reader, hidSharp, logs)
        {
            _hidSharp = hidSharp;
            _store = store;
            _pageEnable = pageEnable;
            _observable = observable;
            _observable.AddObserver(this);
            _observableProperty = observableProperty;
            UpdateProperty();
        }

        #endregion

        /// <summary>
        /// Runs in two modes: while unregistered it sends the typed password as a login; once
        /// registered it treats the text as a new password.
        /// </summary>
        [RelayCommand]
        public void SendPassword()
        {
            try
            {
                int result = 0;
                if (!IsRegister)
                {
                    result = SendPasswordPacket(PasswordText);
                    // Registered only when the reply status equals Complite; the -1 returned for a
                    // short reply never matches.
                    IsRegister = result == (int)PasswordStausCode.Complite;
                    if (IsRegister)
                    {
                        ButtonText = "Изменить пароль";
                        PasswordText = string.Empty;
                        _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Вход выполнен успешно", true });
                    }
                    else
                    {
                        _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Неверный пароль", false });
                    }

                }
                else
                {
                    // Only a CRC-32/ISO-HDLC checksum of the prefixed password's hex form is kept,
                    // and it reaches the device as part of the full settings block.
                    _store._sys.passCrc = CRCHelper.ComputeCrc32IsoHdlc(CRCHelper.StringToHex("ssss" + PasswordText));
                    if (IsSendSettingsSuccessfully())
                    {
                        ActiveButtonConfiguration = !_store.CompareSettings();
                        PasswordText = string.Empty;
                        _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Пароль изменен", true });
                    }
                    else
                    {
                        _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Ошибка обновления пароля", false });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the HID send, is logged with the class name
                // followed directly by the method name.
                _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Ошибка при изменении файла. См. логи", false });
                _logs.AddErrorLog(ex.Message, typeof(SystemSettingsViewModel).ToString() + "SendPassword");
            }
        }
        [RelayCommand]
        private void ResetSystemInfo()
        {
            try
            {
                // A two-byte packet made of the reset command with the Reset status code as its
                // argument.
                _hidSharp.SendPacket(new byte[] { (byte)DeviceCmd.reset, (byte)PasswordStausCode.Reset });
                _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Сброс выполнен", true });
            }
            catch (Exception ex)
            {
                _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Ошибка при сбросе. см логи", false });
                _logs.AddErrorLog(ex.Message, typeof(SystemSettingsViewModel).ToString() + "ResetSystemInfo");
            }
        }

        [RelayCommand]
        private void SendConfiguration()
        {
            try
            {
                // After a successful send, the settings are read back from the device into the
                // store so that the stored copy matches what the device holds.
                if (IsSendSettingsSuccessfully())
                {
                    ActiveButtonConfiguration = false;
                    var sys = _reader.ReadSettings<devSysSettings_t>((byte)DeviceCmd.ReciveSettings);
                    var comm = _reader.ReadSettings<devSysSettings_t>((byte)DeviceCmd.ReciveSettings);
                    _store.UpdateSysSettings(sys, comm);
                    _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Системные настройки успешно сохранены", true });
                }
                else
                {
                    _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Что-то пошло не так", false });
                }
            }
            catch (Exception ex)
            {
                _observable.NotifyObservers(Core.Enums.Message.Confirm, new object[] { "Что-то пошло не так. См логи", false });
                _logs.AddErrorLog(ex.Message, typeof(SystemSettingsViewModel).ToString() + "SendConfiguration");
            }
        }

        /// <summary>
        /// The packet is the command byte followed by the password's UTF-8 bytes, with no length
        /// field or terminator; for example, "abcd" becomes a 5-byte packet. The byte at index 1 of
        /// the reply is the status, or -1 if the reply has fewer than two bytes.
        /// </summary>
        private int SendPasswordPacket(string password)
        {
            var buff = Encoding.UTF8.GetBytes(password);
            var packet = new byte[buff.Length + 1];
            packet[0] = (byte)DeviceCmd.AutorisationSend;
            Array.Copy(buff, 0, packet, 1, buff.Length);
            var mass = _hidSharp.SendPacketAsync(packet, 250);
            return mass.Length >= 2 ? mass[1] : -1;
        }

        private bool IsSendSettingsSuccessfully()
        {
            // Serializes the current _sys block behind the SendSettings command byte.
            var bytes = BoardEntitiesHandlerHelper.Serialize<devSysSettings_t>(_store._sys, (byte)DeviceCmd.SendSettings);
            var mar = _hidSharp.SendPacketAsync(bytes, 1500);
            // Success is read from the byte at index 1 of the reply; a shorter reply throws here,
            // and the caller's catch block reports that.
            return mar[1] >= 0;
        }

        public void UpdateProperty()
        {
            // Each call sends a registration query to the device rather than reusing the cached
            // IsRegister.
            IsRegister = CkeckRegister() == (int)PasswordStausCode.Complite;
            IsWater = _store._sys.flags.isWater;
            UseTwoHeater = _store._sys.flags.useTwoHeater;
            ActiveButtonConfiguration = !_store.CompareSettings();
            ButtonText = IsRegister ? "Изменить пароль" : "Авторизоваться";
        }

        /// <summary>
        /// Enables the button from four characters up; for example, "abc" has length 3 and keeps it
        /// disabled.
        /// </summary>
        partial void OnPasswordTextChanged(string value) => ActivePasswordButton = value.Length > 3;

        #region INavegation
        public Task OnNavigatedToAsync()
        {
            // Property notifications arrive only while the page is shown; OnNavigatedFromAsync
            // removes the subscription.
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
        #endregion

        /// <summary>
        /// Sends the authorisation command with no password; the device's status comes back at
        /// index 1 of the reply, and -1 is returned if the reply has fewer than two bytes.
        /// </summary>
        private int CkeckRegister()
        {
            byte[] packet = { (byte)DeviceCmd.AutorisationSend };
            var mas = _hidSharp.SendPacketAsync(packet, 1250);
            if (mas.Length >= 2)
            {
                return mas[1];
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// The service login (program settings) shows the settings kept for service mode.
        /// </summary>
        public void Update<T>(T message, object msg)
        {
            // Only the UpdateHidSharpDevice message has an effect here, and nothing in this class
            // sets IsGod back to false.
            if (message is Core.Enums.Message.UpdateHidSharpDevice)
            {
                IsGod = true;
            }
        }
    }

}
