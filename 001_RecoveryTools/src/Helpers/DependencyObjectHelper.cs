using System.Windows;
using System.Windows.Media;

namespace RecoveryTools.Helpers;

/// <summary>
/// Searches of the WPF visual and logical trees for elements by type and name.
/// </summary>
public class DependencyObjectHelper
{
    /// <summary>
    /// Depth-first search. Each child is tested before its descendants, and the first match in that
    /// order wins. The parent itself is never tested. With a null or empty childName, the first T
    /// found matches. Otherwise only a FrameworkElement with that Name matches.
    /// </summary>
    public static T? FindChild<T>(DependencyObject? parent, string? childName)
        where T : DependencyObject
    {
        // Проверяем, является ли родитель нулевым.
        if (parent == null) return null;

        T? foundChild = null;

        // Перебираем дочерние элементы родителя.
        int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

        for (int i = 0; i < childrenCount; i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(parent, i);

            // Проверяем, является ли текущий элемент искомым.
            if (child is T t)
            {
                // Если childName не указан, возвращаем его.
                if (string.IsNullOrEmpty(childName))
                {
                    return t;
                }

                // Проверяем имя текущего элемента, если childName указан.
                if (child is FrameworkElement frameworkElement && frameworkElement.Name == childName)
                {
                    return t;
                }
            }

            // Рекурсивно ищем в дочерних элементах текущего элемента.
            foundChild = FindChild<T>(child, childName);

            // Если дочерний элемент найден, возвращаем его.
            if (foundChild != null)
            {
                return foundChild;
            }
        }

        return null;
    }

    /// <summary>
    /// Находит родительский элемент указанного типа.
    /// </summary>
    /// <typeparam name="T">Тип родительского элемента.</typeparam>
    /// <param name="child">Дочерний элемент.</param>
    /// <returns>Найденный родительский элемент или null, если не найден.</returns>
    public static T? FindParent<T>(DependencyObject child)
        where T : DependencyObject
    {
        // Проверяем, является ли дочерний элемент нулевым.
        if (child == null) return null;

        // The walk starts at child itself, so a child that is already a T is returned.
        DependencyObject? parent = child;

        // Перебираем родительские элементы.
        while (parent != null)
        {
            // Проверяем, является ли текущий элемент искомым.
            if (parent is T castedParent)
            {
                return castedParent;
            }

            // The visual parent is preferred, and the logical parent is used only when there is
            // none. VisualTreeHelper.GetParent throws for elements that are not Visual or
            // Visual3D, so content elements such as a Run go to their logical parent.
            DependencyObject? visualParent = parent is Visual or System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(parent) : null;

            // Если родительский элемент найден через VisualTreeHelper, продолжаем поиск через него.
            if (visualParent != null)
            {
                parent = visualParent; // Переходим к родительскому элементу в визуальном дереве.
                continue;
            }

            DependencyObject? logicalParent = LogicalTreeHelper.GetParent(parent);

            // Переходим к родительскому элементу через LogicalTreeHelper, либо выходим из цикла.
            if (logicalParent == null) break;

            parent = logicalParent;
        }

        return null; // Возвращаем null, если не найден.
    }
}
