/*
 * View-model contracts for the window shown before data is sent. The window has an authentication
 * step, a region selector and a GDPR consent page, grouped under IPreSendingViewModel. The window
 * provider extends that view model with dialog display, a Closed event and disposal. The outcome
 * is read from AuthorizationCode, UserCanceled and DialogResult.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    public interface IAuthenticationViewModel
    {
        string AuthorizationServiceAddress { get; }
        string Code { get; }
        string ExpectedResponse { get; }
        /// <summary>
        /// Response is the only settable member, so the authorization result comes back through it;
        /// the address, code and expected response are read-only.
        /// </summary>
        Uri Response { get; set; }
    }

    public interface IGdprViewModel : INotifyPropertyChanged
    {
        string AcceptGdpr { get; set; }
        string MoreInfoHeader { get; set; }
        string MoreInfoMessage { get; set; }

        string ShortenedPrivacyNotice { get; }
        /// <summary>
        /// The privacy notice comes in two forms: a short string and a full FlowDocument.
        /// </summary>
        FlowDocument FullPrivacyNotice { get; }
        bool Accepted { get; set; }

        string Caption { get; set; }
    }

    public interface IPreSendingViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// ShowGdprPage is settable here, and ShowDialog also takes a showGdpr flag.
        /// </summary>
        bool ShowGdprPage { get; set; }

        IAuthenticationViewModel AuthenticationViewModel { get; }
        IRegionSelectorViewModel RegionSelectorViewModel { get; }
        IGdprViewModel GdprViewModel { get; }

        bool UserCanceled { get; set; }

        string AuthorizationCode { get; }
    }

    public interface IPreSendingWindowProvider : IPreSendingViewModel, INotifyPropertyChanged, IDisposable
    {
        event EventHandler Closed;

        bool DialogResult { get; }
        bool IsShownOnceVisible { get; }

        /// <summary>
        /// Both overloads take fileRemovalWarningShown before showGdpr, the opposite order from
        /// IDibRestConnector.ShowPreSendingWizard.
        /// </summary>
        MessageBoxResult ShowDialog(bool fileRemovalWarningShown, bool showGdpr);
        MessageBoxResult ShowDialog(Window owner, bool fileRemovalWarningShown, bool showGdpr);
    }

    public interface IRegionSelectorViewModel : INotifyPropertyChanged
    {
        string Caption { get; set; }
        string SelectedServerLocationMessage { get; set; }
        System.Collections.ObjectModel.ObservableCollection<Utils.LocalizationDibRegion> Items { get; set; }
        string DataStorageMessage { get; set; }
        string ReportMessage { get; set; }
        Utils.LocalizationDibRegion SelectedItem { get; set; }

        /// <summary>
        /// Receives the same fileRemovalWarningShown flag that the dialog is shown with.
        /// </summary>
        void Initialize(bool fileRemovalWarningShown);
    }
}
