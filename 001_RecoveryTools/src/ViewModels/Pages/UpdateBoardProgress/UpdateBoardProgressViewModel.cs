/*
 * Turns progress packets into the state of a progress dialog. SendProgress opens the dialog, reads
 * byte 1 as a step code for the title and byte 2 as the bar value. Step code 4 resets everything
 * first, but the bar is then still set from byte 2. The dialog ends closed with an empty title.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using RecoveryTools.Abstractions.Core;
namespace RecoveryTools.ViewModels.Pages.UpdateBoardProgress
{
    public partial class UpdateBoardProgressViewModel : ObservableObject, IUpdateBoardProgress
    {
        [ObservableProperty]
        private double _boadrProgress = 0;

        [ObservableProperty]
        private string _title;
        
        [ObservableProperty]
        public bool _isOpen = false;
        /// <summary>
        /// Needs at least three bytes, since indexes 1 and 2 are read and index 0 is ignored.
        /// </summary>
        public void SendProgress(byte[] progress)
        {
            IsOpen = true;
            Title = GetTitle(progress[1]);

            if(progress[1] == 4)
            {
                ResetProgress();
            }

            BoadrProgress = progress[2];
        }

        public void ResetProgress()
        {
            BoadrProgress = 0;
            Title = string.Empty;
            IsOpen = false;
        }

        /// <summary>
        /// Codes 0 to 3 give step labels numbered 1 to 4, code 4 the completion label, and any
        /// other byte the error label.
        /// </summary>
        private string GetTitle(byte step)
        {
            string value;
            
            switch(step)
            {
                case 0:
                value = "Шаг 1";
                break;
                case 1:
                value = "Шаг 2";
                break;
                case 2:
                value = "Шаг 3";
                break;
                case 3:
                value = "Шаг 4";
                break;
                case 4:
                value = "Завершено";
                break;
                default:
                value = "Ошибка";
                break;
            }
            return value;
        }
    }
}
