/*
 * Password prompt window that combines the base window and password contracts, with a title, a
 * notification message and a read-only password.
 */
namespace Core.Lib.Interface {
    using System;
    using System.ComponentModel;

    public interface IPasswordWindowProvider : IBasePasswordWindowProvider, IBaseWindowProvider, INotifyPropertyChanged, IDisposable {
        #region Properties

        string NotificationMessage { get; set; }

        string Password { get; }

        string Title { get; set; }

        #endregion Properties
    }
}
