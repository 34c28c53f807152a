/*
 * Wraps one authentication server configuration and a list of drives as an item for a multi-select
 * combo box, exposing its address, port, display title and selection state. Address and port fall
 * back to 0 when no configuration is set, and the title and automation id are rebuilt from them on
 * every read.
 */
using System.Collections.Generic;
using Core.Lib.Interface;
using Core.Lib.Xaml;
using Core.UserAuthentication;

namespace Core.Radius.ViewModels
{
    public class AuthenticationServerViewModel : IMultiSelectComboBoxItem
    {
        public IUserAuthenticationServerConfiguration AuthenticationServerConfiguration { get; private set; }

        public AuthenticationServerViewModel(List<IDrive> drives, IUserAuthenticationServerConfiguration authenticationServerConfiguration)
        {
            // The field initializer has already created the list, so the drives are copied in and
            // later additions or removals on the caller's list do not show here.
            Drives.AddRange(drives);

            AuthenticationServerConfiguration = authenticationServerConfiguration;
        }

        private readonly List<IDrive> drives = new List<IDrive>();

        public List<IDrive> Drives => drives;

        public long IpAddressNumeric
        {
	        get
	        {
				if (AuthenticationServerConfiguration == null)
		        {
					return 0;
				}
				
				return  AuthenticationServerConfiguration.IpAddressNumeric;
			}
        }

        public string IpAddressString => UserAuthenticationServerConfiguration.RenderIPv4Address(IpAddressNumeric);

        private bool isSelected;

        public bool IsSelected { get => isSelected; set => isSelected = value; }

        public int Port
        {
			get
			{
				if (AuthenticationServerConfiguration == null)
		        {
					return 0;
				}

				return  AuthenticationServerConfiguration.Port;
			}
        }

        /// <summary>
        /// The title is the rendered address, a colon, then the port; with no configuration the
        /// port part reads 0.
        /// </summary>
        public string Title => IpAddressString + @":" + Port;

        /// <summary>
        /// One id per server, built from its address and port.
        /// </summary>
        public string CheckboxAutomationId => "AuthenticationServerCheckBox_" + Title;
    }
}
