#pragma warning disable 1591

namespace DCS880_Assistant.View.Pages {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    public class _4_ArmatureCurrentController : UserControlView, System.Windows.Markup.IComponentConnector {
        
        private DCS880_Assistant.ViewModel.Pages._4_ArmatureCurrentController viewModel;

        public _4_ArmatureCurrentController(DCS880_Assistant.ViewModel.Pages._4_ArmatureCurrentController viewModel) : base(viewModel.Assistant) {
            this.viewModel = viewModel;
            this.DataContext = viewModel;
            this.InitializeComponent();
            viewModel.AutotuningFinished += viewModel_AutotuningFinished;
            this.UpdateLanguage();
        }

        
        #line 71 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.DockPanel Navigation;
        
        #line default
        #line hidden
        
        
        #line 96 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal DCS880_Assistant.View.Components.CommissioningStepBox CommissioningSteps;
        
        #line default
        #line hidden
        
        
        #line 108 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.GroupBox GeneralParameters;
        
        #line default
        #line hidden
        
        
        #line 116 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.GroupBox Autotuning;
        
        #line default
        #line hidden
        
        
        #line 122 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.TextBlock AutotuningLabel;
        
        #line default
        #line hidden
        
        
        #line 131 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.Button AutotuningButton;
        
        #line default
        #line hidden
        
        
        #line 136 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.ProgressBar AutotuningProgressBar;
        
        #line default
        #line hidden
        
        
        #line 144 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.Button AutotuningHelpButton;
        
        #line default
        #line hidden
        
        
        #line 149 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.TextBlock WarningLabel;
        
        #line default
        #line hidden
        
        
        #line 153 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.TextBox WarningTextfield;
        
        #line default
        #line hidden
        
        
        #line 157 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.Button WarningHelpButton;
        
        #line default
        #line hidden
        
        
        #line 165 "..\..\..\..\View\Pages\4_ArmatureCurrentController.xaml"
        internal System.Windows.Controls.GroupBox ChangedParameters;
        
        #line default
        #line hidden
        private bool _contentLoaded;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateLanguage() {
            this.GeneralParameters.Header = this.Localize("Assistant.Common", "GeneralParameters");
            this.Autotuning.Header = this.Localize("Assistant.Common", "Autotuning");
            this.ChangedParameters.Header = this.Localize("Assistant.Common", "ChangedParameters");
            this.AutotuningLabel.Text = this.Localize("Autotuning", "Autotuning");
            this.AutotuningButton.Content = this.Localize("Autotuning", "Go");
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void viewModel_AutotuningFinished(object o, DCS880_Assistant.ViewModel.BoolEventArgs e) {
            this.AutotuningProgressBar.IsIndeterminate = false;
            if ((e.IsSuccess)) {
                this.AutotuningProgressBar.Value = 100;
            }
            this.CommissioningSteps.StepCompleted = e.IsSuccess;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string Localize(params string[] path) {
            System.Collections.Generic.List<string> completePath = new System.Collections.Generic.List<string>(new string[] {
                        "Assistant",
                        "Pages",
                        "_4_ArmatureCurrentController"});
            completePath.AddRange(path);
            return Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(((string[])(completePath.ToArray())));
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AutotuningHelpButton_Click(object sender, RoutedEventArgs e) {
            this.viewModel.ShowAutotuningHelp();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WarningHelpButton_Click(object sender, RoutedEventArgs e) {
            this.viewModel.ShowAutotuningWarningHelp();
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AutotuningButton_Click(object sender, RoutedEventArgs e) {
            if (!(this.viewModel.StartAutotuning())) {
                return;
            }
            Core.Lib.BaseClass.ParameterViewModel bindSource = this.viewModel.AutotuningProgressParameter;
            if ((bindSource == null)) {
                this.AutotuningProgressBar.IsIndeterminate = true;
                return;
            }
            System.Windows.Data.Binding bind = new System.Windows.Data.Binding("ProgressValue");
            bind.Source = bindSource;
            bind.Mode = System.Windows.Data.BindingMode.OneWay;
            global::System.Windows.Data.BindingOperations.SetBinding(this.AutotuningProgressBar, System.Windows.Controls.Primitives.RangeBase.ValueProperty, bind);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/DCS880_Assistant;component/view/pages/4_armaturecurrentcontroller.xaml", System.UriKind.Relative);
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
                case 1:
                    this.Navigation = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 2:
                    this.CommissioningSteps = ((DCS880_Assistant.View.Components.CommissioningStepBox)(target));
                    return;
                case 3:
                    this.GeneralParameters = ((System.Windows.Controls.GroupBox)(target));
                    return;
                case 4:
                    this.Autotuning = ((System.Windows.Controls.GroupBox)(target));
                    return;
                case 5:
                    this.AutotuningLabel = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 6:
                    this.AutotuningButton = ((System.Windows.Controls.Button)(target));
                    this.AutotuningButton.Click += new System.Windows.RoutedEventHandler(this.AutotuningButton_Click);
                    return;
                case 7:
                    this.AutotuningProgressBar = ((System.Windows.Controls.ProgressBar)(target));
                    return;
                case 8:
                    this.AutotuningHelpButton = ((System.Windows.Controls.Button)(target));
                    this.AutotuningHelpButton.Click += new System.Windows.RoutedEventHandler(this.AutotuningHelpButton_Click);
                    return;
                case 9:
                    this.WarningLabel = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 10:
                    this.WarningTextfield = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 11:
                    this.WarningHelpButton = ((System.Windows.Controls.Button)(target));
                    this.WarningHelpButton.Click += new System.Windows.RoutedEventHandler(this.WarningHelpButton_Click);
                    return;
                case 12:
                    this.ChangedParameters = ((System.Windows.Controls.GroupBox)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
