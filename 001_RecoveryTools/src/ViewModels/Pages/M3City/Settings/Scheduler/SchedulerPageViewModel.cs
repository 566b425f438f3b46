/*
 * Shows the device's scheduler tasks as a list of SchedulerItem rows and writes the scheduler back
 * to the device. On navigation the page subscribes to property notifications and reads the
 * scheduler from the device into the shared SchedulerService instance. It then calls UpdateDev and
 * rebuilds the list. The list is rebuilt again, on the UI dispatcher, when fan-setting or
 * set-point messages arrive. Each row gets its index plus the set-point limits and fan flags read
 * from the store.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Enums;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;
using RecoveryTools.Core.Services;
using RecoveryTools.Model;
using RecoveryTools.Services;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Base;
using RecoveryTools.Views.Pages.M3City.Scheduler;
using Wpf.Ui;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.ViewModels.Pages.M3City.Settings.Scheduler;

public class SchedulerPageViewModel: SettingsBase, IObserverProperty, IObserver, INavigationAware
{
    private ObservableCollection<SchedulerItem> _items = new ObservableCollection<SchedulerItem>();
    public ObservableCollection<SchedulerItem> Items
    {
        get => _items;
        set
        {
            _items = value;
            OnPropertyChanged("Items");
        }
    }
    public SchedulerPageViewModel(
        SettingsStore store, 
        IObservable observable, 
        IObservableProperty observableProperty, 
        IReader reader, 
        IHidSharpFacade hidSharp, IApplicationLogs logs) : base(store, reader, hidSharp, logs)
    {
        _store = store;
        _hidSharp = hidSharp;
        _observableProperty = observableProperty;
        _observable = observable;
        _observable.AddObserver(this);
        // The page's send button writes the scheduler block, not the settings block.
        SendStructCommand = new RelayCommand(SendScheduler);
        // Scheduler errors reach observers as a Confirm message carrying the text and false.
        SchedulerService.Instance.ErrorProperty = text => _observable.NotifyObservers(Message.Confirm, new object[] { text, false });
    }

    private void SendScheduler()
    {
        // The reply counts as success only when it has at least two bytes and byte 1 is zero. For
        // example, {x, 0} succeeds, while {x} or {x, 3} fails.
        var reply = _hidSharp.SendPacketAsync(BoardEntitiesHandlerHelper.Serialize(SchedulerService.Instance.Scheduler, (byte)DeviceCmd.SendScheduler), 350);
        var success = reply.Length > 1 && reply[1] == 0;
        _observable.NotifyObservers(Message.SnackbarMessage, success ? "Данные успешно обновлены" : "Ошибка обновления данных", success);
    }
    
    public void UpdateProperty()
    {
        SchedulerPage.CloseOpenWindow();
        Items.Clear();
        // The store keeps the limits in tenths, so a stored 215 becomes 21.5.
        double setTempMin = _store._settingsDev.setTempMin / 10.0;
        double setTempMax = _store._settingsDev.setTempMax / 10.0;
        bool offFanHeater = _store._settingsDev.FanFlags.offFanHeater;
        bool useSeparateFansSystems = _store._settingsDev.FanFlags.useSeparate;
        bool unitsIsPercent = _store._settingsDev.FanFlags.unitsPercent;

        // With no tasks loaded, the list stays empty after Clear.
        if (SchedulerService.Instance.Tasks == null)
        {
            return;
        }
        
        for (int i = 0; i < SchedulerService.Instance.Tasks.Length; i++)
        {
            var schedulerItem = new SchedulerItem(i, 
                setTempMin, 
                setTempMax,
                offFanHeater,
                useSeparateFansSystems,
                unitsIsPercent);
            Items.Add(schedulerItem);
        }
    }

    public Task OnNavigatedToAsync()
    {
        _observableProperty.AddObserverProperty(this);
        var scheduler = _reader.ReadSettings<scheduler_t>((byte)DeviceCmd.ReciveScheduler);
        // A read that returns null data keeps the scheduler already held by the service.
        if (scheduler.data != null)
        {
            SchedulerService.Instance.Scheduler = scheduler;
        }
        // UpdateDev runs before the list is rebuilt, because UpdateProperty reads the limits and
        // fan flags from the store.
        UpdateDev();
        UpdateProperty();
        return Task.CompletedTask;
    }

    public Task OnNavigatedFromAsync()
    {
        // Unsubscribing stops set-point and fan messages from rebuilding the list while another
        // page is shown.
        _observableProperty.RemoveObserverProperty(this);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The fan flags and the set-point limits shape every task, so the list is built again from
    /// the store, which the sender has already updated.
    /// </summary>
    public void Update<T>(T message, object msg)
    {
        if (message is Message.FanSettingsChanged or Message.UpdateUISetpoint)
        {
            // BeginInvoke queues the rebuild on the UI thread, since Items is an
            // ObservableCollection bound to the view and the message may come from another thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(UpdateProperty);
        }
    }
}
