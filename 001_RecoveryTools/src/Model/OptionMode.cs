/*
 * Holds one scheduler mode choice for binding: Name and Index are plain properties, while each of
 * the three flags raises PropertyChanged through NotifyBase on every set, even when the value
 * stays the same.
 */
using RecoveryTools.ViewModels;

namespace RecoveryTools.Model;

/// <summary>
/// One scheduler mode choice: Index 0 heating, 1 ventilation, 2 off.
/// </summary>
public class OptionMode : NotifyBase
{
    private bool _isSelected;
    private bool _isActive;
    private bool _isError;

    public string Name { get; set; }

    public int Index { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged();
        }
    }

    public bool IsActive
    {
        get => _isActive;
        set
        {
            _isActive = value;
            OnPropertyChanged();
        }
    }

    public bool IsError
    {
        get => _isError;
        set
        {
            _isError = value;
            OnPropertyChanged();
        }
    }
}
