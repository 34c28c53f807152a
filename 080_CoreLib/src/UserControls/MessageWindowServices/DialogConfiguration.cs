/*
 * Holds the texts, button layout, display method and automation id for one message dialog.
 * Everything is passed to the constructor, and the optional parameters default to an OK button,
 * the TaskResults display method and null texts. CheckBoxHelpText is the only value that can
 * change after construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Core.Lib.UserControls.MessageWindowServices
{
    public class DialogConfiguration
    {
        /// <summary>Automation id of the dialog offering to keep an unsent data set.</summary>
        public static readonly Guid DATA_TRANSFER_ID = new Guid("3f6c2a1e-8d4b-4c59-9a0e-5b7d1c2e4f60");

        private readonly Guid _automationId;
        private readonly MessageBoxButton _buttonLayout;
        /// <summary>
        /// Labels are keyed by the MessageBoxResult that each button returns. The caller's
        /// dictionary reference is stored uncopied, so later edits by the caller show through
        /// ButtonsText.
        /// </summary>
        private readonly Dictionary<MessageBoxResult, string> _buttonsText;
        private readonly string _caption;
        /// <summary>
        /// This field is not readonly because the public CheckBoxHelpText setter writes it.
        /// </summary>
        private string _checkBoxHelpText;
        private readonly string _checkBoxText;
        private readonly ContentDisplayMethod _contentDisplayMethod;
        private readonly string _hyperLinkText;
        private readonly string _lastMessage;
        private readonly string _message;

        /// <summary>
        /// Only message, caption and automationId have no default. The automation id must be
        /// supplied, for example DATA_TRANSFER_ID.
        /// </summary>
        public DialogConfiguration(string message,
            string caption,
            Guid automationId,
            MessageBoxButton buttonLayout = MessageBoxButton.OK,
            Dictionary<MessageBoxResult, string> buttonsText = null,
            string lastMessage = null,
            ContentDisplayMethod contentDisplayMethod = ContentDisplayMethod.TaskResults,
            string hyperLinkText = null,
            string checkBoxText = null,
            string checkBoxHelpText = null)
        {
            _message = message;
            _caption = caption;
            _buttonLayout = buttonLayout;
            _buttonsText = buttonsText;
            _lastMessage = lastMessage;
            _contentDisplayMethod = contentDisplayMethod;
            _hyperLinkText = hyperLinkText;
            _checkBoxText = checkBoxText;
            _automationId = automationId;
            // This goes through the property setter, which stores the value just as a direct field
            // assignment would.
            CheckBoxHelpText = checkBoxHelpText;
        }

        public Guid AutomationId
        {
            get { return _automationId; }
        } 
        
        public MessageBoxButton ButtonLayout
        {
            get { return _buttonLayout; }
        }

        public Dictionary<MessageBoxResult, string> ButtonsText
        {
            get { return _buttonsText; }
        }

        public string Caption
        {
            get { return _caption; }
        }

        public string CheckBoxHelpText
        {
            get { return _checkBoxHelpText; }
            // This is the only setter in the class, so help text can be replaced after the dialog
            // has been configured.
            set { _checkBoxHelpText = value; }
        }

        public string CheckBoxText
        {
            get { return _checkBoxText; }
        }

        public ContentDisplayMethod ContentDisplayMethod
        {
            get { return _contentDisplayMethod; }
        }

        public string HyperLinkText
        {
            get { return _hyperLinkText; }
        }

        public string LastMessage
        {
            get { return _lastMessage; }
        }

        public string Message
        {
            get { return _message; }
        }
    }
}
