// Stand-in for the outside ContentFontSizeChanged library's window size holder: one shared instance
// telling the main window's width.
using System.ComponentModel;

namespace ContentFontSizeChanged;

public class WindowSizeManager : INotifyPropertyChanged
{
    private double _windowWidth;

    private WindowSizeManager()
    {
    }

    public static WindowSizeManager Instance { get; } = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    public double WindowWidth
    {
        get => _windowWidth;
        set
        {
            if (_windowWidth.Equals(value))
            {
                return;
            }

            _windowWidth = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(WindowWidth)));
        }
    }
}
