/*
 * Shows one drive parameter and colors its value box light red when the value differs from a
 * second, compared parameter, or light green when the two match. Only for text-list parameters
 * does the constructor set the first color and subscribe to both parameters, so later value
 * changes recolor the box on the control's dispatcher. Dispose removes those subscriptions. The
 * help action opens help for this parameter's group and index on the given page.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace DCS880_Assistant.View.Components
{

    public sealed partial class FieldExciterTypeShort : UserControl, IDisposable
    {
        private readonly SolidColorBrush _errorColor = new SolidColorBrush(Color.FromRgb(255, 200, 200));
        private string _page;
        private ParameterViewModel _comparedToParameterRef;

        public FieldExciterTypeShort(ParameterViewModel viewModel, string page, ParameterViewModel comparedToParameter)
        {
            _page = page;
            _comparedToParameterRef = comparedToParameter;

            // Must run before UpdateColor, which writes to ValueTextBox.
            InitializeComponent();

            // Set before UpdateColor, because it reads the value from DataContext.
            DataContext = viewModel;

            if (viewModel.Type == DriveParameterType.TextList)
            {
                UpdateColor();
                viewModel.PropertyChanged += ViewModelOnPropertyChanged;
                comparedToParameter.PropertyChanged += ViewModelOnPropertyChanged;
                return;
            }

            var logger = Logger.Instance;
            logger.Warn($"Idx: {viewModel.Index}, Grp: {viewModel.Group}: _comparedToParameterRef is null.");
        }

        public void Dispose()
        {
            // Removing a handler that was never added does nothing, so this also works for
            // non-text-list parameters.
            var viewModel = (ParameterViewModel)DataContext;
            viewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            // When a reference was given, Dispose unsubscribes from it so
            // that parameter does not keep this control alive.
            if (_comparedToParameterRef != null)
                _comparedToParameterRef.PropertyChanged -= ViewModelOnPropertyChanged;
        }

        private void UpdateColor()
        {
            Brush fg;
            if (((ParameterViewModel)DataContext).Value != _comparedToParameterRef.Value)
            {
                fg = _errorColor;
            }
            else
            {
                fg = Brushes.LightGreen;
            }

            ValueTextBox.Background = fg;
        }

        private void ViewModelOnPropertyChanged(object c, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Queued on the control's dispatcher, because a WPF control may only be changed on
                // the thread that owns it.
                Dispatcher.BeginInvoke(new Action(UpdateColor));
            }
        }

        private void ShowHelp(object sender, RoutedEventArgs args)
        {
            var viewModel = (ParameterViewModel)DataContext;
            // For group 20 and index 5, the help key is "20.5".
            var text = $"{viewModel.Group}.{viewModel.Index}";
            AssistantExtensions.ShowHelp(_page, text);
        }
    }
}
