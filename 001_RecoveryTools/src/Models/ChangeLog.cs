using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace RecoveryTools.Models;

/// <summary>
/// The change log window: ShowWindow opens it and shows the text downloaded from the URL; nothing is
/// downloaded before that. IsOpen is true from ShowWindow until the window closes.
/// </summary>
public class ChangeLog
{
    private static readonly HttpClient _client = new();
    private readonly string _url;

    public ChangeLog(string url)
    {
        _url = url;
    }

    public bool IsOpen { get; private set; }

    public void ShowWindow()
    {
        var text = new TextBox
        {
            IsReadOnly = true,
            TextWrapping = TextWrapping.Wrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Text = "Загрузка..."
        };
        var window = new Window
        {
            Title = "Список изменений",
            Width = 600,
            Height = 500,
            Content = text
        };
        window.Closed += (_, _) => IsOpen = false;

        IsOpen = true;
        window.Show();
        _ = LoadAsync(text);
    }

    private async Task LoadAsync(TextBox text)
    {
        try
        {
            text.Text = await _client.GetStringAsync(_url);
        }
        catch (Exception)
        {
            text.Text = "Не удалось загрузить список изменений";
        }
    }
}
