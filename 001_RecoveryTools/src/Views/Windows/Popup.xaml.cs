/*
 * Shows a short colored message window that slides its border up into place, holds it there, then
 * slides it back and closes itself. Callers set the text and color, call Popup_Init, then set
 * Owner before UpdatePopupPosition. UpdatePopupPosition places the window at the owner's
 * bottom-right corner, raised by the same offset used for the slide.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RecoveryTools.Views.Windows;

public partial class Popup
{
    /// <summary>
    /// Shared by the animation and the positioning, so Popup_Init must run before
    /// UpdatePopupPosition; until then it is 0.
    /// </summary>
    private double Offset { get; set; }

    public Popup()
    {
        InitializeComponent();
    }

    public void InitSuccessfully(string message)
    {
        PopupText.Text = message;
        PopupText.Foreground = Brushes.Cornsilk;
        PopupBorder.Background = Brushes.Green;
    }

    public void InitError(string message)
    {
        PopupText.Text = message;
        PopupText.Foreground = Brushes.Cornsilk;
        PopupBorder.Background = Brushes.Red;
    }

    public void Popup_Init(int offset)
    {
        this.Offset = offset;

        //--------ANIMATION----------
        // Получаем ссылку на Border внутри Popup
        var popupBorder = this.FindName("PopupBorder") as FrameworkElement;

        // Without an element named PopupBorder no storyboard starts, and nothing here closes the
        // popup.
        if (popupBorder == null)
            return;

        // Создаем RenderTransform, если его еще нет
        if (popupBorder.RenderTransform is not TranslateTransform translateTransform)
        {
            // An existing TranslateTransform is reused and any other transform is replaced, so the
            // property path below always resolves.
            translateTransform = new TranslateTransform();
            popupBorder.RenderTransform = translateTransform;
        }

        // Устанавливаем начальное смещение по Y
        translateTransform.Y = Offset;

        // Анимация выезда сверху
        DoubleAnimation slideDownAnimation = new()
        {
            From = Offset,
            To = 0,
            Duration = TimeSpan.FromSeconds(.35),
            EasingFunction = new QuadraticEase()
            {
                EasingMode = EasingMode.EaseOut
            }
        };

        // Анимация возврата вверх
        DoubleAnimation slideUpAnimation = new()
        {
            From = 0,
            To = Offset,
            BeginTime = TimeSpan.FromSeconds(1.25), // Задержка перед возвратом
            Duration = TimeSpan.FromSeconds(.35),
            EasingFunction = new QuadraticEase()
            {
                EasingMode = EasingMode.EaseIn
            }
        };

        // Создаем сториборд и добавляем анимации
        Storyboard storyboard = new Storyboard();
        // Both animations drive the same Y value. The first moves the border from Offset (below)
        // up to 0 in 0.35 s; the second moves it back after 1.25 s, and the storyboard completes
        // at 1.6 s.
        Storyboard.SetTarget(slideDownAnimation, popupBorder);
        Storyboard.SetTargetProperty(slideDownAnimation, new PropertyPath("RenderTransform.(TranslateTransform.Y)"));

        Storyboard.SetTarget(slideUpAnimation, popupBorder);
        Storyboard.SetTargetProperty(slideUpAnimation, new PropertyPath("RenderTransform.(TranslateTransform.Y)"));

        storyboard.Children.Add(slideDownAnimation);
        storyboard.Children.Add(slideUpAnimation);

        // Closing here raises Closed, which callers use to learn that the popup is finished.
        storyboard.Completed += (s, args) =>
        {
            Close();
        };

        storyboard.Begin();
    }

    /// <summary>
    /// Обновляет позицию Popup относительно главного окна.
    /// </summary>
    public void UpdatePopupPosition()
    {
        // Обновляем позицию Popup относительно главного окна
        {
            if (Owner is Window parent)
            {
                // Вычисляем позицию Popup относительно главного окна
                Point parentPosition = parent.PointToScreen(new Point(0, 0));
                // With the owner's client origin at screen Y 200, ActualHeight 650 and a popup
                // Height of 60, y = 200 + 650 - 60 + 20 = 810, and Top becomes 810 - 100 = 710.
                double y = parentPosition.Y + parent.ActualHeight - Height + 20;

                Top = y - Offset;
                // Aligns the popup's right edge with the owner's right edge.
                Left = parentPosition.X + parent.ActualWidth - Width;
            }
        }
    }
}
