/*
 * Holds the settings for a password dialog: an XPath string for each piece of text (caption, main
 * and additional messages, hyperlink, password box title, button labels, invalid-input message),
 * the input restrictions and the command run by the hyperlink. The constructor stores every value
 * it is given and fills the two non-string settings with defaults when they are null. All settings
 * stay writable afterwards through the properties.
 */
using Microsoft.Practices.Prism.Commands;
using System;

namespace Core.UserControls.PasswordDialogServices
{
    public class PasswordDialogConfiguration
    {
        /// <summary>
        /// A command that does nothing, so a configuration built without a hyperlink command still
        /// holds a non-null one; every configuration that falls back to it shares this single
        /// instance.
        /// </summary>
        private static readonly DelegateCommand defaultHyperlinkCommand = new DelegateCommand(() => { });

        private string additionalMessageBoldStarterXPath;
        private string additionalMessageXPath;
        private string cancellButtonTextXPath;
        private string captionXPath;
        private DelegateCommand hyperlinkCommand;
        private InputRestrictions inputRestrictions;
        private string invalidInputMessageXPath;
        private string mainMessageHyperlinkXPath;
        private string mainMessageXPath;
        private string okButtonTextXPath;
        private string passwordBoxTitleXPath;

        public PasswordDialogConfiguration(string captionXPath, string mainMessageXPath, string mainMessageHyperlinkXPath, 
            string additionalMessageXPath, string additionalMessageBoldStarterXPath,
            string passwordBoxTitleXPath, string okButtonTextXPath = null, string cancellButtonTextXPath = null, string invalidInputMessageXPath = null,
            InputRestrictions inputRestrictions = null, DelegateCommand hyperlinkCommand = null)
        {
            this.CaptionXPath = captionXPath;
            this.MainMessageXPath = mainMessageXPath;
            this.MainMessageHyperlinkXPath = mainMessageHyperlinkXPath;
            this.AdditionalMessageXPath = additionalMessageXPath;
            this.AdditionalMessageBoldStarterXPath = additionalMessageBoldStarterXPath;

            this.PasswordBoxTitleXPath = passwordBoxTitleXPath;
            // The button text and invalid-input XPaths default to null and are stored as given;
            // unlike the two settings below, the constructor does not replace null here.
            this.OkButtonTextXPath = okButtonTextXPath;
            this.CancellButtonTextXPath = cancellButtonTextXPath;
            this.InvalidInputMessageXPath = invalidInputMessageXPath;

            // With no restrictions passed, a new InputRestrictions is built for each configuration
            // with InputType.Anything, Int32.MaxValue and 0, so configurations do not share it.
            this.InputRestrictions = inputRestrictions ?? new InputRestrictions(InputType.Anything, Int32.MaxValue, 0);
            this.HyperlinkCommand = hyperlinkCommand ?? defaultHyperlinkCommand;
        }

        /// <summary>
        /// The setters have no null check, so assigning null after construction skips the defaults
        /// applied in the constructor.
        /// </summary>
        public string AdditionalMessageBoldStarterXPath { get => additionalMessageBoldStarterXPath; set => additionalMessageBoldStarterXPath = value; }
        public string AdditionalMessageXPath { get => additionalMessageXPath; set => additionalMessageXPath = value; }
        public string CancellButtonTextXPath { get => cancellButtonTextXPath; set => cancellButtonTextXPath = value; }
        public string CaptionXPath { get => captionXPath; set => captionXPath = value; }
        public DelegateCommand HyperlinkCommand { get => hyperlinkCommand; set => hyperlinkCommand = value; }
        public InputRestrictions InputRestrictions { get => inputRestrictions; set => inputRestrictions = value; }
        public string InvalidInputMessageXPath { get => invalidInputMessageXPath; set => invalidInputMessageXPath = value; }
        public string MainMessageHyperlinkXPath { get => mainMessageHyperlinkXPath; set => mainMessageHyperlinkXPath = value; }
        public string MainMessageXPath { get => mainMessageXPath; set => mainMessageXPath = value; }
        public string OkButtonTextXPath { get => okButtonTextXPath; set => okButtonTextXPath = value; }
        public string PasswordBoxTitleXPath { get => passwordBoxTitleXPath; set => passwordBoxTitleXPath = value; }
    }
}
