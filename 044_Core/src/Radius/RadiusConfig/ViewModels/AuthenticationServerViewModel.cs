/*
 * Wraps one authentication server configuration, plus its own copy of a drive list, as an item for
 * a multi-select combo box. Address, port and title are read live from the configuration, and each
 * falls back to 0 when the configuration is null. Selection state and the checkbox automation id
 * are plain settable values.
 */
namespace Core.Radius.RadiusConfig.ViewModels
{
    using Core.Lib.Interface;
    using Core.Lib.Xaml;
    using Core.UserAuthentication;
    using System.Collections.Generic;

    public class AuthenticationServerViewModel : IMultiSelectComboBoxItem
    {
        #region Fields

        private IUserAuthenticationServerConfiguration _authenticationServerConfiguration;
        private string _checkboxAutomationId;
        private readonly List<IUiDrive> _drives;
        private bool _isSelected;

        #endregion Fields

        #region Public Constructors

        public AuthenticationServerViewModel(List<IUiDrive> drives, IUserAuthenticationServerConfiguration authenticationServerConfiguration)
        {
            // A new list is filled from the argument, so later changes to the caller's list are
            // not seen here; a null drives argument makes AddRange throw.
            _drives = new List<IUiDrive>();
            Drives.AddRange(drives);

            this.AuthenticationServerConfiguration = authenticationServerConfiguration;
        }

        #endregion Public Constructors

        #region Public Properties

        public IUserAuthenticationServerConfiguration AuthenticationServerConfiguration
        {
            get => _authenticationServerConfiguration;
            private set => _authenticationServerConfiguration = value;
        }

        public string CheckboxAutomationId
        {
            get => _checkboxAutomationId;
            set => _checkboxAutomationId = value;
        }

        public List<IUiDrive> Drives
        {
            get => _drives;
        }

        public long IpAddressNumeric
        {
            // A null configuration gives 0 instead of throwing, and IpAddressString and Title
            // build on that 0.
            get => AuthenticationServerConfiguration?.IpAddressNumeric ?? 0;
        }

        public string IpAddressString
        {
            get => UserAuthenticationServerConfiguration.RenderIPv4Address(IpAddressNumeric);
        }

        public bool IsSelected
        {
            get => _isSelected;

            set => _isSelected = value;
        }

        public int Port
        {
            get => AuthenticationServerConfiguration?.Port ?? 0;
        }

        public string Title
        {
            // Joins the rendered address and port with a colon; with no configuration, the port
            // part is 0.
            get => $"{IpAddressString}:{Port}";
        }

        #endregion Public Properties
    }
}
