/*
 * Backs the settings page. It switches between the light and dark theme, saves the choice and
 * shows the running assembly version. It also unlocks two extra modes by comparing the SHA-512 hex
 * digest of the typed password with two stored digests. Theme changes go through
 * ApplicationThemeManager, are saved through IConfigThemeManager and are passed on to
 * CustomIconHelper. Login results and refresh requests go out as IObservable messages, and the
 * navigation callbacks report page visibility through the IsNavigatedTo delegate.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Enums;
using RecoveryTools.Core.Property;
using RecoveryTools.Helpers;
using RecoveryTools.Views.Windows;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Setting;

public partial class SettingsViewModel : ObservableObject, Wpf.Ui.Abstractions.Controls.INavigationAware
{
    /// <summary>
    /// Set by OnPasswordChanged: true once the password has four or more characters.
    /// </summary>
    [ObservableProperty] public bool _isActiveButton;

    [ObservableProperty] public string _appVersion;

    [ObservableProperty] public Wpf.Ui.Appearance.ApplicationTheme _currentTheme = 
        Wpf.Ui.Appearance.ApplicationTheme.Dark;

    [ObservableProperty] public string _password;

    [ObservableProperty] public bool _isGodMode;

    [ObservableProperty] public bool _isDevelopmentMode;

    private readonly IObservable _observable;

    private readonly IServiceProvider _provider;

    private readonly IConfigThemeManager _configTheme;

    /// <summary>
    /// Lowercase hex SHA-512 digest compared in Login; a match sets IsGodMode.
    /// </summary>
    private  readonly string _passwordMode =
        "0d505ee090024b921852034f0134701888ad3ca1c4f3adb9e8353b3d64f59839b0553f6f98702664e732b705183a94cdd41f875cc06b323b4f731974584dae12";

    /// <summary>
    /// Second digest; a match sets IsDevelopmentMode instead.
    /// </summary>
    private readonly string _passwordDevelopmentMode =
            "4c3f2ed8f01e66ad901090eecdc318df296c942984a51a2352460c5221838b252c4bbea6427c41c0dc2f791b16e2af32336c709d686d53f7e9f49162f7caef81";
    
    public SettingsViewModel(IObservable observable, IServiceProvider provider, IConfigThemeManager configTheme)
    {
        _observable = observable;
        // Reads the theme that is already applied instead of keeping the Dark default of the
        // field.
        CurrentTheme = ApplicationThemeManager.GetAppTheme();
        AppVersion = $@"Версия - {GetAssemblyVersion()}";
        _provider = provider;
        _configTheme = configTheme;
    }

    private string GetAssemblyVersion()
    {
        Assembly? assembly = Assembly.GetExecutingAssembly();
        // Falls back to an empty string when the assembly has no version, so the label ends right
        // after the dash.
        return assembly.GetName().Version?.ToString() ?? string.Empty;
    }

    [RelayCommand]
    public void OnChangeTheme(string parameter)
    {
        // Any parameter other than "theme_light" selects dark. Each branch returns early if that
        // theme is already active, so a repeated click neither applies nor saves it again.
        if (parameter is "theme_light")
        {
            if (CurrentTheme == ApplicationTheme.Light) return;

            ApplicationThemeManager.Apply(ApplicationTheme.Light);
            CurrentTheme = ApplicationTheme.Light;
            _configTheme.SaveThemeConfig(new ApplicationThemeConfig { Theme = CurrentTheme });
            // The flag passed to CustomIconHelper is true for light and false for dark.
            CustomIconHelper.Instance.UpdateProperty(true);
        }
        else
        {
            if (CurrentTheme == ApplicationTheme.Dark) return;

            ApplicationThemeManager.Apply(ApplicationTheme.Dark);
            CurrentTheme = ApplicationTheme.Dark;
            _configTheme.SaveThemeConfig(new ApplicationThemeConfig
            {
                Theme = CurrentTheme,
            });
            CustomIconHelper.Instance.UpdateProperty(false);
        }
    }

    [RelayCommand]
    public void Login()
    {
        // SHA-512 yields 64 bytes, which is 128 hex characters, the same length as both stored
        // digests.
        string hashPassword = ComputeSha512Hash(Password);
        
        if (hashPassword == _passwordMode)
        {
            // The password box is cleared only on success, so after a wrong entry the text stays
            // editable.
            _observable.NotifyObservers(Message.UpdateHidSharpDevice);
            Password = string.Empty;
            IsGodMode = true;
            _observable.NotifyObservers(Message.Snackbar, new object[] { "Успешная авторизация", true });
        }
        else if (hashPassword == _passwordDevelopmentMode)
        {
            Password = string.Empty;
            IsDevelopmentMode = true;
            _observable.NotifyObservers(Message.Snackbar, new object[] { "Успешная авторизация", true });
            // Only the development login also asks the pane content to refresh, after
            // IsDevelopmentMode is set.
            _observable.NotifyObservers(Message.PaneContentUpdate);
        }
        else _observable.NotifyObservers(Message.Snackbar, new object[] { "Неверный пароль", false });
    }
    
    /// <summary>
    /// Invoked with true when the page is navigated to and with false when it is left; it is
    /// skipped when nothing is subscribed.
    /// </summary>
    public Action<bool> IsNavigatedTo;

    [RelayCommand]
    private void OpenLogs()
    {
        // Resolved from the container on each call; whether this yields a new window depends on
        // how it is registered.
        HidSharpLogs? dialog = _provider.GetRequiredService<HidSharpLogs>();
        
        dialog.Show();
    }

    private static string ComputeSha512Hash(string input)
    {
        using SHA512 sha512 = SHA512.Create();
        byte[] hashBytes = sha512.ComputeHash(Encoding.UTF8.GetBytes(input));
        StringBuilder sb = new StringBuilder();
        // Each byte becomes two lowercase hex digits, for example 0x0D becomes "0d", which matches
        // the lowercase stored digests.
        foreach (byte t in hashBytes)
        {
            sb.Append(t.ToString("x2")); // Преобразование байта в шестнадцатеричную строку
        }
        return sb.ToString();
    }
    
    partial void OnPasswordChanged(string value)
    {
        IsActiveButton = value.Length > 3;
    }

    public Task OnNavigatedToAsync()
    {
        // Re-read on each visit so that CurrentTheme reflects a theme applied elsewhere.
        CurrentTheme = ApplicationThemeManager.GetAppTheme();
        IsNavigatedTo?.Invoke(true);
        
        return Task.CompletedTask;
    }

    public Task OnNavigatedFromAsync()
    {
        IsNavigatedTo?.Invoke(false);
        
        return Task.CompletedTask;
    }
}
