namespace Dravevio.NextGenAP.Core.Controls
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    ///     We use this control because the one from the toolkit is not so good see for example
    ///     http://stackoverflow.com/questions/2069604/isbusy-waiting-for-the-background-task-to-finish-exception
    /// </summary>
    public class BusyIndicator : ContentControl, IComponentConnector
    {
        #region Static Fields and Constants

        public static DependencyProperty IsBusyProperty;

        public static DependencyProperty ShowBusyMessageProperty;

        public static DependencyProperty ShowAdditionalBusyMessageProperty;

        public static DependencyProperty BusyMessageProperty;

        public static DependencyProperty AdditionalBusyMessageProperty;

        public static DependencyProperty IsProgressInfiniteProperty;

        public static DependencyProperty ProgressProperty;

        #endregion

        #region Fields

        private bool _contentLoaded;

        #endregion

        #region Constructors and Destructors

        static BusyIndicator()
        {
            IsBusyProperty = DependencyProperty.Register("IsBusy", typeof (bool), typeof (BusyIndicator));
            ProgressProperty = DependencyProperty.Register("Progress", typeof (double), typeof (BusyIndicator), new PropertyMetadata(0.0));
            ShowAdditionalBusyMessageProperty = DependencyProperty.Register("ShowAdditionalBusyMessage", typeof (bool), typeof (BusyIndicator), new PropertyMetadata(false));
            ShowBusyMessageProperty = DependencyProperty.Register("ShowBusyMessage", typeof (bool), typeof (BusyIndicator), new PropertyMetadata(true));
            BusyMessageProperty = DependencyProperty.Register("BusyMessage", typeof (string), typeof (BusyIndicator), new PropertyMetadata("Busy..."));
            IsProgressInfiniteProperty = DependencyProperty.Register("IsProgressInfinite", typeof (bool), typeof (BusyIndicator), new PropertyMetadata(true));
            AdditionalBusyMessageProperty = DependencyProperty.Register("AdditionalBusyMessage", typeof (string), typeof (BusyIndicator), new PropertyMetadata(null));
        }

        public BusyIndicator()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public string AdditionalBusyMessage
        {
            get
            {
                return (string) GetValue(AdditionalBusyMessageProperty);
            }
            set
            {
                SetValue(AdditionalBusyMessageProperty, value);
            }
        }

        public bool IsBusy
        {
            get
            {
                return (bool) GetValue(IsBusyProperty);
            }
            set
            {
                SetValue(IsBusyProperty, value);
            }
        }

        public bool IsProgressInfinite
        {
            get
            {
                return (bool) GetValue(IsProgressInfiniteProperty);
            }
            set
            {
                SetValue(IsProgressInfiniteProperty, value);
            }
        }

        public double Progress
        {
            get
            {
                return (double) GetValue(ProgressProperty);
            }
            set
            {
                SetValue(ProgressProperty, value);
            }
        }

        public bool ShowBusyMessage
        {
            get
            {
                return (bool) GetValue(ShowBusyMessageProperty);
            }
            set
            {
                SetValue(ShowBusyMessageProperty, value);
            }
        }

        public bool ShowAdditionalBusyMessage
        {
            get
            {
                return (bool) GetValue(ShowAdditionalBusyMessageProperty);
            }
            set
            {
                SetValue(ShowAdditionalBusyMessageProperty, value);
            }
        }

        public string BusyMessage
        {
            get
            {
                return (string) GetValue(BusyMessageProperty);
            }
            set
            {
                SetValue(BusyMessageProperty, value);
            }
        }

        #endregion

        #region Public Methods and Operators

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            var resourceLocater = new System.Uri("/NextGenAP.Core;component/controls/busyindicator.xaml", System.UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        #endregion

        #region Explicit Interface Methods

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }

        #endregion
    }
}
