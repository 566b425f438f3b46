namespace RecoveryTools.Core.Enums;

/// <summary>
/// Messages sent through IObservable; most carry { text, success }.
/// </summary>
public enum Message
{
    SnackbarMessage,
    Snackbar,
    Confirm,
    NotificationCallActive,
    ErrorDialogControl,
    FanSettingsChanged,
    UpdateUISetpoint,
    SendWaterFlag,
    UpdateStatisticAsync,
    UpdateHidSharpDevice,
    PaneContentUpdate
}
