/*
 * Supplies navigation pages by resolving them from the injected service provider, after refusing
 * any type that does not derive from FrameworkElement.
 */
using System;
using System.Windows;
using Wpf.Ui.Abstractions;

namespace RecoveryTools.Services;

public class NavigationViewPageProvider : INavigationViewPageProvider
{
    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// Creates a new instance of <see cref="NavigationViewPageProvider" />.
    /// </summary>
    /// <param name="serviceProvider">Service provider.</param>
    public NavigationViewPageProvider(IServiceProvider serviceProvider)
    {
        this._serviceProvider = serviceProvider;
    }

    /// <inheritdoc />
    public T GetPage<T>() where T : class
    {
        if (!typeof(FrameworkElement).IsAssignableFrom(typeof(T)))
            throw new InvalidOperationException("The page should be a WPF control.");
        // An unregistered type makes GetService return null, which the cast passes through, so
        // callers get null rather than an exception.
        return (T)this._serviceProvider.GetService(typeof(T))!;
    }

    /// <inheritdoc />
    object INavigationViewPageProvider.GetPage(Type pageType)
    {
        if (!typeof(FrameworkElement).IsAssignableFrom(pageType))
            throw new InvalidOperationException("The page should be a WPF control.");
        return (this._serviceProvider.GetService(pageType) as FrameworkElement)!;
    }
}
