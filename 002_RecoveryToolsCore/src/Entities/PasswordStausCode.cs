namespace RecoveryTools.Core.Entities;

/// <summary>
/// Status byte of the board's password replies, and the code that asks for a factory reset.
/// </summary>
public enum PasswordStausCode : byte
{
    Complite = 0,
    Denied = 1,
    Reset = 2
}
