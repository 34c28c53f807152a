/*
 * Holds the settings for one dialog as an immutable value: the constructor is the only place the
 * readonly fields are set, and get-only properties expose them. A caller can give just a message
 * and caption and take the defaults for the rest.
 */
namespace Core.UserControls.MessageWindowServices {
    using System.Collections.Generic;
    using System.Windows;

    public class DialogConfiguration {
        private readonly MessageBoxButton buttonLayout;
        private readonly Dictionary<MessageBoxResult, string> buttonsText;
        private readonly string caption;
        private readonly ContentDisplayMethod contentDisplayMethod;
        private readonly string lastMessage;
        private readonly string message;

        /// <summary>
        /// Defaults are an OK button layout, no custom button text, no last message and TaskResults
        /// display. No argument is checked, so null message or caption is stored as given.
        /// </summary>
        public DialogConfiguration(string message, string caption, MessageBoxButton buttonLayout = MessageBoxButton.OK, Dictionary<MessageBoxResult, string> buttonsText = null, string lastMessage = null, 
            ContentDisplayMethod contentDisplayMethod = ContentDisplayMethod.TaskResults) {
            this.message = message;
            this.caption = caption;
            this.buttonLayout = buttonLayout;
            // The caller's dictionary reference is stored, not copied, so later changes the caller
            // makes to it show through ButtonsText.
            this.buttonsText = buttonsText;
            this.lastMessage = lastMessage;
            this.contentDisplayMethod = contentDisplayMethod;
        }

        public MessageBoxButton ButtonLayout { get { return this.buttonLayout; } }

        /// <summary>
        /// Null when no button text was passed, so readers must handle a missing dictionary.
        /// </summary>
        public Dictionary<MessageBoxResult, string> ButtonsText { get { return this.buttonsText; } }

        public string Caption { get { return this.caption; } }

        public ContentDisplayMethod ContentDisplayMethod { get { return this.contentDisplayMethod; } }

        public string LastMessage { get { return this.lastMessage; } }

        public string Message { get { return this.message; } }
    }
}
