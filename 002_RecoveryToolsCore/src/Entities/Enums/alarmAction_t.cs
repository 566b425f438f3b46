namespace RecoveryTools.Core.Entities.Enums;

/// <summary>
/// What the board does on an alarm; the values are the board's, the page names them.
/// </summary>
public enum alarmAction_t : byte
{
}
