/*
 * Wraps a button in a user control and re-raises its click as the bubbling CustomClick routed
 * event. Ancestors can then handle CustomClick directly. The markup's click handler calls
 * RaiseCustomClick, which raises the event from this control so it bubbles up through its
 * ancestors.
 */
using System.Windows;
using System.Windows.Controls;

namespace RecoveryTools.Views.Components;

public partial class CustomQuestionButton : UserControl
{
    public CustomQuestionButton()
    {
        InitializeComponent();
    }
    
    #region Message

    public static readonly RoutedEvent CustomClickEvent =
        EventManager.RegisterRoutedEvent("CustomClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
            typeof(CustomQuestionButton));
    
    public event RoutedEventHandler CustomClick
    {
        add => AddHandler(CustomClickEvent, value);
        remove => RemoveHandler(CustomClickEvent, value);
    }

    protected void RaiseCustomClick()
    {
        var newEventArgs = new RoutedEventArgs(CustomClickEvent);
        RaiseEvent(newEventArgs);
    }

    #endregion
    
    #region Event

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
        RaiseCustomClick();
    }

    #endregion
}
