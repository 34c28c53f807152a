#pragma warning disable 1591


namespace DCS880_Assistant.View.Components {
    
    
    /// <summary>
    /// FieldExciterType
    /// </summary>
    public sealed class FieldExciterType : System.Windows.Controls.UserControl, System.IDisposable, System.Windows.Markup.IComponentConnector {
        private readonly System.Windows.Media.SolidColorBrush editedBackgroundColor;

        private string page;

        private Core.Lib.BaseClass.ParameterViewModel comparedTo;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Internal", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Grid Panel;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Internal", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock IndexTextBlock;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Internal", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock NameTextBlock;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Internal", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBox ValueTextBox;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Internal", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button HelpButton;

        private bool _contentLoaded;

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
        public FieldExciterType(Core.Lib.BaseClass.ParameterViewModel viewModel, string page, Core.Lib.BaseClass.ParameterViewModel comparedToParameter)
        {
            this.editedBackgroundColor = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromRgb(255, 200, 200));
            this.page = page;
            this.comparedTo = comparedToParameter;
            InitializeComponent();
            this.DataContext = viewModel;
            if (viewModel.Type == Core.Lib.BaseClass.DriveParameterType.TextList)
            {
                this.UpdateColor();
                viewModel.PropertyChanged += ViewModelPropertyChanged;
                comparedToParameter.PropertyChanged += ViewModelPropertyChanged;
            }
            else
            {
                Core.Lib.BaseClass.Logger.Instance.Warn(
                    string.Format(Properties.Resources.UnexpectedParameterType, viewModel.Group,
                        viewModel.Index));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
        public void Dispose()
        {
            ((Core.Lib.BaseClass.ParameterViewModel)this.DataContext).PropertyChanged -= ViewModelPropertyChanged;
            if (comparedTo != null)
                comparedTo.PropertyChanged -= ViewModelPropertyChanged;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
        private void UpdateColor()
        {
            System.Windows.Media.Brush brush = null;
            if (((Core.Lib.BaseClass.ParameterViewModel)this.DataContext).Value != comparedTo.Value)
            {
                brush = this.editedBackgroundColor;
            }
            else
            {
                brush = System.Windows.Media.Brushes.LightGreen;
            }
            this.ValueTextBox.Background = brush;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                this.Dispatcher.BeginInvoke(new System.Action(this.UpdateColor));
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
        private void ShowHelp(object sender, System.Windows.RoutedEventArgs args)
        {
            var param = (Core.Lib.BaseClass.ParameterViewModel)this.DataContext;
            var address = string.Format(Properties.Resources.P0P1, param.Group, param.Index);
            AssistantExtensions.ShowHelp(page, address);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/DCS_BasicAssistant;component/view/components/fieldexcitertype.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\View\Components\FieldExciterType.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Panel = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.IndexTextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.NameTextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.ValueTextBox = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.HelpButton = ((System.Windows.Controls.Button)(target));
            
            #line 97 "..\..\..\..\..\View\Components\FieldExciterType.xaml"
            this.HelpButton.Click += this.ShowHelp;
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
