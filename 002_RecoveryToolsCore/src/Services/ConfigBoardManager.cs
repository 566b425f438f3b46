/*
 * Keeps named board configurations as JSON files in a Boards folder under ConfigFolder.Path, each
 * holding the store's edited settings and system settings. Loading only replaces the store's
 * edited copies and tells the property observers. SaveBoardConfig instead sends a file's settings
 * to the board through the facade, then reads the board's settings back twice into the store.
 * Save, delete and rename raise FilesInvoke. The auto-save flag lives in its own
 * BoardSettingConfig file beside the folder.
 */
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;

namespace RecoveryTools.Core.Services
{
    /// <summary>
    /// Keeps named configurations of the board's settings as files, loads one into the program or
    /// writes it to the board, and keeps the auto-save flag.
    /// </summary>
    public class ConfigBoardManager : IConfigBoardManager
    {
        public event Action? FilesInvoke;

        private readonly SettingsStore _store;
        private readonly IHidSharpFacade _hidSharp;
        private readonly IReader _reader;
        private readonly IObservableProperty _observableProperty;
        private readonly IApplicationLogs _logs;
        private readonly string _folder = Path.Combine(ConfigFolder.Path, "Boards");
        private readonly string _settingFile = Path.Combine(ConfigFolder.Path, "BoardSettingConfig.json");

        public ConfigBoardManager(SettingsStore store, IHidSharpFacade hidSharp, IReader reader,
            IObservableProperty observableProperty, IApplicationLogs logs)
        {
            _store = store;
            _hidSharp = hidSharp;
            _reader = reader;
            _observableProperty = observableProperty;
            _logs = logs;
            // Made up front so GetBoardSaving's Directory.GetFiles finds the folder even before
            // the first save, rather than throwing.
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// With no file, or one that reads as null, the default of BoardSettingConfig.AutoSave is
        /// given.
        /// </summary>
        public bool LoadBoardSetting() => ConfigFolder.Read<BoardSettingConfig>(_settingFile)?.AutoSave ?? new BoardSettingConfig().AutoSave;

        public void SaveBoardSetting(bool value) => ConfigFolder.Write(_settingFile, new BoardSettingConfig { AutoSave = value });

        /// <summary>
        /// Names are file names without .json, sorted; files of other extensions in the folder are
        /// not listed.
        /// </summary>
        public List<string> GetBoardSaving() =>
            [.. Directory.GetFiles(_folder, "*.json").Select(f => Path.GetFileNameWithoutExtension(f)!).Order()];

        public bool SaveBoardFileConfig(string name)
        {
            // Overwrites a file of the same name; the store's current edits are saved whether or
            // not they have been sent to the board.
            ConfigFolder.Write(FileOf(name), new BoardConfigItems { DevSettings = _store._settingsDev, SysSettings = _store._sys });
            FilesInvoke?.Invoke();
            return true;
        }

        public bool DeleteBoardConfig(string name)
        {
            // File.Delete does nothing for an absent file, so an unknown name still gives true.
            File.Delete(FileOf(name));
            FilesInvoke?.Invoke();
            return true;
        }

        /// <summary>
        /// A taken name is refused.
        /// </summary>
        public bool RenameBoardConfig(string name, string newName)
        {
            // File.Move would throw on an existing target; checking first turns that case into
            // false, while a missing source still throws from File.Move.
            if (File.Exists(FileOf(newName)))
                return false;
            File.Move(FileOf(name), FileOf(newName));
            FilesInvoke?.Invoke();
            return true;
        }

        /// <summary>
        /// Puts the configuration into the program; the pages show it and it is sent with them.
        /// </summary>
        public bool LoadBoardConfig(string name)
        {
            // A missing file gives null, and so false.
            var config = ConfigFolder.Read<BoardConfigItems>(FileOf(name));
            if (config == null)
                return false;
            // Only the edited copies change, so CompareDev and CompareSettings now differ wherever
            // the file differs from the settings last read from the board.
            _store._settingsDev = config.DevSettings;
            _store._sys = config.SysSettings;
            _observableProperty.NotifyObserversProperty();
            return true;
        }

        /// <summary>
        /// Writes the configuration to the board as the settings pages do, then reads the board's
        /// settings back into the program.
        /// </summary>
        public bool SaveBoardConfig(string name)
        {
            var config = ConfigFolder.Read<BoardConfigItems>(FileOf(name));
            if (config == null)
                return false;

            var dev = BoardEntitiesHandlerHelper.Serialize(config.DevSettings, 12);
            // Firmware below 16 takes the block without its last 32 bytes.
            var devReply = _hidSharp.SendPacketAsync(BoardInfo.FirmwareVer < 16 ? dev[..^32] : dev, 350);
            // System settings go with SendSettings and a longer wait, 1500 ms against 350 for the
            // settings block.
            var sysReply = _hidSharp.SendPacketAsync(BoardEntitiesHandlerHelper.Serialize(config.SysSettings, (byte)DeviceCmd.SendSettings), 1500);
            // The settings reply's second byte is the board's status; a value above 5 counts as
            // failure, as does any reply under two bytes, which covers an empty timeout reply.
            if (devReply.Length < 2 || devReply[1] > 5 || sysReply.Length < 2)
            {
                _logs.AddErrorLog($"Ошибка записи конфигурации {name} в плату", typeof(ConfigBoardManager).FullName + ".SaveBoardConfig");
                return false;
            }

            // Two reads give two structs with their own arrays, so edits to the first leave the
            // compared copy untouched; a read with no arrays leaves the store's settings as they
            // were.
            _store.UpdateDevSettings(_reader.ReadSettings<devSettings_t>(12), _reader.ReadSettings<devSettings_t>(12));
            // UpdateSysSettings has no such check, so the system settings are replaced by whatever
            // these reads give.
            _store.UpdateSysSettings(_reader.ReadSettings<devSysSettings_t>((byte)DeviceCmd.ReciveSettings),
                                     _reader.ReadSettings<devSysSettings_t>((byte)DeviceCmd.ReciveSettings));
            _observableProperty.NotifyObserversProperty();
            return true;
        }

        /// <summary>
        /// Every method maps a name through this, so a name from GetBoardSaving leads back to its
        /// own file.
        /// </summary>
        private string FileOf(string name) => Path.Combine(_folder, name + ".json");
    }
}
