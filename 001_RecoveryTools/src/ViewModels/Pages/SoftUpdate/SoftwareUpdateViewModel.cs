using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Abstractions.Core.Contracts;
using RecoveryTools.Core.Enums;
using RecoveryTools.Core.Property;
using RecoveryTools.ViewModels.Windows;

namespace RecoveryTools.ViewModels.Pages.SoftUpdate;

/// <summary>
/// View model of the software update page: IsServer picks the server or the local file template
/// (UpdateTemplateSelector); DropFileHandlerCommand takes the dropped or picked file paths
/// (DragFileControl, SoftwareComponent). Each image becomes a SoftwareItem beside the board's own
/// version and MD5, and flashing one blocks closing the window until it ends.
/// </summary>
public partial class SoftwareUpdateViewModel : ObservableObject
{
    private const string EraseStatus = "Процесс очистки";
    private const string WriteStatus = "Процесс прошивки";

    private readonly ILoadFile _load;
    private readonly IRecovery _recovery;
    private readonly BoardInfo _boardInfo;
    private readonly MainWindowViewModel _main;
    private readonly IDeviceManager _device;
    private readonly IObservable _observable;
    private readonly IApplicationLogs _logs;

    /// <summary>
    /// Counts server requests, so a late answer for an earlier board or a closed device is dropped.
    /// </summary>
    private int _serverRequest;

    [ObservableProperty] private bool _isServer = true;

    /// <summary>
    /// False while an image is being flashed: no local file may be dropped or cleared then.
    /// </summary>
    [ObservableProperty] private bool _isLocalFileDrop = true;

    public ObservableCollection<SoftwareItem> ServerFiles { get; } = new();

    /// <summary>
    /// The dropped or picked file: none or one.
    /// </summary>
    public ObservableCollection<SoftwareItem> LocalFiles { get; } = new();

    public SoftwareUpdateViewModel(ILoadFile load, IRecovery recovery, BoardInfo boardInfo, MainWindowViewModel main,
        IHidSharpFacade hidSharp, IDeviceManager device, IObservable observable, IApplicationLogs logs)
    {
        _load = load;
        _recovery = recovery;
        _boardInfo = boardInfo;
        _main = main;
        _device = device;
        _observable = observable;
        _logs = logs;

        // Raised on the HID thread after both versions are read (the bootloader's first), each
        // time a board is identified.
        _boardInfo.FirmwareUpdate += () => Application.Current.Dispatcher.BeginInvoke(OnBoardRead);

        // Images checked against one board are never offered to the next one.
        hidSharp.OnCloseDevice += () => Application.Current.Dispatcher.BeginInvoke(() =>
        {
            _serverRequest++;
            ServerFiles.Clear();
            LocalFiles.Clear();
        });

        // The page is built at start, possibly after the first board was already read.
        if (ConnectedBoard != null && _boardInfo.GetFirmwareInfo().ver != null)
            OnBoardRead();
    }

    /// <summary>
    /// The identified board, or null while no board is connected (CloseDevice).
    /// </summary>
    private IBoardInfo? ConnectedBoard => _main.CloseDevice ? null : _boardInfo.GetBoard();

    partial void OnIsServerChanged(bool value)
    {
        if (value && ServerFiles.Count == 0)
            LoadServerFiles();
    }

    private void OnBoardRead()
    {
        foreach (var item in ServerFiles.Concat(LocalFiles))
            SetBoardValues(item);

        if (IsServer)
            LoadServerFiles();
    }

    private async void LoadServerFiles()
    {
        var board = ConnectedBoard;
        if (board == null)
            return;

        var request = ++_serverRequest;
        List<FileItem> files;
        try
        {
            files = await _load.GetFilesServerAsync<FileItem>(board.Id);
        }
        catch (Exception ex)
        {
            _logs.AddErrorLog("Ошибка загрузки файлов с сервера - " + ex.Message, typeof(SoftwareUpdateViewModel).FullName + ".LoadServerFiles");
            files = [];
        }

        if (request != _serverRequest)
            return;

        ServerFiles.Clear();
        foreach (var file in files)
            ServerFiles.Add(CreateItem(file, false));

        if (files.Count == 0)
            _observable.NotifyObservers(Message.NotificationCallActive, new object[] { "Не удалось получить файлы с сервера", false });
    }

