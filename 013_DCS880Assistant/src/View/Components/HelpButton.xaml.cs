/*
 * Button that opens help for the page held in its Step dependency property, which defaults to an
 * empty string and can be set or bound in XAML.
 */
namespace DCS880_Assistant.View.Components
{
    using System.Windows;


    /// <summary>
    /// Interaction logic for HelpButton.xaml
    /// </summary>
    public partial class HelpButton
    {
        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register(
                "Step",
                typeof(string),
                typeof(HelpButton),
                new FrameworkPropertyMetadata(string.Empty, StepPropertyChanged));

        public HelpButton()
        {
            this.InitializeComponent();
        }

        public string Step
        {
            get { return (string)this.GetValue(StepProperty); }
            set { this.SetValue(StepProperty, value); }
        }

        private static void StepPropertyChanged(object o, DependencyPropertyChangedEventArgs e)
        {
            ((HelpButton)o).Step = (string)e.NewValue;
        }

        private void ShowHelp(object sender, RoutedEventArgs args)
        {
            // Step is passed as the page and the step argument is null, so help opens at page
            // level rather than at a specific parameter.
            AssistantExtensions.ShowHelp(this.Step, null);
        }
    }
}
