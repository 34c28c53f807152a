/*
 * Represents one service-history record bound to a view. Each property setter raises
 * PropertyChanged, and a download command saves the record's attachments through the injected
 * attachments manager. The command's enabled state follows the attachment list, and replacing that
 * list re-queries it, so the button turns on or off as attachments arrive.
 */
using DRAVEVIO.Drives.DriveBase;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Core.Modules.DrivesInstalledBase.ViewModels
{
    internal class ServiceHistory : INotifyPropertyChanged
    {
        string _createdDate;
        List<Attachment> _attachments;
        string _event;
        string _date;
        IAttachmentsManager _attachmentContainer;
        bool _isReadOnly;
        string _serial;
        string _serviceEngineer;
        string _serviceProvider;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<Attachment> Attachments
        {
            get => _attachments;
            set
            {
                // Only assigning a new list refreshes the command; adding items to the existing
                // list raises neither event.
                _attachments = value;
                RaisePropertyChanged("Attachments");
                ButtonDownload?.RaiseCanExecuteChanged();
            }
        }
        public DelegateCommand<object> ButtonDownload { get; set; }
        public string CreatedDate { get => _createdDate; set { _createdDate = value; RaisePropertyChanged("CreatedDate"); } }
        public string Date { get => _date; set { _date = value; RaisePropertyChanged("Date"); } }
        public string Event { get => _event; set { _event = value; RaisePropertyChanged("Event"); } }
        public bool IsReadOnly { get => _isReadOnly; set { _isReadOnly = value; RaisePropertyChanged("IsReadOnly"); } }
        public string Serial { get => _serial; set { _serial = value; RaisePropertyChanged("Serial"); } }
        public string ServiceEngineer { get => _serviceEngineer; set { _serviceEngineer = value; RaisePropertyChanged("ServiceEngineer"); } }
        public string ServiceProvider { get => _serviceProvider; set { _serviceProvider = value; RaisePropertyChanged("ServiceProvider"); } }

        public ServiceHistory(IAttachmentsManager downloadFilesProvider)
        {
            // CreatedDate, Date and Attachments are left unassigned, so they stay null until set,
            // and the download command starts disabled.
            Serial = string.Empty;
            Event = string.Empty;
            ServiceEngineer = string.Empty;
            ServiceProvider = string.Empty;
            _attachmentContainer = downloadFilesProvider;

            ButtonDownload = new DelegateCommand<object>(Download, CanDownload);
        }

        /// <summary>
        /// Download is enabled only for a non-null list with at least one item; a null or empty
        /// list gives false.
        /// </summary>
        private bool CanDownload(object obj) => Attachments != null && Attachments.Count != 0;

        private void Download(object p)
        {
            // One attachment goes to SaveSingleFile, and two or more go to SaveManyFiles as a
            // batch; an empty list does nothing.
            if (Attachments.Count == 1)
            {
                _attachmentContainer.SaveSingleFile(Attachments.FirstOrDefault());
            }
            else if (Attachments.Count > 1)
            {
                _attachmentContainer.SaveManyFiles(Attachments);
            }
        }

        /// <summary>
        /// Property names are passed as literal strings, so renaming a property needs the matching
        /// string changed too.
        /// </summary>
        private void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
