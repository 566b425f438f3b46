/*
 * Represents one named board configuration in a list and backs its commands: Delete,
 * ApplicationLoad and ApplicationUpdate each show a Yes/No message box and, on Yes, pass Name to
 * the injected manager to delete it, load it into the program, or save it to the board. Renaming
 * takes two steps: the Edit command sets IsEdit, then EditName validates NewName, reports problems
 * through the observable's ErrorDialogControl message and asks the manager to rename.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Enums;
using System.Windows;

namespace RecoveryTools.Model;

public partial class BoardItem : ObservableObject
{
    [ObservableProperty]
    public string? _newName;

    private readonly IConfigBoardManager _manager;
    private readonly IObservable _observable;

    [ObservableProperty]
    public string _name;

    [ObservableProperty]
    public bool _isEdit;
    /// <summary>
    /// Public delegate field, not an observable property; EditName invokes it without a null check,
    /// so it must be set before any rename.
    /// </summary>
    public Func<string, bool> IsRename;

    public BoardItem(IConfigBoardManager manager, IObservable observable)
    {
        _manager = manager;
        _observable = observable;
    }
    [RelayCommand]
    private void Delete()
    {
        var messageBoxResult = MessageBox.Show($"Вы уверены, что хотите удалить файл {Name}?", "Вы уверены?",
            MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (messageBoxResult == MessageBoxResult.Yes)
        {
            _manager.DeleteBoardConfig(Name);
        }
    }
    [RelayCommand]
    private void ApplicationLoad()
    {
        var messageBoxResult = MessageBox.Show($"Вы уверены, что хотите загрузить конфигурацию {Name} в программу?", "Вы уверены?",
            MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (messageBoxResult == MessageBoxResult.Yes)
        {
            _manager.LoadBoardConfig(Name);
        }
    }
    [RelayCommand]
    private void ApplicationUpdate()
    {
        var messageBoxResult = MessageBox.Show($"Вы уверены, что хотите загрузить конфигурацию {Name} в плату?", "Вы уверены?",
            MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (messageBoxResult == MessageBoxResult.Yes)
        {
            _manager.SaveBoardConfig(Name);
        }
    }
    public void EditName()
    {
       // An unchanged name returns at once, with no prompt and IsEdit left as it is.
       if(this.NewName==this.Name)
           return;

       if (IsRename(NewName)==false)
           {
               _observable.NotifyObservers(Message.ErrorDialogControl, ["Такое имя файла уже существует!", false]);

           return;
           }

       // Names shorter than four characters are rejected, so "abcd" passes and "abc" does not.
       if (NewName.Length<4)
       {
           _observable.NotifyObservers(Message.ErrorDialogControl, ["Новое имя файла должно быть от 3 символов", false]);

           return;
       }

       var messageBoxResult = MessageBox.Show($"Вы уверены, что хотите переименовать файл {Name}? в {NewName}?", "Вы уверены?",
                  MessageBoxButton.YesNo, MessageBoxImage.Question);
       if (messageBoxResult == MessageBoxResult.Yes)
       {
           // Only a true result from the manager triggers the success notification, and on this
           // path IsEdit is not cleared.
           if (_manager.RenameBoardConfig(Name,newName: NewName))
           {
               _observable.NotifyObservers(Message.ErrorDialogControl, ["Успешно", true]);
           }

       }
       else
       {
           this.IsEdit = false;
           return;
       }
    }
    [RelayCommand]
    public void Edit()

    {
      IsEdit = true;
    }


}