    /// <summary>
    /// Takes the first .bin path; a file the board does not accept gives an error popup.
    /// </summary>
    [RelayCommand]
    private void DropFileHandler(string[] paths)
    {
        var path = paths?.FirstOrDefault(p => Path.GetExtension(p).Equals(".bin", StringComparison.OrdinalIgnoreCase));
        if (path == null || !IsLocalFileDrop)
            return;

        var board = ConnectedBoard;
        if (board == null)
        {
            _observable.NotifyObservers(Message.NotificationCallActive, new object[] { "Плата не подключена", false });
            return;
        }

        FileItem file;
        try
        {
            file = _load.GetInfoFileString<FileItem>(path, board.Id);
        }
        catch (Exception ex)
        {
            _logs.AddErrorLog("Ошибка чтения файла - " + ex.Message, typeof(SoftwareUpdateViewModel).FullName + ".DropFileHandler");
            file = new FileItem { Type = FileType.Error };
        }

        if (file.Type == FileType.Error)
        {
            _observable.NotifyObservers(Message.NotificationCallActive, new object[] { "Файл не подходит для этой платы", false });
            return;
        }

        LocalFiles.Clear();
        LocalFiles.Add(CreateItem(file, true));
    }

    [RelayCommand]
    private void ClearLocalFiles()
    {
        if (IsLocalFileDrop)
            LocalFiles.Clear();
    }

    private SoftwareItem CreateItem(FileItem file, bool isLocal)
    {
        var item = new SoftwareItem(file, isLocal, Flash);
        SetBoardValues(item);
        return item;
    }

    private void SetBoardValues(SoftwareItem item)
    {
        var (ver, md5) = item.File.Type == FileType.BootLoader ? _boardInfo.GetBootLoaderInfo() : _boardInfo.GetFirmwareInfo();
        item.BoardVersion = ver ?? string.Empty;
        item.BoardMd5 = md5 ?? string.Empty;
    }

    /// <summary>
    /// Erases and writes the image on a background task, then reports and has the board read
    /// again. Only one image is flashed at a time.
    /// </summary>
    private void Flash(SoftwareItem item)
    {
        var board = ConnectedBoard;
        if (board == null || _main.IsFlashed)
            return;

        int address = item.File.Type == FileType.BootLoader ? board.GetBootLoaderAdress() : board.GetFirmwareAdress();

        _main.IsFlashed = true;
        IsLocalFileDrop = false;
        item.Result = false;
        item.Progress = 0;

        Task.Run(() =>
        {
            bool success;
            try
            {
                // Held below 100 until the check ends, since 100 shows the result.
                success = _recovery.RecoveryStart(item.File.File, address, (percent, isErase) =>
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        item.Status = isErase ? EraseStatus : WriteStatus;
                        item.Progress = Math.Clamp(percent, 1, 99);
                    }));
            }
            catch (Exception ex)
            {
                _logs.AddErrorLog("Ошибка прошивки - " + ex.Message, typeof(SoftwareUpdateViewModel).FullName + ".Flash");
                success = false;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                item.Progress = 100;
                item.Result = success;
                IsLocalFileDrop = true;
                _main.IsFlashed = false;
            });

            var bootLoader = item.File.Type == FileType.BootLoader;
            var text = success
                ? (bootLoader ? "Загрузчик обновлён" : "Прошивка обновлена")
                : (bootLoader ? "Ошибка обновления загрузчика" : "Ошибка обновления прошивки");
            if (success)
                _logs.AddInformationLog(text, typeof(SoftwareUpdateViewModel).FullName + ".Flash");
            else
                _logs.AddErrorLog(text, typeof(SoftwareUpdateViewModel).FullName + ".Flash");
            _observable.NotifyObservers(Message.NotificationCallActive, new object[] { text, success });

            ReadBoardAgain();
        });
    }

    /// <summary>
    /// Closes and reopens the device, so the board goes through the connection path again:
    /// identification (InitializeAsync with the same 2000 ms), OnGetStructsBoard, CreateBoard and
    /// InitialSoftware, which reads both versions anew for the header, the menu and this page. An
    /// unplugged board is left to the plug-in watcher.
    /// </summary>
    private void ReadBoardAgain()
    {
        if (!_device.IsOpen)
            return;

        _device.Stop();
        // The board's VID and PID, as MainWindowViewModel starts the facade with.
        _device.Start(0x314B, 0x107);
    }
}
