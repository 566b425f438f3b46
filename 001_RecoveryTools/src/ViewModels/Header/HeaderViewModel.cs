/*
 * Feeds the header bar with the connected board's identity and its live network state. Update
 * takes a board version, clears the live fields and stores the version in DevState. It then copies
 * the name, revision, type, processor ID with its CRC and the changelog links from the board
 * object. Separately, the static DevState.UpdateProperty event, subscribed in the constructor,
 * pushes link, IP and time into UpdateHeaderProperty, which shows or hides the menu. The
 * web-interface command opens the stored address in the default browser.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Core.Entities;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Property;
using System.Diagnostics;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Enums;


namespace RecoveryTools.ViewModels.Header
{
    public partial class HeaderViewModel : ObservableObject
    {
        private readonly BoardInfo _board;
        private readonly IObservable _observable;
        private readonly IApplicationLogs _logs;

        private int _boardVer;


        [ObservableProperty] private string _boardName;
        [ObservableProperty] private int _revision;
        [ObservableProperty] private string _boardType;
        [ObservableProperty] private string _idProcessor;
        [ObservableProperty] private string _idProcessorCrc;
        [ObservableProperty] private string _bootloaderVersion;
        [ObservableProperty] private string _firmwareVersion;
        [ObservableProperty] private string _urlBootloader;
        [ObservableProperty] private string _urlFirmware;
        [ObservableProperty] private string _currentTime = string.Empty;
        [ObservableProperty] private string _webLink = string.Empty;
        [ObservableProperty] private bool _isActiveMenu;
        [ObservableProperty] private bool _isActiveIp;
        [ObservableProperty] private bool _isActiveTime;


        public HeaderViewModel(BoardInfo board, IObservable observable, IApplicationLogs logs)
        {
            _observable = observable;
            _board = board;
            _logs = logs;
            // The event is static, so it keeps a reference to this instance for as long as the
            // subscription lasts.
            DevState.UpdateProperty += UpdateHeaderProperty;
        }

        public void UpdateHeaderProperty(DevStateItem item)
        {
            // The menu is hidden only when the link is down and both IP and time are empty; a down
            // link that still reports an IP keeps the menu visible.
            if (!item.IsLinkUp && string.IsNullOrEmpty(item.Ip) && string.IsNullOrEmpty(item.Time) && string.IsNullOrEmpty(item.Time))
            {
                IsActiveMenu = false;
                return;
            }

            WebLink = string.IsNullOrEmpty(item.Ip) ? string.Empty : "http://" + item.Ip;
            IsActiveIp = !string.IsNullOrEmpty(WebLink);
            IsActiveTime = !string.IsNullOrEmpty(item.Time);

            // When no time is reported, the previous CurrentTime value stays and only its
            // indicator is hidden.
            if (IsActiveTime)
            {
                CurrentTime = item.Time;
            }
            IsActiveMenu = true;
        }

        public void Update(int ver)
        {
            CurrentTime = string.Empty;
            WebLink = string.Empty;
            // Live state is cleared and the menu stays hidden until the next DevState update
            // arrives.
            IsActiveMenu = false;

            DevState.BoardVer = ver;

            // Board types other than these two leave the name, revision, type, ID, CRC and links
            // as they were.
            if (_board.GetBoard() is M3CityInfo m3City)
            {
                BoardName = "M3 City 2L";
                Revision = m3City.Revision;
                BoardType = m3City.GetBoardType();
                IdProcessor = m3City.CPU_Id;
                // CRC-32/ISO-HDLC of the processor ID text, printed as eight uppercase hex digits
                // with leading zeros; for example, 0x1A2B gives 00001A2B.
                IdProcessorCrc = $"{CRCHelper.ComputeCrc32IsoHdlc(IdProcessor):X8}";
                // The bootloader and firmware links both open the same changelog file.
                UrlBootloader = "https://downloads.example/download/M3_City2/changelog.txt";
                UrlFirmware = "https://downloads.example/download/M3_City2/changelog.txt";
            }
            else if (_board.GetBoard() is AtlasInfo atlas)
            {
                BoardName = "Atlas";
                Revision = atlas.Revision;
                BoardType = atlas.GetBoardType();
                IdProcessor = atlas.CPU_Id;
                IdProcessorCrc = $"{CRCHelper.ComputeCrc32IsoHdlc(IdProcessor):X8}";
                UrlBootloader = "https://downloads.example/download/Atlas/changelog.txt";
                UrlFirmware = "https://downloads.example/download/Atlas/changelog.txt";
            }


            // Versions are read for every board type, after the type-specific branch.
            BootloaderVersion = _board.GetBoard().VersionBootLoader.ToString();
            FirmwareVersion = _board.GetBoard().VersionFirmware.ToString();
        }

        [RelayCommand]
        private void OpenWebInterface()
        {
            // There is nothing to open until UpdateHeaderProperty has received an IP.
            if (WebLink == string.Empty)
            {
                return;
            }

            try
            {
                // UseShellExecute passes the address to the system, which opens it in the default
                // browser.
                Process.Start(new ProcessStartInfo(WebLink)
                {
                    UseShellExecute = true,
                });
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and logged, with the type name and method name
                // joined directly as the source.
                _observable.NotifyObservers(Message.NotificationCallActive, new object[] { @"Ошибка при открытии ссылки", false });
                _logs.AddErrorLog("Ошибка при открытии ссылки - " + ex.Message, typeof(HeaderViewModel).ToString() + "OpenWebInterface");
            }
        }
    }
}
