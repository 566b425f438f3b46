/*
 * Edits the device time settings (time zone, SNTP flag and server address, and warm-up correction)
 * and sets the device clock. The toolkit-generated setters pass each parsed change into the
 * store's _settingsDev and call UpdateDev; UpdateProperty copies the store back into the
 * properties. The current device time arrives through DevState.UpdateProperty events. The clock is
 * set by sending 0x10 followed by Unix seconds, taken either from desktop time or from a picked
 * date plus the hour and minute lists.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Enums;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using RecoveryTools.Views.Pages.M3City.Settings.SettingsItem;
using Wpf.Ui;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.SettingsItem;

public partial class TimeSettingsViewModel : SettingsBase, IObserverProperty, INavigationAware
{
    public bool IsDatePicked;
    public bool IsInitialDataPicked;

    /// <summary>
    /// Set by the view; OpenDataPicker calls it to show the date picker.
    /// </summary>
    public Action? OpenDataPickerInvoke;
    
    [ObservableProperty] private string _timeZoneSelectedItem;
    [ObservableProperty] private bool _sntp;
    [ObservableProperty] private string _ipAddr;
    [ObservableProperty] private string _correction;
    [ObservableProperty] private string _correctionMax;
    [ObservableProperty] private string _correctionMin;
    [ObservableProperty] private string _currentTime;
    [ObservableProperty] private bool _isVisibilityTime;

    [ObservableProperty] private ObservableCollection<string> _timeZone = new ObservableCollection<string>
    {
        "GTM-12", "GTM-11", "GTM-10", "GTM-9", "GTM-8", "GTM-7",
        "GTM-6", "GTM-5", "GTM-4", "GTM-3", "GTM-2", "GTM-1", "GTM+0", "GTM+1",
        "GTM+2", "GTM+3", "GTM+4", "GTM+5", "GTM+6", "GTM+7", "GTM+8",
        "GTM+9", "GTM+10", "GTM+11", "GTM+12"
    };

    [ObservableProperty] public bool _isOpenTimeSpans;

    [ObservableProperty] private ObservableCollection<string> _hours = new();
    [ObservableProperty] private ObservableCollection<string> _minutes = new();
    [ObservableProperty] private ObservableCollection<string> _secundes = new();
    [ObservableProperty] private string _hoursSelectedItem = "1";
    [ObservableProperty] private string _minutesSelectedItem = "1";
    [ObservableProperty] private string _secundesSelectedItem = "0";

    /// <summary>
    /// Last time reported by DevState; it presets the hour, minute and second selections.
    /// </summary>
    public DateTime CurrentDateTime;
    /// <summary>
    /// Date chosen in the picker, with its time part at midnight.
    /// </summary>
    private DateTime _newDateTime;

    public TimeSettingsViewModel(
        SettingsStore store,
        IObservable observable, 
        IObservableProperty observableProperty, 
        IReader reader, 
        IHidSharpFacade hidSharp, IApplicationLogs logs) : base(store, reader, hidSharp, logs)
    {
        _store = store;
        _observable = observable;
        _observableProperty = observableProperty;

        UpdateProperty();
        InitialTime(ref _hours, 23);
        InitialTime(ref _minutes, 59);
        InitialTime(ref _secundes, 59);
    }

    public void UpdateProperty()
    {
        Sntp = _store._settingsDev.timeFlag.sntp;
        IpAddr = string.Join(".", BitConverter.GetBytes(_store._settingsDev.timeSntpIp));
        // With a single value, Join yields just its text, so 5 gives "5".
        Correction = string.Join(".", _store._settingsDev.timeWarmUp);
        // Builds "GTM" plus the signed zone: 3 gives "GTM+3" and -5 gives "GTM-5". A zone outside
        // -12..+12 matches nothing and selects null.
        TimeZoneSelectedItem = _timeZone.FirstOrDefault(x => x == "GTM" + GetStringFromNumber(_store._settingsDev.timeZone));
        // Removed first, so each refresh leaves one handler.
        DevState.UpdateProperty -= OnDevStateUpdate;
        // Setting properties above runs the OnXChanged hooks only when a value differs; they write
        // the value back to the store and call UpdateDev.
        DevState.UpdateProperty += OnDevStateUpdate;
        CorrectionMax = string.Join(".", _store._maxValueDevSettings.timeWarmUp);
        CorrectionMin = string.Join(".", _store._minValueDevSettings.timeWarmUp);
    }

    private void OnDevStateUpdate(Core.Property.DevStateItem devStateItem)
    {
        // An empty time keeps the last shown time. Visibility then depends on whether any time has
        // been shown.
        if (!string.IsNullOrEmpty(devStateItem.Time))
        {
            CurrentTime = devStateItem.Time;
        }

        IsVisibilityTime = !string.IsNullOrEmpty(CurrentTime);
        CurrentDateTime = devStateItem.DateTime;
    }
    
    private bool TryConvertIpToUint(string ipString, out uint ipUint)
    {
        if (System.Net.IPAddress.TryParse(ipString, out IPAddress ipAddress))
        {
            byte[] bytes = ipAddress.GetAddressBytes();
            // Reads the address bytes with BitConverter, which reverses the Join in
            // UpdateProperty.
            ipUint = BitConverter.ToUInt32(bytes, 0);
            return true;
        }

        ipUint = 0;
        return false;
    }

    private string GetStringFromNumber(sbyte number)
    {
        if (number < 0)
        {
            return number.ToString();
        }
        else
        {
            // Zero gets a plus sign, so 0 gives "+0" and matches "GTM+0".
            return $"+{number}";
        }
    }
    
    private bool ParseTimeZone(string timeZone, out sbyte value)
    {
        value = 0;
        if (string.IsNullOrEmpty(timeZone) || !timeZone.StartsWith("GTM"))
        {
            return false;
        }

        // Removes the prefix before parsing, so "GTM-3" gives -3 and "GTM+3" gives 3.
        value = sbyte.Parse(timeZone.Replace("GTM", ""));
        return true;
    }

    [RelayCommand]
    public void UpdateTimeFromDesktop()
    {
        var currentTime = DateTime.Now;
        // BaseUtcOffset leaves out daylight saving, and only whole hours are kept, so +5:30
        // becomes 5.
        var timespan = TimeZoneInfo.Local.BaseUtcOffset;
        var timezone = timespan.Hours;
        _store._settingsDev.timeZone = (sbyte)timezone;
        byte[] dataBytes = CreatePacket(currentTime);
        var data = _hidSharp.SendPacketAsync(dataBytes, 1000);
        if (data != null)
        {
            // Success needs exactly two bytes with byte 1 zero. Any other reply posts nothing.
            if (data.Length == 2 && data[1] == 0)
            {
                _observable.NotifyObservers(Message.UpdateStatisticAsync, new object[] { "Данные успешно обновлены", true });
            }
        }
        // If the shown zone differs, selecting it runs OnTimeZoneSelectedItemChanged, which writes
        // the store and calls UpdateDev.
        TimeZoneSelectedItem = _timeZone.FirstOrDefault(x => x == "GTM" + GetStringFromNumber(_store._settingsDev.timeZone));
    }

    [RelayCommand]
    public void UpdateTimeFromUser()
    {
        // Takes the date from _newDateTime and the hour and minute from the lists, with seconds
        // fixed at 0. The Kind is Unspecified, so CreatePacket's ToUniversalTime treats the value
        // as local time.
        var currentTime = new DateTime(_newDateTime.Year, _newDateTime.Month, _newDateTime.Day, 
            int.Parse(HoursSelectedItem), int.Parse(MinutesSelectedItem), 0);
        byte[] dataBytes = CreatePacket(currentTime);
        var data = _hidSharp.SendPacketAsync(dataBytes, 1000);
        if (data != null)
        {
            if (data.Length == 2 && data[1] == 0)
            {
                _observable.NotifyObservers(Message.UpdateStatisticAsync, new object[] { "Данные успешно обновлены", true });
            }
        }
        // Closes the time selector whether or not the send succeeded.
        IsOpenTimeSpans = false;
    }

    [RelayCommand]
    public void OpenDataPicker()
    {
        // While SNTP is on, the date cannot be set by hand.
        if (Sntp)
        {
            return;
        }

        // IsInitialDataPicked stays false while the picker opens, so ChangeTimeDataPicker calls
        // made during opening only record the date and return false. It becomes true afterwards.
        IsDatePicked = false;
        IsInitialDataPicked = false;
        OpenDataPickerInvoke?.Invoke();
        IsInitialDataPicked = true;
    }

    /// <summary>
    /// Keeps only the date part. Once opening is done, it shows the time selector preset to the
    /// device's current time in two-digit text such as "07", which matches the list entries.
    /// </summary>
    public bool ChangeTimeDataPicker(DateTime? data)
    {
        if (data != null)
        {
            _newDateTime = new DateTime(data.Value.Year, data.Value.Month, data.Value.Day);
        }

        if (!IsInitialDataPicked)
        {
            return false;
        }

        IsOpenTimeSpans = true;
        HoursSelectedItem = CurrentDateTime.Hour.ToString("00");
        MinutesSelectedItem = CurrentDateTime.Minute.ToString("00");
        SecundesSelectedItem = CurrentDateTime.Second.ToString("00");
        return true;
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

    private void InitialTime(ref ObservableCollection<string> collection, int maxValue)
    {
        // Adds "00" through maxValue, so 23 gives 24 entries from "00" to "23".
        for (int i = 0; i <= maxValue; i++)
        {
            collection.Add($"{i:00}");
        }
    }

    partial void OnTimeZoneSelectedItemChanged(string value)
    {
        // Text without the GTM prefix, including null, leaves the store unchanged.
        if (!ParseTimeZone(value, out sbyte timeZone))
        {
            return;
        }

        _store._settingsDev.timeZone = timeZone;
        UpdateDev();
    }

    partial void OnSntpChanged(bool value)
    {
        _store._settingsDev.timeFlag.sntp = value;
        UpdateDev();
    }

    partial void OnIpAddrChanged(string value)
    {
        // Invalid text, such as a partly typed address, is ignored, and the store keeps the
        // previous address.
        if(!TryConvertIpToUint(value, out uint ipAddrUint))
        {
            return;
        }
        _store._settingsDev.timeSntpIp = ipAddrUint;
        UpdateDev();
    }

    partial void OnCorrectionChanged(string value)
    {
        // Text that does not fit a byte, such as "300" or "-1", is ignored.
        if (!byte.TryParse(value, out byte correction))
        {
            return;
        }

        _store._settingsDev.timeWarmUp = correction;
        UpdateDev();
    }

    private byte[] CreatePacket(DateTime currentTime)
    {
        // Определяем начальную точку времени (1 января 1970 года)
        DateTime unixStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // Рассчитываем количество секунд с 1 января 1970 года
        TimeSpan timeSpan = currentTime.ToUniversalTime() - unixStart;
        // For example, 1970-01-01 00:01:40 UTC gives 100. The bytes then follow BitConverter
        // order, 64 00 00 00, and the packet is five bytes long.
        int secondsSinceUnixStart = (int)timeSpan.TotalSeconds;

        byte[] byteArray = BitConverter.GetBytes(secondsSinceUnixStart);
        byte[] extendedArray = new byte[byteArray.Length + 1];
        extendedArray[0] = 0x10;
        Array.Copy(byteArray, 0, extendedArray, 1, byteArray.Length);
        return extendedArray;
    }
}
