using Core.Lib.Constants;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ResourceLocator = btFy13pd5uf4WC4h18;

namespace MacroModule.View
{
    /// <summary>
    /// Interaction logic for MacroView.xaml
    /// </summary>
    public partial class MacroView : UserControl, IView, IComponentConnector
    {
        private bool _contentLoaded;

        public MacroView()
        {
            InitializeInstance(this);
            InitializeComponent();

            IsActive = true;
        }

        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        public bool IsActive { get; set; } = false;

        public string ModuleName { get; set; }

        public Func<object> ReconnectDataSource { get; set; }

        public UserControl ToUserControl() => this;

        public Func<object> Dispose { get; set; }

        public bool HasFocus { get; set; }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri((string)ResourceLocator.kgbOBx7BanbFa22Hp9.ol99ukmDA(2596), System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }

        object IView.DataContext
        {
            get => this.DataContext;
            set => this.DataContext = value;
        }
    }
}
