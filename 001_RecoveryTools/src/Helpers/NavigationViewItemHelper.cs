/*
 * Builds the navigation menus as collections of NavigationViewItems. The full M3 menu is a fixed
 * list of top-level entries. Some are groups with no target page whose children open the actual
 * pages. Boards from version 16 also get a scheduler entry. The two update menus each hold only
 * the software update entry. Every entry comes from CreateNavigationViewItem, which wraps the
 * title in a TextBlock, sets the target page and metadata, binds an optional icon by property name
 * to the shared CustomIconHelper instance, and attaches any children in order.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using RecoveryTools.Views.Pages;
using RecoveryTools.Views.Pages.BoardSettings;
using RecoveryTools.Views.Pages.M3City.Accidents;
using RecoveryTools.Views.Pages.M3City.Algorithm;
using RecoveryTools.Views.Pages.M3City.Connections;
using RecoveryTools.Views.Pages.M3City.Settings;
using RecoveryTools.Views.Pages.M3City.Settings.SettingsItem;
using RecoveryTools.Views.Pages.M3City.SystemSetting;
using RecoveryTools.Views.Pages.M3City.WebInterface;
using Wpf.Ui.Abstractions.Controls;
using Wpf.Ui.Controls;
using AlgorithmWrapperPage = RecoveryTools.Views.Pages.M3City.AlgorithmPage.AlgorithmWrapperPage;
using SchedulerPage = RecoveryTools.Views.Pages.M3City.Scheduler.SchedulerPage;
using SettingWrapperPage = RecoveryTools.Views.Pages.M3City.Settings.SettingWrapperPage;
using TimeSettingsPage = RecoveryTools.Views.Pages.M3City.Settings.TimeSettingsPage;
using WinterSummerMode = RecoveryTools.Views.Pages.M3City.Algorithm.WinterSummerMode;


namespace RecoveryTools.Helpers;

/// <summary>
/// Хелпер для удобного наполнения boardMenus
/// </summary>
public static class NavigationViewItemHelper
{
    /// <summary>
    ///  Создает полное меню для М3
    /// </summary>
    public static ObservableCollection<object> CreateFullMenuM3CityItems(int boardVer)
    {
        // The order of this initializer is the menu order, and the later scheduler insertion
        // counts positions from its end. Top-level entries pass their own page type as metadata
        // and an icon path. Group entries (algorithm, settings, connections, accidents) pass null
        // as target page, so only their children carry page types. Children pass null metadata and
        // no icon path, so they get no icon. Titles come from each page's static NamePage, except
        // NameSettingsPage, which uses PageName.
        var items = new ObservableCollection<object>
        {
            CreateNavigationViewItem(
                content: SoftwareUpdatePage.NamePage,
                targetPageType: typeof(SoftwareUpdatePage),
                metadata: typeof(SoftwareUpdatePage),
                iconBindingPath: nameof(CustomIconHelper.SoftwareUpdateIcon)
            ),
            CreateNavigationViewItem(
                content: AlgorithmWrapperPage.NamePage,
                targetPageType: null,
                metadata: typeof(AlgorithmWrapperPage),
                iconBindingPath: nameof(CustomIconHelper.AlgorithmWrapperIcon),
                children:
                [
                    CreateNavigationViewItem(
                        content: WinterSummerMode.NamePage,
                        targetPageType: typeof(WinterSummerMode),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: TimingSettingsPage.NamePage,
                        targetPageType: typeof(TimingSettingsPage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: FanSettings.NamePage,
                        targetPageType: typeof(FanSettings),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: SupplyFanSettingsPage.NamePage,
                        targetPageType: typeof(SupplyFanSettingsPage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: ExhaustFanSettingsPage.NamePage,
                        targetPageType: typeof(ExhaustFanSettingsPage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: PIRegulatorPage.NamePage,
                        targetPageType: typeof(PIRegulatorPage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: ElectricModePage.NamePage,
                        targetPageType: typeof(ElectricModePage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: OtherSettingsPage.NamePage,
                        targetPageType: typeof(OtherSettingsPage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: HeaterSettings.NamePage,
                        targetPageType: typeof(HeaterSettings),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: SetpointInit.NamePage,
                        targetPageType: typeof(SetpointInit),
                        metadata: null)
                ]),
            CreateNavigationViewItem(
                content: SettingWrapperPage.NamePage,
                targetPageType: null,
                metadata: typeof(SettingWrapperPage),
                iconBindingPath: nameof(CustomIconHelper.SettingWrapperPageIcon),
                children:
                [
                    CreateNavigationViewItem(
                        content: NameSettingsPage.PageName,
                        targetPageType: typeof(NameSettingsPage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: TimeSettingsPage.NamePage,
                        targetPageType: typeof(TimeSettingsPage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: ControllerModePage.NamePage,
                        targetPageType: typeof(ControllerModePage),
                        metadata: null)
                ]
            ),
            CreateNavigationViewItem(
                content: ConnectionWrapperPage.NamePage,
                targetPageType: null,
                metadata: typeof(ConnectionWrapperPage),
                iconBindingPath: nameof(CustomIconHelper.ConnectionWrapperPageIcon),
                children:
                [
                    CreateNavigationViewItem(
                        content: EthernetSettingsPage.NamePage,
                        targetPageType: typeof(EthernetSettingsPage),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: ModbusSettingsPage.NamePage,
                        targetPageType: typeof(ModbusSettingsPage),
                        metadata: null)
                ]),
            CreateNavigationViewItem(
                content: WebInterfacePage.NamePage,
                targetPageType: typeof(WebInterfacePage),
                metadata: typeof(WebInterfacePage),
                iconBindingPath: nameof(CustomIconHelper.WebInterfacePageIcon)),
            CreateNavigationViewItem(
                content: AccidentWrapperPage.NamePage,
                targetPageType: null,
                metadata: typeof(AccidentWrapperPage),
                iconBindingPath: nameof(CustomIconHelper.AccidentWrapperPageIcon),
                children:
                [
                    CreateNavigationViewItem(
                        content: AccidentDI1.NamePage,
                        targetPageType: typeof(AccidentDI1),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: AccidentDI2.NamePage,
                        targetPageType: typeof(AccidentDI2),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: AccidentDI3.NamePage,
                        targetPageType: typeof(AccidentDI3),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: AccidentDI4.NamePage,
                        targetPageType: typeof(AccidentDI4),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: AccidentDI5.NamePage,
                        targetPageType: typeof(AccidentDI5),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: AccidentNTC1.NamePage,
                        targetPageType: typeof(AccidentNTC1),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: AccidentNTC3.NamePage,
                        targetPageType: typeof(AccidentNTC3),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: TemperatureHigher.NamePage,
                        targetPageType: typeof(TemperatureHigher),
                        metadata: null),
                    CreateNavigationViewItem(
                        content: TemperatureLess.NamePage,
                        targetPageType: typeof(TemperatureLess),
                        metadata: null)
                ]),
            CreateNavigationViewItem(
                content: SystemSettingsPage.NamePage,
                targetPageType: typeof(SystemSettingsPage),
                metadata: typeof(SystemSettingsPage),
                iconBindingPath: nameof(CustomIconHelper.SystemSettingsPageIcon)),
            CreateNavigationViewItem(
                content: BoardManager.NamePage,
                targetPageType: typeof(BoardManager),
                metadata: typeof(BoardManager),
                iconBindingPath: nameof(CustomIconHelper.BoardManagerIcon))
        };

        // Below version 16 the menu keeps its eight top-level entries. From 16 on it has nine.
        if (boardVer >= 16)
        {
            // Count - 2 is taken on the eight-item list, giving index 6. The scheduler therefore
            // lands after the accidents group and before SystemSettingsPage, and BoardManager
            // stays last.
            items.Insert(
                items.Count - 2,// вставляем перед SystemSettingsPage
                CreateNavigationViewItem(
                    content: SchedulerPage.NamePage,
                    targetPageType: typeof(SchedulerPage),
                    metadata: typeof(SchedulerPage),
                    iconBindingPath: nameof(CustomIconHelper.SchedulerPageIcon))
            );
        }

        // Each call builds new item instances, so two menus never share the same
        // NavigationViewItem objects.
        return items;
    }

    /// <summary>
    ///  Создает меню только с обновлениями для М3
    /// </summary>
    public static ObservableCollection<object> CreateUpdateMenuM3City()
    {
        // Holds the same single software update entry as the first item of the full menu, but
        // built as a separate instance.
        return new ObservableCollection<object>
        {
            CreateNavigationViewItem(
                content: SoftwareUpdatePage.NamePage,
                targetPageType: typeof(SoftwareUpdatePage),
                metadata: typeof(SoftwareUpdatePage),
                iconBindingPath: nameof(CustomIconHelper.SoftwareUpdateIcon)
            )
        };
    }

    /// <summary>
    /// Has the same content as CreateUpdateMenuM3City. The two are kept as separate methods and
    /// each returns its own new collection.
    /// </summary>
    public static ObservableCollection<object> CreateUpdateMenuAtlas()
    {
        // The icon binding path is the same SoftwareUpdateIcon property, so both update menus show
        // the icon that the full menu uses for this entry.
        return new ObservableCollection<object>
        {
            CreateNavigationViewItem(
                content: SoftwareUpdatePage.NamePage,
                targetPageType: typeof(SoftwareUpdatePage),
                metadata: typeof(SoftwareUpdatePage),
                iconBindingPath: nameof(CustomIconHelper.SoftwareUpdateIcon)
            )
        };
    }

    /// <summary>
    /// Создает NavigationViewItem, поддерживая 
    ///  иерархию и привязку иконок через CustomIconHelper
    /// </summary>
    public static NavigationViewItem CreateNavigationViewItem(
        string content,
        Type? targetPageType,
        Type? metadata,
        double fontSize = 16,
        string? iconBindingPath = null,
        params NavigationViewItem[] children)
    {
        // Content is a TextBlock rather than plain text, so long titles wrap and stay vertically
        // centered. A null TargetPageType marks a group entry. MetaData stores whatever type the
        // caller passes, which is null for children here.
        var item = new NavigationViewItem
        {
            Content = new TextBlock
            {
                Text = content,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            },
            TargetPageType = targetPageType,
            MetaData = metadata
        };

        // A null or empty path leaves Icon unset, which is the case for every child entry built in
        // this file.
        if (!string.IsNullOrEmpty(iconBindingPath))
        {
            var imageIcon = new ImageIcon();
            // The path names a property on CustomIconHelper.Instance and is passed with nameof, so
            // a renamed property breaks the build rather than the binding. OneWay means the source
            // feeds the image and the image never writes back.
            Binding binding = new(iconBindingPath)
            {
                Source = CustomIconHelper.Instance,
                Mode = BindingMode.OneWay
            };
            // The binding goes on ImageIcon.SourceProperty, so the icon picks up a new image
            // whenever the bound property on the source reports a change.
            BindingOperations.SetBinding(imageIcon, ImageIcon.SourceProperty, binding);
            item.Icon = imageIcon;
        }

        // When no children are given, params supplies an empty array. The pattern also skips an
        // explicit null, so leaf items get no MenuItems.
        if (children is { Length: > 0 })
        {
            // Children are added in argument order, which becomes their display order under the
            // parent.
            foreach (var child in children) item.MenuItems.Add(child);
        }

        return item;
    }
}
