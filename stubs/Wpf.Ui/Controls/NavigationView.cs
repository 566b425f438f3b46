// Stand-in for the WPF control library's navigation view: a menu (items and footer items) beside a
// header and a Frame that shows the page the page provider gives for a page type.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Navigation;
using Wpf.Ui.Abstractions;
using Wpf.Ui.Abstractions.Controls;

namespace Wpf.Ui.Controls;

public interface INavigationView
{
    void SetPageProviderService(INavigationViewPageProvider pageProvider);
}

public class NavigationView : Control, INavigationView
{
    public static readonly DependencyProperty MenuItemsSourceProperty =
        DependencyProperty.Register(nameof(MenuItemsSource), typeof(IEnumerable), typeof(NavigationView));
    public static readonly DependencyProperty FooterMenuItemsSourceProperty =
        DependencyProperty.Register(nameof(FooterMenuItemsSource), typeof(IEnumerable), typeof(NavigationView));
    public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register(nameof(Header), typeof(object), typeof(NavigationView));
    public static readonly DependencyProperty CustomFontSizeIconProperty = CustomProperty.Plain(nameof(CustomFontSizeIcon), typeof(NavigationView), 16);
    public static readonly DependencyProperty CustomFontSizeDefaultProperty = CustomProperty.Plain(nameof(CustomFontSizeDefault), typeof(NavigationView), 14);
    public static readonly DependencyProperty CustomFontSizeMiddleProperty = CustomProperty.Plain(nameof(CustomFontSizeMiddle), typeof(NavigationView), 14);
    public static readonly DependencyProperty CustomFontSizeMinProperty = CustomProperty.Plain(nameof(CustomFontSizeMin), typeof(NavigationView), 12);
    public static readonly DependencyProperty CustomFontSizeMaxProperty = CustomProperty.Plain(nameof(CustomFontSizeMax), typeof(NavigationView), 20);

    private readonly Frame _frame = new() { NavigationUIVisibility = NavigationUIVisibility.Hidden, Focusable = false };
    private Border? _pageHost;
    private INavigationViewPageProvider? _pageProvider;
    private object? _page;

    static NavigationView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationView), new FrameworkPropertyMetadata(typeof(NavigationView)));
    }

    public NavigationView()
    {
        // A click on a menu item that names a page opens that page.
        AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((_, e) =>
        {
            if (e.OriginalSource is NavigationViewItem { TargetPageType: { } pageType })
            {
                Navigate(pageType);
            }
        }));
    }

    public IEnumerable? MenuItemsSource
    {
        get => (IEnumerable?)GetValue(MenuItemsSourceProperty);
        set => SetValue(MenuItemsSourceProperty, value);
    }

    public IEnumerable? FooterMenuItemsSource
    {
        get => (IEnumerable?)GetValue(FooterMenuItemsSourceProperty);
        set => SetValue(FooterMenuItemsSourceProperty, value);
    }

    public object? Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public double CustomFontSizeIcon
    {
        get => (double)GetValue(CustomFontSizeIconProperty);
        set => SetValue(CustomFontSizeIconProperty, value);
    }

    public double CustomFontSizeDefault
    {
        get => (double)GetValue(CustomFontSizeDefaultProperty);
        set => SetValue(CustomFontSizeDefaultProperty, value);
    }

    public double CustomFontSizeMiddle
    {
        get => (double)GetValue(CustomFontSizeMiddleProperty);
        set => SetValue(CustomFontSizeMiddleProperty, value);
    }

    public double CustomFontSizeMin
    {
        get => (double)GetValue(CustomFontSizeMinProperty);
        set => SetValue(CustomFontSizeMinProperty, value);
    }

    public double CustomFontSizeMax
    {
        get => (double)GetValue(CustomFontSizeMaxProperty);
        set => SetValue(CustomFontSizeMaxProperty, value);
    }

    /// <summary>
    /// The page types opened, oldest first.
    /// </summary>
    public List<Type> Journal { get; } = new();

    public void SetPageProviderService(INavigationViewPageProvider pageProvider)
    {
        _pageProvider = pageProvider;
    }

    /// <summary>
    /// Shows the provider's page for pageType; false when there is none. The view models of the page
    /// left and the page shown are told when they are INavigationAware.
    /// </summary>
    public bool Navigate(Type pageType)
    {
        var page = _pageProvider?.GetPage(pageType);
        if (page == null)
        {
            return false;
        }

        if (!ReferenceEquals(page, _page))
        {
            _ = NavigationAware(_page)?.OnNavigatedFromAsync();
            _page = page;
            _frame.Navigate(page);
            _ = NavigationAware(page)?.OnNavigatedToAsync();
        }

        Journal.Add(pageType);
        return true;
    }

    /// <summary>
    /// There is no search box in the stand-in: the menu is shown again from its current items.
    /// </summary>
    public void UpdateAutoSuggestBoxSuggestions()
    {
        CollectionViewSource.GetDefaultView(MenuItemsSource)?.Refresh();
        CollectionViewSource.GetDefaultView(FooterMenuItemsSource)?.Refresh();
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (_pageHost != null)
        {
            _pageHost.Child = null;
        }

        _pageHost = GetTemplateChild("PART_PageHost") as Border;
        if (_pageHost != null)
        {
            _pageHost.Child = _frame;
        }
    }

    /// <summary>
    /// Only a view model reached through INavigableView&lt;object&gt; is told of navigation here.
    /// The library's view also tells a page, or a page's DataContext, that is itself
    /// INavigationAware.
    /// </summary>
    private static INavigationAware? NavigationAware(object? page) =>
        (page as INavigableView<object>)?.ViewModel as INavigationAware;
}
