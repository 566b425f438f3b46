using System.Windows;

namespace RecoveryTools.Helpers;

public static class DependencyObjectExtensions
{
    /// <summary>
    /// DependencyObjectHelper.FindParent called on the element.
    /// </summary>
    public static T? FindParent<T>(this DependencyObject child)
        where T : DependencyObject
    {
        return DependencyObjectHelper.FindParent<T>(child);
    }
}
