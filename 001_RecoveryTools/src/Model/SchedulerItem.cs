/*
 * Edits one scheduled task, the entry at Index in SchedulerService.Instance.Tasks, for a bound
 * view. Most properties read and write that task record directly and cache nothing, so every get
 * reflects the shared record. The private fields hold only view state: the time text, error flags,
 * fan display flags and whether the time picker is open. The constructor fills the option lists
 * and clamps the stored temperature before the display flags are set. Setters that change day,
 * mode or power assign DisplayText only to raise its change notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RecoveryTools.Core.Services;
using RecoveryTools.Services;
using RecoveryTools.ViewModels;
using Wpf.Ui.Controls;

namespace RecoveryTools.Model;

public class SchedulerItem : NotifyBase
{
    private string _selectedTime = "00:00";
    private bool _isError;
    private bool _isSpeedActive;
    private bool _isDivide;
    private bool _isValuePercent;
    private string _title;
    private bool _tempError;
    private bool _isOpenTimeSpans;
    /// <summary>
    /// Position of the edited task in SchedulerService.Instance.Tasks; every task-backed property
    /// indexes with it.
    /// </summary>
    public int Index;
    public int Temp;
    public delegate void CloseWindow();
    public event CloseWindow CloseWindowEvent;
    public event Action SetErrorHandler;

    public bool IsError
    {
        get => _isError;
        set
        {
            _isError = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Reads and writes the task's on flag; a write is dropped while IsError is set or when the
    /// value is unchanged.
    /// </summary>
    public bool On
    {
        get => SchedulerService.Instance.Tasks[Index].on;
        set
        {
            if(IsError) return;
            
            if (value == SchedulerService.Instance.Tasks[Index].on)
                return;
            SchedulerService.Instance.Tasks[Index].on = value;
            OnPropertyChanged();
            // An unpowered task refreshes its summary text, since toggling can change what the
            // view shows for it.
            if (!SchedulerService.Instance.Tasks[Index].power)
                DisplayText = "";
        }
    }
    
    /// <summary>
    /// Temperature of the task; -1 is the reset marker used by the constructor.
    /// </summary>
    public double OptionTempSelectedItem
    {
        get =>  SchedulerService.Instance.Tasks[Index].temp;
        set
        {
            // In mode 0, -1 turns the task off and raises IsError instead of being stored. On is
            // assigned first because On's setter ignores writes once IsError is true. In any other
            // mode, -1 is stored as the temperature.
            if (value == -1 && SchedulerService.Instance.Tasks[Index].mode == 0)
            {
                On = false;
                IsError = true;
                return;
            }
            
            IsError = false;
            SchedulerService.Instance.Tasks[Index].temp = value;
            // Reading OptionModeSelectedItem here also re-marks the selected option in OptionsMode
            // before its error flag is cleared.
            OptionModeSelectedItem.IsError = false;
            OnPropertyChanged();
        }
    }
    
    public DayOption OptionDaySelectedItem
    {
        get
        {
            // The stored day code indexes OptionsDay directly, so the list order defines the
            // codes: 0 to 6 are single days and 7 to 9 are groups.
            var day = SchedulerService.Instance.Tasks[Index].day;
            return OptionsDay[day];
        }
        set
        {
            // The option's position in OptionsDay becomes the stored day code, which is why the
            // list order must not change.
            var index = OptionsDay.IndexOf(value);
            if(SchedulerService.Instance.Tasks[Index].day == index)
                return;
            SchedulerService.Instance.Tasks[Index].day = (ushort)index;
            DisplayText = "";
            value.IsSelected = true;
            OnPropertyChanged();
        } 
    }
    
    public OptionMode OptionModeSelectedItem
    {
        get
        {
            // An unpowered task shows the third option (Index 2) whatever mode it has stored.
            var mode = SchedulerService.Instance.Tasks[Index].power ? SchedulerService.Instance.Tasks[Index].mode : 2;
            
            // The getter also marks the resolved option as the only selected one, so reading it
            // changes OptionsMode.
            foreach (var option in OptionsMode) option.IsSelected = option.Index == mode;
            return OptionsMode[mode];
        }
        set
        {
            // Index 2 encodes "power off": power becomes false and mode is stored as 0. Any other
            // index sets power and stores that index as the mode.
            SchedulerService.Instance.Tasks[Index].power = value.Index != 2;
            SchedulerService.Instance.Tasks[Index].mode = value.Index == 2 ? (ushort)0 : (ushort)value.Index;
            DisplayText = "";
            // All option flags are cleared before the new one is marked; reversing these steps
            // would wipe the new selection.
            OptionModeChanged();
            value.IsSelected = true;
            value.IsActive = true;
            OnPropertyChanged();
        } 
    }
    
    public string OptionTimeHoursSelectedItemPreview
    {
        get => SchedulerService.Instance.Tasks[Index].hour.ToString("00");
        set
        {
            // Text that does not parse as an unsigned number, such as the empty string, is ignored
            // and leaves the hour unchanged.
            if (!ushort.TryParse(value, out var uvalue))
                return;
            if(uvalue == SchedulerService.Instance.Tasks[Index].hour)
                return;
            SchedulerService.Instance.Tasks[Index].hour = uvalue;
            // SelectedTime is rebuilt from both zero-padded previews, for example hour 7 and
            // minute 5 give "07:05".
            SelectedTime = OptionTimeHoursSelectedItemPreview + ":" + OptionTimeMinutesSelectedItemPreview;
            OnPropertyChanged();
        } 
    }
    
    public string OptionTimeMinutesSelectedItemPreview
    {
        get =>  SchedulerService.Instance.Tasks[Index].min.ToString("00");
        set
        {
            if (!ushort.TryParse(value, out var uvalue))
                return;
            if(uvalue == SchedulerService.Instance.Tasks[Index].min)
                return;
            // Same flow as the hour setter: the stored minute changes and SelectedTime is rebuilt.
            SchedulerService.Instance.Tasks[Index].min = uvalue;
            SelectedTime = OptionTimeHoursSelectedItemPreview + ":" + OptionTimeMinutesSelectedItemPreview;
            OnPropertyChanged();
        } 
    }

    public int FanSpeedSelectedItem
    {
        get 
        {
            var fan = SchedulerService.Instance.Tasks[Index].fan;
            // Level mode maps percent to a 1-based level with integer division: 0 gives 1, 50
            // gives 3, 60 also gives 3, and 100 gives 5.
            return IsValuePercent ? fan : fan / 25 + 1;
        }
        set
        {
            // The check compares the shown value, a level when IsValuePercent is false, with the
            // incoming one.
            if(FanSpeedSelectedItem == value)
                return;
            
            if(IsValuePercent)
                SchedulerService.Instance.Tasks[Index].fan = (byte) value;
            else
                SchedulerService.Instance.Tasks[Index].fan = (byte)((value - 1 ) * 25);
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// Second fan, with the same percent and level mapping as FanSpeedSelectedItem.
    /// </summary>
    public int Fan2SpeedSelectedItem
    {
        get 
        {
            var fan = SchedulerService.Instance.Tasks[Index].fan2;
            return IsValuePercent ? fan : fan / 25 + 1;
        }
        set
        {
            if(Fan2SpeedSelectedItem == value)
                return;
            
            if(IsValuePercent)
                SchedulerService.Instance.Tasks[Index].fan2 = (byte) value;
            else
                SchedulerService.Instance.Tasks[Index].fan2 = (byte)((value - 1 ) * 25);
            OnPropertyChanged();
        }
    }
    
    public string SelectedTime
    {
        get => _selectedTime; 
        set
        {
            _selectedTime = value;
            OnPropertyChanged();
        }
    }

    public bool IsSpeedActive
    {
        get => _isSpeedActive;
        set
        {
            _isSpeedActive = value;
            OnPropertyChanged();
            // The fan values are announced again so bound controls re-read them after a display
            // flag changes.
            OnPropertyChanged(nameof(FanSpeedSelectedItem));
            OnPropertyChanged(nameof(Fan2SpeedSelectedItem));
        } 
    }
    
    public bool IsDivide
    {
        get => _isDivide;
        set
        {
            _isDivide = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(FanSpeedSelectedItem));
            OnPropertyChanged(nameof(Fan2SpeedSelectedItem));
        } 
    }
    
    public bool IsValuePercent
    {
        get => _isValuePercent;
        set
        {
            _isValuePercent = value;
            OnPropertyChanged();
            // Switching between percent and level changes the number the fan getters return for
            // the same stored byte.
            OnPropertyChanged(nameof(FanSpeedSelectedItem));
            OnPropertyChanged(nameof(Fan2SpeedSelectedItem));
        } 
    }
    
    public string Title 
    {
        get => _title; 
        set
        {
            _title = value;
            OnPropertyChanged();
        }
    }

    public bool TempError
    {
        get => _tempError; 
        set
        {
            _tempError = value;
            OnPropertyChanged();
        }
    }
    
    private ObservableCollection<string> _optionTimeHours = new ObservableCollection<string>();
    public ObservableCollection<string> OptionTimeHours 
    {
        get => _optionTimeHours; 
        set
        {
            _optionTimeHours = value;
            OnPropertyChanged();
        }
    }
    
    private ObservableCollection<string> _optionTimeMinutes = new ObservableCollection<string>();
    public ObservableCollection<string> OptionTimeMinutes 
    {
        get => _optionTimeMinutes; 
        set
        {
            _optionTimeMinutes = value;
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// The option Index values are the mode codes used by OptionModeSelectedItem, with 2 meaning
    /// power off.
    /// </summary>
    private ObservableCollection<OptionMode> _optionsMode = new ObservableCollection<OptionMode>
    { 
        new OptionMode{Name = "Обогрев", IsSelected = true, IsActive = true, Index = 0},
        new OptionMode{Name = "Вентиляция", IsActive = false, Index = 1},
        new OptionMode{Name = "Выключить", IsActive = false, Index = 2}
    };
    public ObservableCollection<OptionMode> OptionsMode 
    {
        get => _optionsMode; 
        set
        {
            _optionsMode = value;
            OnPropertyChanged();
        }
    }
    
    private ObservableCollection<DayOption> _optionsDay = new ObservableCollection<DayOption>
    { 
        new DayOption{Name = "ПН", IsSelected = true},
        new DayOption{Name = "ВТ"},
        new DayOption{Name = "СР"},
        new DayOption{Name = "ЧТ"},
        new DayOption{Name = "ПТ"},
        new DayOption{Name = "СБ"},
        new DayOption{Name = "ВС"},
        new DayOption{Name = "БУДНИ"},
        new DayOption{Name = "СБ, ВС"},
        new DayOption{Name = "Ежедневно"}
    };
    public ObservableCollection<DayOption> OptionsDay 
    {
        get => _optionsDay; 
        set
        {
            _optionsDay = value;
            OnPropertyChanged();
        }
    }
    
    private ObservableCollection<double> _optionTemp = new ObservableCollection<double>();
    public ObservableCollection<double> OptionTemp 
    {
        get => _optionTemp; 
        set
        {
            _optionTemp = value;
            OnPropertyChanged();
        }
    }
    
    public bool IsOpenTimeSpans
    {
        get => _isOpenTimeSpans; 
        set
        {
            _isOpenTimeSpans = value;
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// Sets Index before any task-backed property is touched, because every one of them indexes
    /// Tasks with it.
    /// </summary>
    public SchedulerItem(int index, double minTemp, double maxTemp, bool isSpeedActive, bool isDivide, bool isValuePercent)
    {
        OpenSelectedTimeCommand = new RecoveryTools.Services.RelayCommand(OpenSelectedTime, null);
        UpdateTimeFromUserCommand = new RecoveryTools.Services.RelayCommand(UpdateTimeFromUser, null);
        SelectedDayCommand = new RelayCommand<DayOption>(SelectedDay);
        SelectedModeCommand = new RelayCommand<OptionMode>(SelectedMode);
        Index = index;
        // The title shows the task number counted from 1.
        Title = $"Редактирование задачи номер {index + 1}";
        
        
        // The 24 hour strings "00" to "23" and the 60 minute strings below match the "00" format
        // of the preview getters.
        for (int i = 0; i < 24; i++)
        {
            OptionTimeHours.Add(i <= 9 ? $"0{i}" : i.ToString());
        }
        
        for (int i = 0; i < 60; i++)
        {
            OptionTimeMinutes.Add(i <= 9 ? $"0{i}" : i.ToString());
        }
        
        // Offers every half step from minTemp to maxTemp inclusive; for example, 18 to 20 gives
        // 18, 18.5, 19, 19.5 and 20.
        for(double i = minTemp; i <= maxTemp; i += 0.5)
        {
            OptionTemp.Add(i);
        }

        // A stored temperature beyond either bound is reset through -1; the bounds themselves are
        // offered and kept.
        if (OptionTempSelectedItem < minTemp || OptionTempSelectedItem > maxTemp)
        {
            // At this point IsError is still false, so in mode 0 the -1 path can still switch the
            // task off.
            OptionTempSelectedItem = -1;
        }
        
        SelectedTime = OptionTimeHoursSelectedItemPreview + ":" + OptionTimeMinutesSelectedItemPreview;
        // The display flags are assigned last; each one raises the fan value notifications.
        IsSpeedActive = isSpeedActive;
        IsDivide = isDivide;
        IsValuePercent = isValuePercent;
    }
    
    /// <summary>
    /// Clears IsActive and IsSelected on every mode option; the setter then marks only the chosen
    /// one.
    /// </summary>
    private void OptionModeChanged()
    {
        for (int i = 0; i < _optionsMode.Count; i++)
        {
            OptionsMode[i].IsActive = false;
            OptionsMode[i].IsSelected = false;
        }
    }

    /// <summary>
    ///     Получает или задает текст, отображаемый для текущего задания.
    /// </summary>
    /// <value>
    /// Строка, объединяющая параметры текущего задания с символом-разделителем " | ".
    /// Если ни один из параметров не заполнен, возвращается пустая строка.
    /// ---
    ///     A string representing the text to be displayed for the current task.
    /// </value>
    public string DisplayText
    {
        get
        {
            // Reading OptionModeSelectedItem while building the text also refreshes the selection
            // flags in OptionsMode.
            var displayText = new List<string>();

            if (!string.IsNullOrWhiteSpace(OptionDaySelectedItem?.Name))
            {
                displayText.Add(OptionDaySelectedItem.Name);
            }
            
            if (!string.IsNullOrWhiteSpace(OptionModeSelectedItem?.Name))
            {
                displayText.Add(OptionModeSelectedItem.Name);
            }

            return string.Join(" | ", displayText);
        }
        // The assigned value is discarded; assigning anything, usually "", only makes bindings
        // re-read the computed text.
        set
        {
            OnPropertyChanged();
        }
    }
    
    public ICommand OpenSelectedTimeCommand { get; init; }
    public ICommand UpdateTimeFromUserCommand { get; init; }
    public ICommand SelectedDayCommand { get; init; }
    public ICommand SelectedModeCommand { get; init; }

    private void OpenSelectedTime()
    {
        // Opens the time picker; the hour and minute values are written by the preview setters,
        // not by this command.
        IsOpenTimeSpans = true;
    }
    
    private void UpdateTimeFromUser()
    {
        // Only closes the picker, because the chosen time is already stored in the task.
        IsOpenTimeSpans = false;
    }
    
    private void SelectedDay(DayOption value)
    {
        // Routes the command through the day setter, so choosing the current day does nothing.
        OptionDaySelectedItem = value;
    }
    
    private void SelectedMode(OptionMode value)
    {
        // Unlike the day setter, the mode setter has no same-value check, so reselecting a mode
        // still resets all option flags.
        OptionModeSelectedItem = value;
    }
}
