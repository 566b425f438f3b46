namespace RecoveryTools.Core.Enums;

/// <summary>
/// Information, warning, error.
/// </summary>
public enum LogTitle
{
    I,
    W,
    E
}
