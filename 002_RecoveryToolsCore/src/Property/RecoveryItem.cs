/*
 * Immutable entry for one board; both download addresses default to empty.
 */
namespace RecoveryTools.Core.Property;

public record RecoveryItem(
    int BoardId,
    string name,
    string bootName,
    string bootFormName,
    string mainName,
    string mainFormName,
    string recovery = "",
    string firmware = "");
