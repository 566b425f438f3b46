/*
 * Connects a HID device facade to the main window's navigation menus. The constructor subscribes
 * to the facade's board-structure and close events, registers with the observable and starts the
 * facade. When a board structure arrives, CreateBoard checks its CRC and picks a menu set from the
 * board kind, its type and the settings struct version. It then reads bootloader and firmware
 * version and MD5 through IReader into the provider's BoardInfo. Menu and header changes are
 * posted to the WPF dispatcher instead of running on the calling thread. Observer messages rebuild
 * the algorithm submenu or add a log entry to the footer.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;
using RecoveryTools.Helpers;
using RecoveryTools.Model;
using RecoveryTools.Views.Pages.LogsApp;
using RecoveryTools.Views.Pages.Setting;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Wpf.Ui.Controls;

namespace RecoveryTools.ViewModels.Windows
{
    public partial class MainWindowViewModel: ObservableObject, IObserver
    {
        [ObservableProperty]
        private string _applicationTitle = "Elvitix";

        /// <summary>
        /// Set false when a board structure arrives and again when the device closes.
        /// </summary>
        [ObservableProperty]
        private bool _isFlashed;

        /// <summary>
        /// Starts true, turns false once a board structure arrives and turns true again in the
        /// close handler.
        /// </summary>
        [ObservableProperty]
        private bool _closeDevice = true;

        /// <summary>
        /// Replaced as a whole each time CreateBoard picks a menu set.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<object> _menuItems = new ObservableCollection<object>();

        /// <summary>
        /// Holds only the settings entry at first; AddLogMenu appends to it.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<object> _footerMenuItems = new ObservableCollection<object>
        {
            new NavigationViewItem()
            {
                Content = new TextBlock()
                {
                    Text = SettingsPage.NamePage,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                },
                Margin = new Thickness(2,0,0,0),
                Icon = null,
                TargetPageType = typeof(SettingsPage),
                MetaData = typeof(SettingsPage)
            }
        };

        /// <summary>
        /// Invoked after one of the update-only menus is installed, not after the full menu.
        /// </summary>
        public Action Navigate;

        public Action UpdateMenuInvoke;

        private readonly IHidSharpFacade _hidsharp;

        private readonly IReader _reader;

        private readonly SettingsStore _store;

        private readonly IServiceProvider _provider;

        private readonly IObservable _observable;

        /// <summary>
        /// Per-page enable state used to decide which algorithm submenu items are removed and which
        /// page types are added.
        /// </summary>
        private readonly PageEnable _pageEnable;
        public MainWindowViewModel(IHidSharpFacade hidSharp, IReader reader, Abstractions.Core.Contracts.ILoadFile load, IObservable observable, IServiceProvider provider, SettingsStore store, PageEnable pageEnable)
        {
            _store = store;
            _provider = provider;
            _observable = observable;
            _reader = reader;
            _pageEnable = pageEnable;

            _hidsharp = hidSharp;
            // CreateBoard is attached before Initial starts the facade; the close handler is
            // attached afterwards.
            _hidsharp.OnGetStructsBoard += CreateBoard;
            _observable.AddObserver(this);
            // Two fixed identifiers are passed through unchanged.
            _hidsharp.Initial(0x314B, 0x107);
            _hidsharp.OnCloseDevice += () =>
            {
                CloseDevice = true;
                IsFlashed = false;
            };
        }

        /// <summary>
        /// Reads the bootloader and the firmware region with the same length, offset, MD5 and
        /// version parameters. Only the addresses and the size bounds differ. It stores both
        /// results on boardInfo, hands their string forms to the BoardInfo reader methods and posts
        /// a header refresh with the firmware version.
        /// </summary>
        private void InitialSoftware(byte[] buffer)
        {
            var board = _provider.GetRequiredService<BoardInfo>();
            var boardInfo = board.GetBoard();
            var header = _provider.GetRequiredService<ViewModels.Header.HeaderViewModel>();

            short versionBootLoader;
            string md5BootLoader;
            _reader.InitialBoardInfo(boardInfo.GetBootLoaderAdress(),
                                    boardInfo.GetReadDataBootLoaderAddress(),
                                    boardInfo.GetBoardFirmwareLength(),
                                    boardInfo.GetOffset(),
                                    boardInfo.GetMinBootLoaderFileSize(),
                                    boardInfo.GetMaxBootLoaderFileSize(),
                                    boardInfo.GetMd5Offset(),
                                    boardInfo.GetMd5Length(),
                                    boardInfo.GetVersionOffset(),
                                    out versionBootLoader,
                                    out md5BootLoader);

            // The out values are copied onto boardInfo so the calls below and the header read them
            // from there.
            boardInfo.VersionBootLoader = versionBootLoader;
            boardInfo.Md5BootLoader = md5BootLoader;

            short versionFirmware;
            string md5Firmware;
            _reader.InitialBoardInfo(boardInfo.GetBoardFirmwareAdress(),
                                    boardInfo.GetReadDataFirmwareAddress(),
                                    boardInfo.GetBoardFirmwareLength(),
                                    boardInfo.GetOffset(),
                                    boardInfo.GetMinFirmwareFileSize(),
                                    boardInfo.GetMaxFirmwareFileSize(),
                                    boardInfo.GetMd5Offset(),
                                    boardInfo.GetMd5Length(),
                                    boardInfo.GetVersionOffset(),
                                    out versionFirmware,
                                    out md5Firmware);

            boardInfo.VersionFirmware = versionFirmware;
            boardInfo.Md5Firmware = md5Firmware;

            board.ReaderBootLoaderInfo(boardInfo.VersionBootLoader.ToString(), boardInfo.Md5BootLoader);
            board.ReaderFirmwareInfo(boardInfo.VersionFirmware.ToString(), boardInfo.Md5Firmware);

            // Posted, so the header refresh runs after this method returns and on the dispatcher
            // thread.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                header.Update(boardInfo.VersionFirmware);
            });
        }

        /// <summary>
        /// Runs for each reported board structure. Atlas boards get the Atlas update menu and a
        /// version read that skips the page-enable setup. Boards whose type is not 3 get the M3City
        /// update menu plus CreateSoftwareBoard. Type 3 boards with a struct version below 2 get
        /// the update menu only and no version read. Other type 3 boards get the full menu and a
        /// rebuilt algorithm submenu.
        /// </summary>
        private void CreateBoard(byte[] buffer)
        {
            var board = _provider.GetRequiredService<BoardInfo>();
            
            // Reset before the CRC check, so a board that fails the check still leaves IsFlashed
            // false and CloseDevice false.
            IsFlashed = false;
            CloseDevice = false;

            if (!CRCHelper.IsValidCRC(buffer, board, _reader))
            {
                return;
            }

            // Tested before Type, so an Atlas board never reaches the type or struct-version
            // branches.
            if (board.GetBoard() is AtlasInfo)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    MenuItems = NavigationViewItemHelper.CreateUpdateMenuAtlas();
                    UpdateMenuInvoke?.Invoke();
                    Navigate?.Invoke();
                });
                InitialSoftware(buffer);
                return;
            }

            if(board.GetBoard().Type != 3)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    MenuItems = NavigationViewItemHelper.CreateUpdateMenuM3City();
                    UpdateMenuInvoke?.Invoke();
                    Navigate?.Invoke();
                });
                CreateSoftwareBoard(buffer);
                return;
            }

            // For example, a type 3 board with verStruct 1 stops here with the update menu and no
            // version or MD5 read.
            if (_store._settingsDev.verStruct < 2)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    MenuItems = NavigationViewItemHelper.CreateUpdateMenuM3City();
                    UpdateMenuInvoke?.Invoke();
                    Navigate?.Invoke();
                });
                return;
            }

            // Runs synchronously, including the firmware read, before the full-menu lambda is
            // posted.
            CreateSoftwareBoard(buffer);
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // int.Parse throws on the dispatcher if the firmware version string is not
                // numeric.
                MenuItems = NavigationViewItemHelper.CreateFullMenuM3CityItems(int.Parse(board.GetFirmwareInfo().Item1));
                var isWater = _store._sys.flags.isWater;
                UpdateMenu(isWater);
            });
        }


        /// <summary>
        /// Seeds the page-enable state from the water flag only when it is not yet initialised, so
        /// later boards keep the existing state.
        /// </summary>
        private void CreateSoftwareBoard(byte[] buffer)
        {
            var isWater = _store._sys.flags.isWater;
            
            if(!_pageEnable.isInit)
            {
                _pageEnable.SetValue(isWater);
            }
            
            Application.Current.Dispatcher.BeginInvoke(()=>
            {
                UpdateMenuInvoke?.Invoke();
            });
            
            InitialSoftware(buffer);
        }

        /// <summary>
        /// Finds the top-level item whose TextBlock text is "Алгоритм" and does nothing if there is
        /// none. On the dispatcher it removes the child pages that _pageEnable reports as enabled.
        /// It then appends one item for every non-null page type _pageEnable lists, in index order,
        /// and writes the item back into MenuItems.
        /// </summary>
        private void UpdateMenu(object msg)
        {
            // The lookup and the index are taken on the calling thread, before the rebuild is
            // posted.
            var menu = MenuItems.OfType<NavigationViewItem>().FirstOrDefault(c =>       
                    c.Content is TextBlock && ((TextBlock)c.Content).Text == "Алгоритм"
                );
            
            if(menu == null)
            {
                return;
            }
            
            var index = MenuItems.IndexOf(menu);
            
            Application.Current.Dispatcher.BeginInvoke(()=> 
            { 
                var enableIsWater = new List<NavigationViewItem>();

                // Matches are collected first and removed afterwards, so menu.MenuItems is not
                // changed while it is being enumerated.
                foreach (NavigationViewItem item in menu.MenuItems)
                { 
                    bool isCheck;
                    _pageEnable.GetValue(item.TargetPageType, out isCheck);
                    
                    if(isCheck)
                    {
                        enableIsWater.Add(item);
                    }
                }
                
                foreach (var item in enableIsWater)
                { 
                    menu.MenuItems.Remove(item); 
                }


                for (int i = 0; i < _pageEnable.GetCount(); i++)
                {
                    var type = _pageEnable.GetPageType(i);
                    if(type == null)
                    {
                        continue;
                    }
                    // Each listed page type is resolved from the provider to obtain its display
                    // name.
                    var service = _provider.GetRequiredService(type) as INavigablePage;
                    var item = NavigationViewItemHelper.CreateNavigationViewItem(service.PageName, type, null);
                    menu.MenuItems.Add(item);
                }
                
                menu.Items = string.Empty;
                menu.UpdateItemsProperty();
                
                UpdateMenuInvoke?.Invoke();

                // Assigning the item back at its index uses the ObservableCollection indexer,
                // which raises a Replace change for that slot.
                if (index != -1)
                {
                    MenuItems[index] = menu;
                }
                else
                {
                    MenuItems.Add(menu);
                }
            });
        }
        
        
        /// <summary>
        /// Appends a log page entry to the footer without checking for one already there, so each
        /// PaneContentUpdate message adds another entry.
        /// </summary>
        private void AddLogMenu()
        {
            var menu = FooterMenuItems;
            {
                menu.Add(new NavigationViewItem()
                {
                    Content = new TextBlock()
                    {
                        Text = ApplicationLogs.NamePage,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center
                    },
                    Margin = new Thickness(2,0,0,0),
                    Icon = null,
                    TargetPageType = typeof(ApplicationLogs),
                    MetaData = typeof(ApplicationLogs)
                });
            };
        }

        /// <summary>
        /// The water heater flag changes the algorithm menu; the development login adds the log
        /// page to the footer.
        /// </summary>
        public void Update<T>(T message, object msg)
        {
            // The message is matched against Message enum constants; msg is passed to UpdateMenu,
            // and any other message is ignored.
            switch (message)
            {
                case Core.Enums.Message.SendWaterFlag:
                    UpdateMenu(msg);
                    break;
                case Core.Enums.Message.PaneContentUpdate:
                    Application.Current.Dispatcher.BeginInvoke(AddLogMenu);
                    break;
            }
        }
    }
}
