// Stand-in for the WPF control library's navigation menu item: icon and content, and its child items
// below it, shown when a click opens them. A click on an item with a TargetPageType navigates
// (NavigationView handles the click).
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Wpf.Ui.Controls;

public class NavigationViewItem : ButtonBase
{
    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register(nameof(Icon), typeof(IconElement), typeof(NavigationViewItem));
    public static readonly DependencyProperty TargetPageTypeProperty =
        DependencyProperty.Register(nameof(TargetPageType), typeof(Type), typeof(NavigationViewItem));
    public static readonly DependencyProperty ItemsProperty =
        DependencyProperty.Register(nameof(Items), typeof(IEnumerable), typeof(NavigationViewItem));
    public static readonly DependencyProperty IsExpandedProperty =
        DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(NavigationViewItem));

    static NavigationViewItem()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationViewItem), new FrameworkPropertyMetadata(typeof(NavigationViewItem)));
    }

    public NavigationViewItem()
    {
        MenuItems = new ObservableCollection<object>();
        Items = MenuItems;
    }

    /// <summary>
    /// The child items.
    /// </summary>
    public IList MenuItems { get; }

    /// <summary>
    /// The child items shown; UpdateItemsProperty shows MenuItems again.
    /// </summary>
    public IEnumerable? Items
    {
        get => (IEnumerable?)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    public IconElement? Icon
    {
        get => (IconElement?)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public Type? TargetPageType
    {
        get => (Type?)GetValue(TargetPageTypeProperty);
        set => SetValue(TargetPageTypeProperty, value);
    }

    public object? MetaData { get; set; }

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public void UpdateItemsProperty()
    {
        Items = MenuItems;
    }

    protected override void OnClick()
    {
        if (MenuItems.Count > 0)
        {
            IsExpanded = !IsExpanded;
        }

        base.OnClick();
    }
}
