/*
 * Keeps the list of saved board configurations and the save controls in step with the
 * configuration manager. The constructor subscribes to the manager's file-change event and to the
 * observable, then reads the auto-save flag and fills the list. Each file change rebuilds the list
 * on the UI thread. A manual save passes name checks before the manager writes the file, while
 * Update writes an auto-save whenever a settings write reports success.
 */
using System.Collections.ObjectModel;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
using CommunityToolkit.Mvvm.Input;
using RecoveryTools.Core.Enums;
using RecoveryTools.Model;


namespace RecoveryTools.ViewModels.BoardSettings
{
    public partial class BoardManagerViewModel : ObservableObject, IObserver
    {
        private readonly IConfigBoardManager _manager;
        private readonly IObservable _observable;

        [ObservableProperty]
        public string _saveName = "";

        [ObservableProperty]
        public ObservableCollection<BoardItem> _boardName = [];

        [ObservableProperty]
        private bool _isSave = true;

        [ObservableProperty]
        public bool _buttonVisible;


        public BoardManagerViewModel(IConfigBoardManager manager, IObservable observable)
        {
            observable.AddObserver(this!);
            _manager = manager;
            _observable = observable;
            _manager.FilesInvoke += FilesChanged;
            // Assigning IsSave runs OnIsSaveChanged only when the loaded value differs from the
            // default true, and that writes the same value back through the manager.
            IsSave = _manager.LoadBoardSetting();
            FilesChanged();
        }


        private void FilesChanged()
        {
            var names = _manager.GetBoardSaving();

            // Detaches IsRename from the old items before the list is cleared and rebuilt.
            for (int i = 0; i < _boardName.Count; i++)
            {
                _boardName[i].IsRename -= IsRename;
            }

            // Invoke runs synchronously on the UI thread, so the bound collection is only changed
            // there even when FilesInvoke is raised from another thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                BoardName.Clear();

                for (int i = 0; i < names.Count; i++)
                {
                    BoardName.Add(new BoardItem(_manager, _observable)
                    {
                        Name = names[i],
                        NewName = names[i],
                        IsRename = IsRename,
                    });
                }
            });
        }

        [RelayCommand]
        public void SaveSettings()
        {
            try
            {
                // Four characters is the minimum, the same limit OnSaveNameChanged uses: "abc" is
                // rejected, "abcd" goes on.
                if (_saveName.Length < 4)
                {
                    _observable.NotifyObservers(Message.NotificationCallActive, new object[] { "Имя сохранения должно быть от 4 букв", false });
                    return;
                }

                // IsRename returns false when a listed item already has exactly this name, so a
                // duplicate is refused before anything is written.
                if (!IsRename(SaveName))
                {
                    _observable.NotifyObservers(Message.NotificationCallActive, new object[] { "Файл сохранения с таким именем уже существует", false });
                    return;
                }

                if (_manager.SaveBoardFileConfig(SaveName))
                {
                    _observable.NotifyObservers(Message.NotificationCallActive, new object[] { "Успешно", true });
                }
                else
                {
                    _observable.NotifyObservers(Message.NotificationCallActive, new object[] { "Ошибка", false });
                }
            }
            finally
            {
                // Runs on every exit path, and the empty name also hides the save button through
                // OnSaveNameChanged.
                SaveName = "";
            }
        }

        private bool IsRename(string name)
        {
            // Exact, case-sensitive comparison against the names currently listed.
            return !BoardName.Any(x => x.Name.Equals(name));
        }

        partial void OnSaveNameChanged(string value)
        {
            ButtonVisible = value.Length > 3;
        }

        partial void OnIsSaveChanged(bool value)
        {
            _manager.SaveBoardSetting(value);
        }

        /// <summary>
        /// With auto-save on, each set of settings written to the board (the settings pages report
        /// it with SnackbarMessage) is kept as a configuration named after the time.
        /// </summary>
        public void Update<T>(T message, object msg)
        {
            // Payload index 1 is the success flag. Auto-saves skip the length and duplicate checks
            // and use a time-stamped name that has hyphens instead of colons.
            if (message is Message.SnackbarMessage && msg is object[] { Length: >= 2 } payload && payload[1] is true && IsSave)
            {
                _manager.SaveBoardFileConfig($"Автосохранение {DateTime.Now:yyyy-MM-dd HH-mm-ss}");
            }
        }
    }
}
