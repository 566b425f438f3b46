namespace RecoveryTools.Abstractions.Core;

/// <summary>
/// Named saved configurations of the board's settings and the auto-save flag.
/// </summary>
public interface IConfigBoardManager
{
    /// <summary>
    /// Raised after each save, rename and delete.
    /// </summary>
    event Action? FilesInvoke;
    bool LoadBoardSetting();
    void SaveBoardSetting(bool value);
    List<string> GetBoardSaving();
    bool SaveBoardFileConfig(string name);
    bool DeleteBoardConfig(string name);
    bool LoadBoardConfig(string name);
    bool SaveBoardConfig(string name);
    bool RenameBoardConfig(string name, string newName);
}
