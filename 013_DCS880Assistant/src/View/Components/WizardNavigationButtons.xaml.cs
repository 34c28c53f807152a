using Core.Lib.Utils;
using DCS880_Assistant.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DCS880_Assistant.View.Components
{
    /// <summary>
    /// buttons that can be handled by any wizard-like view
    /// </summary>
    public partial class WizardNavigationButtons : UserControl
    {
        #region public

        /// <summary>
        /// labels of the navigation buttons
        /// </summary>
        public enum ButtonLabel
        {
            /// <summary>
            /// cancel
            /// </summary>
            Cancel = 0,

            /// <summary>
            /// close
            /// </summary>
            Close = 1,

            /// <summary>
            /// next
            /// </summary>
            Next = 2,

            /// <summary>
            /// finish
            /// </summary>
            Finish = 3,
        }
        /// <summary>
        /// The validate callback rejects any number that is not a defined ButtonLabel member, so
        /// SetValue with such a value throws and the control only ever holds Cancel, Close, Next or
        /// Finish.
        /// </summary>
        public static readonly DependencyProperty CancelButtonLabelProperty
            = DependencyProperty.Register(
                "CancelButtonLabel",
                typeof(ButtonLabel),
                typeof(WizardNavigationButtons),
                new FrameworkPropertyMetadata(ButtonLabel.Cancel, OnCancelButtonLabelChanged),
                cb => Enum.IsDefined(typeof(ButtonLabel), cb));

        /// <summary>
        /// navigation commands
        /// </summary>
        public static readonly DependencyProperty CommandsProperty
            = DependencyProperty.Register(
                "Commands",
                typeof(NavigationCommands),
                typeof(WizardNavigationButtons),
                new FrameworkPropertyMetadata(default(NavigationCommands), OnCommandsChanged));


        /// <summary>
        /// labels of the next button
        /// </summary>
        public static readonly DependencyProperty NextButtonLabelProperty
            = DependencyProperty.Register(
                "NextButtonLabel",
                typeof(ButtonLabel),
                typeof(WizardNavigationButtons),
                new FrameworkPropertyMetadata(ButtonLabel.Next, OnNextButtonLabelChanged),
                cb => Enum.IsDefined(typeof(ButtonLabel), cb));

        /// <summary>
        /// creates the control and sets the localized button labels
        /// </summary>
        public WizardNavigationButtons()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the button fields exist only once the
            // XAML has loaded. At this point the labels still hold their defaults, Next and
            // Cancel.
            UpdateLanguage();
        }

        /// <summary>
        /// labels of the cancel button
        /// </summary>
        public ButtonLabel CancelButtonLabel
        {
            get { return (ButtonLabel)GetValue(CancelButtonLabelProperty); }
            set { SetValue(CancelButtonLabelProperty, value); }
        }

        /// <summary>
        /// navigation commands
        /// </summary>
        public NavigationCommands Commands
        {
            get { return (NavigationCommands)GetValue(CommandsProperty); }
            set { SetValue(CommandsProperty, value); }
        }

        /// <summary>
        /// labels of the next button
        /// </summary>
        public ButtonLabel NextButtonLabel
        {
            get { return (ButtonLabel)GetValue(NextButtonLabelProperty); }
            set { SetValue(NextButtonLabelProperty, value); }
        }

        /// <summary>
        /// called when the user selects another language
        /// </summary>
        public void UpdateLanguage()
        {
            //change button labels
            var lp = FactoryInstanceContainer.Localization;
            // Without a localization provider, the buttons keep whatever content the XAML gave
            // them. Nothing calls this again by itself, so a later language change needs another
            // explicit call.
            if (lp == null)
                return;
            // The enum member name is the localization key, e.g. NextButtonLabel = Finish looks up
            // "Finish". Renaming a member therefore changes which text is shown.
            NextButton.Content = lp.Translate(NextButtonLabel.ToString());
            BackButton.Content = lp.Translate("Back");
            CancelButton.Content = lp.Translate(CancelButtonLabel.ToString());
        }
        #endregion
        #region private
        /// <summary>
        /// called when the value of the cancel button label was changed
        /// </summary>
        private static void OnCancelButtonLabelChanged(object c, DependencyPropertyChangedEventArgs e)
        {
            var cntr = (WizardNavigationButtons)c;
            var lbl = (ButtonLabel)e.NewValue;
            cntr.CancelButtonLabel = lbl;
            // The provider is read on each change rather than cached, so a label change uses the
            // language that is current at that moment.
            var lp = FactoryInstanceContainer.Localization;
            if (lp == null)
                return;
            // Only the cancel button is refreshed here; the back and next buttons keep their
            // current text.
            cntr.CancelButton.Content = lp.Translate(lbl.ToString());
        }

        /// <summary>
        /// called when the command property was changed
        /// </summary>
        private static void OnCommandsChanged(object c, DependencyPropertyChangedEventArgs e)
        {
            var cont = (WizardNavigationButtons)c;
            var ctx = (NavigationCommands)e.NewValue;
            cont.Commands = ctx;
        }

        /// <summary>
        /// called when the next button content was changed
        /// </summary>
        private static void OnNextButtonLabelChanged(object c, DependencyPropertyChangedEventArgs e)
        {
            //update the button
            var cntr = (WizardNavigationButtons)c;
            // NewValue has already passed the validate callback, so this cast always yields a
            // defined member.
            var lbl = (ButtonLabel)e.NewValue;
            cntr.NextButtonLabel = lbl;
            var lp = FactoryInstanceContainer.Localization;
            if (lp == null)
                return;
            // Lets a screen switch between Next and Finish through a binding without calling
            // UpdateLanguage.
            cntr.NextButton.Content = lp.Translate(lbl.ToString());
        }
        #endregion
    }
}
