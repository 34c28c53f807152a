using System.Timers;
using System.Windows;
using System.Windows.Controls.Primitives;
using DRAVEVIO.CommonUX.Controls.Window;

namespace DRAVEVIO.CommonUX.Windows.SplashDialog
{
    public partial class SplashDialog
    {
        #region Dependency Properties

        public static readonly DependencyProperty ProductNameAndVersionLabelProperty =
            DependencyProperty.Register("ProductNameAndVersionLabel", typeof(string), typeof(SplashDialog));

        public static readonly DependencyProperty ProductNameLabelProperty =
            DependencyProperty.Register("ProductNameLabel", typeof(string), typeof(SplashDialog));

        public static readonly DependencyProperty ProductSiteLabelProperty =
            DependencyProperty.Register("ProductSiteLabel", typeof(string), typeof(SplashDialog));

        public static readonly DependencyProperty CopyrightTextProperty =
            DependencyProperty.Register("CopyrightText", typeof(string), typeof(SplashDialog));

        #endregion

        #region Public Properties

        public string ProductNameAndVersionLabel
        {
            get => (string)GetValue(ProductNameAndVersionLabelProperty);
            set => SetValue(ProductNameAndVersionLabelProperty, value);
        }

        public string ProductNameLabel
        {
            get => (string)GetValue(ProductNameLabelProperty);
            set => SetValue(ProductNameLabelProperty, value);
        }

        public string ProductSiteLabel
        {
            get => (string)GetValue(ProductSiteLabelProperty);
            set => SetValue(ProductSiteLabelProperty, value);
        }

        public string CopyrightText
        {
            get => (string)GetValue(CopyrightTextProperty);
            set => SetValue(CopyrightTextProperty, value);
        }

        #endregion

        #region Constructors

        public SplashDialog()
        {
            InitializeComponent();
            // PreviewKeyDown tunnels from the window downward, so Escape reaches this handler
            // before any focused child control can mark it handled.
            PreviewKeyDown += HandleEsc;
        }

        #endregion



        private void HandleEsc(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Other keys are neither acted on nor marked handled, so they continue on to child
            // controls as usual.
            if (e.Key == System.Windows.Input.Key.Escape)

                this.Close();
        }
    }
}
