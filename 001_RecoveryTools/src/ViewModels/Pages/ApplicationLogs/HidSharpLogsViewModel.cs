/*
 * Builds a log of HID exchanges in which each row pairs a sent report with its reply. The command
 * is taken from byte index 2. AddSendLog must come first: it stores a pending item, and
 * AddGottenLog then completes that item and hands it to AddItem. AddItem adds it on the UI
 * dispatcher. Only one exchange is tracked at a time. Rows show bytes as space-separated hex, and
 * either side can be copied to the clipboard.
 */
using RecoveryTools.Abstractions.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using System.Linq;

namespace RecoveryTools.ViewModels.Pages.ApplicationLogs;

public class HidSharpLogItem
{
    public byte Command { get; set; }

    public string SendBytes { get; set; }

    public string GottenBytes { get; set; }
}

public partial class HidSharpLogsViewModel : ObservableObject, IHidSharpLogs
{
    private IObservable _observable;

    /// <summary>
    /// The one pending send that is waiting for its reply. A second AddSendLog before a reply
    /// replaces it without logging the first.
    /// </summary>
    private HidSharpLogItem _item;

    [ObservableProperty]
    public ObservableCollection<HidSharpLogItem> _items = [];

    private readonly object _itemsLock = new object();

    public HidSharpLogsViewModel(IObservable observable)
    {
        _observable = observable;
        // Lets bound views read the collection from any thread. Each access is run on the UI
        // dispatcher, where AddItem adds too.
        BindingOperations.EnableCollectionSynchronization(_items, _itemsLock,
            (collection, lockObj, accessMethod, writeAccess) =>
            {
                if (Application.Current.Dispatcher.CheckAccess())
                {
                    accessMethod();
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(accessMethod);
                }
            });
    }

    public void AddSendLog(byte[] bytes)
    {
        // Empty reports are ignored. Any other report must have at least three bytes, because
        // index 2 is read.
        if (bytes.Length == 0)
        {
            return;
        }

        // For example, bytes {0x00, 0x01, 0x05} give Command 5 and SendBytes "0x00 0x01 0x05".
        _item = new HidSharpLogItem()
        {
            Command = bytes[2],
            SendBytes = string.Join(" ", bytes.Select(b => $"0x{b:X2}"))
        };
    }

    public void AddGottenLog(byte[] bytes)
    {
        if (bytes.Length == 0)
        {
            return;
        }

        // A reply with no pending send is dropped.
        if (_item == null)
        {
            return;
        }

        // When the reply's command differs, the send is still logged but with GottenBytes left
        // null, and the reply bytes are discarded.
        if (_item.Command != bytes[2])
        {
            AddItem(_item);
            _item = null;
            return;
        }

        _item.GottenBytes = string.Join(" ", bytes.Select(b => $"0x{b:X2}"));
        AddItem(_item);
        // Clearing the pending item makes any further reply with no new send count as unmatched.
        _item = null;
    }

    /// <summary>
    /// Replies are logged on the reading thread; the item is added on the UI dispatcher, without
    /// waiting for it.
    /// </summary>
    private void AddItem(HidSharpLogItem item) => Application.Current.Dispatcher.BeginInvoke(() => Items.Add(item));

    [RelayCommand]
    private void CopySend(HidSharpLogItem item)
    {
        if (item?.SendBytes != null)
        {
            Clipboard.SetText(item.SendBytes);
        }
    }

    [RelayCommand]
    private void CopyGotten(HidSharpLogItem item)
    {
        // Rows logged without a reply have null GottenBytes, so there is nothing to copy.
        if (item?.GottenBytes != null)
        {
            Clipboard.SetText(item.GottenBytes);
        }
    }
}
