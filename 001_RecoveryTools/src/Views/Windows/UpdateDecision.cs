using System.Windows;
using RecoveryTools.Services;

namespace RecoveryTools.Views.Windows
{
    /// <summary>
    /// Решение пользователя об обновлении.
    /// </summary>
    public enum UpdateDecision
    {
        /// <summary>Обновить</summary>
        Update = 0,

        /// <summary>Пропустить</summary>
        Skip = 1,

        /// <summary>Напомнить позже</summary>
        RemindLater = 2
    }
}
