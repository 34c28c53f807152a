#pragma warning disable 1591

namespace DCS880_Assistant.View.Components {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// AnalogInput
    /// </summary>
    public sealed class AnalogInput : System.Windows.Controls.UserControl, System.IDisposable, System.Windows.Markup.IComponentConnector {
        
        
        #line 25 "..\..\..\..\View\Components\AnalogInput.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock Value;
        
        #line default
        #line hidden
        
        
        #line 28 "..\..\..\..\View\Components\AnalogInput.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock PlusPin;
        
        #line default
        #line hidden
        
        
        #line 29 "..\..\..\..\View\Components\AnalogInput.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock MinusPin;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\..\View\Components\AnalogInput.xaml"
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock AttachedParameter;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// AnalogInput
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AnalogInput(DCS880_Assistant.ViewModel.IOParameter viewModel, int listIndex) {
            InitializeComponent();
            DataContext = viewModel;
            if (viewModel.ConnectorPins.Count != 2) {
                AttachedParameter.Text = GetText(5910);
                return;
            }
            Core.Lib.BaseClass.ParameterViewModel status = viewModel.StatusParameter;
            Value.Text = string.Format(GetText(3614), status.Value, status.Unit);
            if (viewModel.Id == null) {
                PlusPin.Text = string.Format(GetText(6068), viewModel.ConnectorPins[0]);
                MinusPin.Text = string.Format(GetText(6084), viewModel.ConnectorPins[1]);
            }
            else {
                PlusPin.Text = string.Format(GetText(6022), viewModel.ConnectorPins[0], viewModel.Id);
                MinusPin.Text = string.Format(GetText(6048), viewModel.ConnectorPins[1], viewModel.Id);
            }
            Core.Lib.BaseClass.ParameterViewModel attached = System.Linq.Enumerable.FirstOrDefault<Core.Lib.BaseClass.ParameterViewModel>(viewModel.AttachedParameters);
            if (attached == null) {
                AttachedParameter.Text = GetText(6148);
            }
            else {
                AttachedParameter.Text = string.Format(GetText(6094), attached.Group, attached.Index, attached.Name, System.Linq.Enumerable.Count<Core.Lib.BaseClass.ParameterViewModel>(viewModel.AttachedParameters) > 1 ? GetText(6138) : "");
            }
            AssistantExtensions.SetRowBackground(this, listIndex);
            viewModel.StatusParameter.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnStatusParameterChanged);
        }
        
        /// <summary>
        /// Dispose
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose() {
            ((DCS880_Assistant.ViewModel.IOParameter)DataContext).StatusParameter.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnStatusParameterChanged);
            ((DCS880_Assistant.ViewModel.IOParameter)DataContext).Dispose();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStatusParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            Dispatcher.BeginInvoke(new System.Action(UpdateValue), System.Array.Empty<object>());
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(GetText(6154), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId){
                case 1:
                Value = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 2:
                PlusPin = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 3:
                MinusPin = ((System.Windows.Controls.TextBlock)(target));
                return;
                case 4:
                AttachedParameter = ((System.Windows.Controls.TextBlock)(target));
                return;
            }
            _contentLoaded = true;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateValue() {
            Core.Lib.BaseClass.ParameterViewModel status = ((DCS880_Assistant.ViewModel.IOParameter)DataContext).StatusParameter;
            Value.Text = string.Format(GetText(3614), status.Value, status.Unit);
        }
        
        private static string GetText(int id) {
            return (string)CfnrpP1oLEoLSbysEJ.K4bcRy2wpwXVsjF6lE.vtyGKnutNj(id);
        }
    }
}

#pragma warning restore 1591
