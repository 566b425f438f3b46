using CommunityToolkit.Mvvm.ComponentModel;

namespace RecoveryTools.Model;

/// <summary>
/// Represents a time of day in terms of day, hour, and minute.
/// </summary>
[ObservableObject]
public partial class TimeDay
{
    /// <summary>
    /// Represents the enumeration of days of the week, where each day is represented by a numeric value.
    /// </summary>
    public DayOption Day;

    public ushort Hour { get; set; }


    public ushort Minute { get; set; }


    public TimeDay(ushort hour, ushort minute, DayOption day)
    {
        // ushort cannot be negative, so only the upper bounds need checking.
        if (hour > 23) throw new ArgumentOutOfRangeException(nameof(hour), "Часы должны быть в диапазоне 0-23.");
        if (minute > 59) throw new ArgumentOutOfRangeException(nameof(minute), "Минуты должны быть в диапазоне 0-59.");

        Hour = hour;
        Minute = minute;
        Day = day;
    }


    public override string ToString()
    {
        // Day as a two-digit number, then hour and minute: a day with numeric value 3 at 7:05
        // gives "03/07:05".
        return $"{(int)Day:D2}/{Hour:D2}:{Minute:D2}";
    }
}
