/*
 * Holds one process-wide set of theme-dependent icons as bindable properties. The single instance
 * loads the white-file variants in its constructor. A later UpdateProperty call swaps every icon
 * to either the white or the black file set. Each property setter raises PropertyChanged, so bound
 * views pick up the new image. GetIcon lets code fetch the current icon by a string key instead of
 * binding to a property. Images come from pack URIs under the application's Assets folder, with
 * one new BitmapImage per assignment.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace RecoveryTools.Helpers;

public class CustomIconHelper : INotifyPropertyChanged
{
    #region Singleton

    /// <summary>
    /// Created when the type is first used, which also loads the initial icon set through the
    /// private constructor.
    /// </summary>
    private static readonly CustomIconHelper _instance = new CustomIconHelper();

    public static CustomIconHelper Instance => _instance;

    /// <summary>
    /// Private so Instance stays the only object whose PropertyChanged events bindings can observe.
    /// The initial load passes true, so white-file images are present before any theme switch.
    /// </summary>
    private CustomIconHelper()
    {
        UpdateProperty(true);
    }

    #endregion
    
    #region ICon

    private BitmapImage? _softwareUpdateIcon;
    private BitmapImage? _algorithmWrapperIcon;
    private BitmapImage? _settingWrapperPageIcon;
    private BitmapImage? _connectionWrapperPageIcon;
    private BitmapImage? _webInterfacePageIcon;
    private BitmapImage? _accidentWrapperPageIcon;
    private BitmapImage? _schedulerPageIcon;
    private BitmapImage? _systemSettingsPageIcon;
    private BitmapImage? _boardManagerIcon;
    private BitmapImage? _fan1Icon;
    private BitmapImage? _fan2Icon;

    /// <summary>
    /// Setters notify on every assignment without comparing old and new values, so reassigning even
    /// the same image still refreshes bindings.
    /// </summary>
    public BitmapImage? SoftwareUpdateIcon
    {
        get => _softwareUpdateIcon;
        set
        {
            _softwareUpdateIcon = value;
            OnPropertyChanged(nameof(SoftwareUpdateIcon));
        }
    }

    public BitmapImage? AlgorithmWrapperIcon
    {
        get => _algorithmWrapperIcon;
        set
        {
            _algorithmWrapperIcon = value;
            OnPropertyChanged(nameof(AlgorithmWrapperIcon));
        }
    }

    public BitmapImage? SettingWrapperPageIcon
    {
        get => _settingWrapperPageIcon;
        set
        {
            _settingWrapperPageIcon = value;
            OnPropertyChanged(nameof(SettingWrapperPageIcon));
        }
    }

    public BitmapImage? ConnectionWrapperPageIcon
    {
        get => _connectionWrapperPageIcon;
        set
        {
            _connectionWrapperPageIcon = value;
            OnPropertyChanged(nameof(ConnectionWrapperPageIcon));
        }
    }

    public BitmapImage? WebInterfacePageIcon
    {
        get => _webInterfacePageIcon;
        set
        {
            _webInterfacePageIcon = value;
            OnPropertyChanged(nameof(WebInterfacePageIcon));
        }
    }

    public BitmapImage? AccidentWrapperPageIcon
    {
        get => _accidentWrapperPageIcon;
        set
        {
            _accidentWrapperPageIcon = value;
            OnPropertyChanged(nameof(AccidentWrapperPageIcon));
        }
    }

    public BitmapImage? SchedulerPageIcon
    {
        get => _schedulerPageIcon;
        set
        {
            _schedulerPageIcon = value;
            OnPropertyChanged(nameof(SchedulerPageIcon));
        }
    }

    public BitmapImage? SystemSettingsPageIcon
    {
        get => _systemSettingsPageIcon;
        set
        {
            _systemSettingsPageIcon = value;
            OnPropertyChanged(nameof(SystemSettingsPageIcon));
        }
    }

    public BitmapImage? BoardManagerIcon
    {
        get => _boardManagerIcon;
        set
        {
            _boardManagerIcon = value;
            OnPropertyChanged(nameof(BoardManagerIcon));
        }
    }

    public BitmapImage? Fan1Icon
    {
        get => _fan1Icon;
        set
        {
            _fan1Icon = value;
            OnPropertyChanged(nameof(Fan1Icon));
        }
    }

    public BitmapImage? Fan2Icon
    {
        get => _fan2Icon;
        set
        {
            _fan2Icon = value;
            OnPropertyChanged(nameof(Fan2Icon));
        }
    }

    #endregion

    /// <summary>
    /// Replaces all eleven icons in one pass: true selects the white files and false the black
    /// ones. Several properties share one file name, such as Settings_White.png for three of them,
    /// yet each gets its own BitmapImage. Eleven PropertyChanged events are raised, one per setter.
    /// </summary>
    public void UpdateProperty(bool lightTheme)
    {
        switch (lightTheme)
        {
            case true:
                SoftwareUpdateIcon = CreateImage("update_PO_White.png");
                AlgorithmWrapperIcon = CreateImage("algorithm_White.png");
                SettingWrapperPageIcon = CreateImage("Settings_White.png");
                ConnectionWrapperPageIcon = CreateImage("WiFi_White.png");
                WebInterfacePageIcon = CreateImage("WiFi_White.png");
                AccidentWrapperPageIcon = CreateImage("danger_White.png");
                SchedulerPageIcon = CreateImage("calendar_white.png");
                SystemSettingsPageIcon = CreateImage("Settings_White.png");
                BoardManagerIcon = CreateImage("Settings_White.png");
                Fan1Icon = CreateImage("fan2White.png");
                Fan2Icon = CreateImage("fan1White.png");
                break;
            case false:
                SoftwareUpdateIcon = CreateImage("update_PO_Black.png");
                AlgorithmWrapperIcon = CreateImage("algorithm_Black.png");
                SettingWrapperPageIcon = CreateImage("Settings_Black.png");
                ConnectionWrapperPageIcon = CreateImage("WiFi_Black.png");
                WebInterfacePageIcon = CreateImage("WiFi_Black.png");
                AccidentWrapperPageIcon = CreateImage("danger_Black.png");
                SchedulerPageIcon = CreateImage("calendar_black.png");
                SystemSettingsPageIcon = CreateImage("Settings_Black.png");
                BoardManagerIcon = CreateImage("Settings_Black.png");
                Fan1Icon = CreateImage("fan2Black.png");
                Fan2Icon = CreateImage("fan1Black.png");
                break;
        }
    }

    /// <summary>
    /// Maps a key to the icon currently held, so the result follows the last UpdateProperty call.
    /// Keys match the property names without the Icon suffix, except Fan1Icon and Fan2Icon, which
    /// keep it.
    /// </summary>
    public BitmapImage? GetIcon(string iconName)
    {
        // An empty key yields a fresh BitmapImage with no source instead of null. A null key is
        // not caught here and falls to the throwing default arm.
        if (iconName == string.Empty)
        {
            return new BitmapImage();
        }

        return iconName switch
        {
            "SoftwareUpdate" => SoftwareUpdateIcon,
            "AlgorithmWrapper" => AlgorithmWrapperIcon,
            "SettingWrapperPage" => SettingWrapperPageIcon,
            "ConnectionWrapperPage" => ConnectionWrapperPageIcon,
            "WebInterfacePage" => WebInterfacePageIcon,
            "AccidentWrapperPage" => AccidentWrapperPageIcon,
            "SchedulerPage" => SchedulerPageIcon,
            "SystemSettingsPage" => SystemSettingsPageIcon,
            "BoardManager" => BoardManagerIcon,
            "Fan1Icon" => Fan1Icon,
            "Fan2Icon" => Fan2Icon,
            _ => throw new ArgumentException("Invalid icon name", nameof(iconName))
        };
    }

    private BitmapImage CreateImage(string value) =>
        new(new Uri("pack://application:,,,/Assets/" + value, UriKind.Absolute));

    /// <summary>
    /// The null-conditional call matters during construction, when no handler has subscribed yet.
    /// Setters pass nameof explicitly, so CallerMemberName fills the name only for calls made
    /// without an argument.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
