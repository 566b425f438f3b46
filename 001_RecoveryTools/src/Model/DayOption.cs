using RecoveryTools.ViewModels;

namespace RecoveryTools.Model;

/// <summary>
/// One scheduler day choice (a single day, weekdays, the weekend or every day).
/// </summary>
public class DayOption : NotifyBase
{
    private bool _isSelected;

    public string Name { get; set; }

    /// <summary>
    /// The day's number, as TimeDay prints it.
    /// </summary>
    public int Value { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged();
        }
    }

    public static explicit operator int(DayOption day) => day?.Value ?? 0;
}
