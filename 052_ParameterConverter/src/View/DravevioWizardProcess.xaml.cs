/*
 * Code-behind for the wizard's conversion page, which wires localization like the introduction
 * page. It creates a progress bar at zero, adds it to grid1 and publishes it through a static
 * property, so other code can update it without a reference to the page. Building the page also
 * turns off the wizard's back and next navigation through GlobalProperties.
 */
using Core.Lib.Localization;
using Core.Lib.Utils;
using System.Windows.Controls;
using ParameterConverter.Common;
namespace ParameterConverter.View
{
    /// <summary>
    /// Interaction logic for WizardProcess.xaml
    /// </summary>
    public partial class DravevioWizardProcess : UserControl
    {
        #region Private

        private static ProgressBar ConversionProgressBar;
        LocalizationProvider loc;



        #endregion
               
        #region Constructor...

          /// <summary>
          /// Each newly built page replaces this shared reference, so callers reach only the most
          /// recently created bar.
          /// </summary>
          public static ProgressBar ConversionProgressBar1
        {
            get { return ConversionProgressBar; }
            set { ConversionProgressBar = value; }
        }

        public DravevioWizardProcess()
        {
            InitializeComponent();
            loc = (LocalizationProvider)this.FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            
            lock (new object())
            {
                ConversionProgressBar1 = new ProgressBar();
                ConversionProgressBar1.Value = 0;
                grid1.Children.Add(ConversionProgressBar1);

            }

            // Clearing both flags keeps the user on this page until other code sets them again.
            GlobalProperties.IsEnableBack = false;
            GlobalProperties.IsEnableNext = false;
        }
        #endregion

        #region Public Properties…
        public static string KeyText { get { return " Conversion Process"; } }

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
                return this.Title.Content.ToString();
            }
            set
            {
                this.Title.Content = value;
            }
       }
#endregion
    }
}
