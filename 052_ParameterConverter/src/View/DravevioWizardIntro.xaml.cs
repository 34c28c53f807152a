/*
 * Code-behind for the wizard's introduction page. After building its XAML tree, it hooks the
 * page's localization resource to the shared event aggregator and preselects the automatic option.
 * Two radio-button handlers record the chosen mode in the static GlobalProperties, where other
 * code can read it.
 */
using System.Windows.Controls;
using System.Windows;
using Core.Lib.Localization;
using Core.Lib.Utils;
using ParameterConverter.Common;
using ParameterConverter.Model;

namespace ParameterConverter.View
{
    /// <summary>
    /// Interaction logic for WizardIntro.xaml
    /// </summary>
    public partial class DravevioWizardIntro : UserControl
    {
        #region Private...

        LocalizationProvider loc;
        #endregion


        #region Constructor…
        // initial loading of code behink fir WizardIntro.xaml
        public DravevioWizardIntro()
        {
            InitializeComponent();
            // The "loc" resource must exist in the XAML resources, and InitializeComponent must
            // run first so that FindResource and the named controls are available.
            loc = (LocalizationProvider)this.FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            // Automatic is the default selection, and the custom option stays available for the
            // user.
            rbAutomatic.IsChecked = true;
            rbCustom.IsEnabled = true;

        }
        #endregion

        #region Public Properties…
        /// <summary>
        /// Static key naming this page, readable without an instance.
        /// </summary>
        public static string KeyText { get { return "Introduction"; } }

        public string HeaderDescription
        {
            get
            {
                return this.Description.Text;
            }
            set
            {
                this.Description.Text = value;
            }
        }

        public string HeaderTitle
        {
            get
            {
                // ToString needs non-null Content, so the title must be set before it is read.
                return this.HeaderLabel.Content.ToString();
            }
            set
            {
                this.HeaderLabel.Content = value;
            }
        }
        #endregion

        #region Private Functions…
        private void rbAutomatic_Checked(object sender, RoutedEventArgs e)
        {
            GlobalProperties.WizardType = "AUTOMATIC";
            GlobalProperties.Automatic = true;
        }

        private void rbCustom_Checked(object sender, RoutedEventArgs e)
        {
            GlobalProperties.WizardType = "WIZARD";
            GlobalProperties.Wizard = true;
            // Each time custom mode is checked, the parameter list is replaced with a new empty
            // one, so any entries collected earlier are dropped.
            GlobalProperties.WizardParameterData = new System.Collections.Generic.List<WizardParameterInfo>();
        }
        #endregion


    }
}
