/*
 * Builds the new-project dialog in code rather than XAML, as a stacked panel. Its inputs bind
 * two-way to the view model, which serves as DataContext. OK asks the model to accept, and Cancel
 * closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;

namespace DRAVEVIO.DriveStartup.WpfControls
{
    /// <summary>The new-project window: name, location, own folder and package; OK accepts the model.</summary>
    public class NewProjectWindow : Window
    {
        public NewProjectWindow(NewProjectWindowViewModel model)
        {
            Model = model;
            DataContext = model;
            Title = "New project";
            Width = 420;
            // The width stays at 420 and the height follows the panel's content.
            SizeToContent = SizeToContent.Height;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(Bound(new TextBox(), TextBox.TextProperty, nameof(model.ProjectName)));
            panel.Children.Add(Bound(new TextBox(), TextBox.TextProperty, nameof(model.ProjectLocation)));
            panel.Children.Add(Bound(new CheckBox { Content = "Create a folder for the project" }, CheckBox.IsCheckedProperty, nameof(model.CreateDirectoryForProject)));
            // Each package is shown by its Version property.
            var packages = new ComboBox { ItemsSource = model.Packages, DisplayMemberPath = "Version" };
            panel.Children.Add(Bound(packages, ComboBox.SelectedItemProperty, nameof(model.SelectedPackage)));
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (s, e) =>
            {
                // When Accept returns false the window stays open. Setting DialogResult to true
                // closes the window when it was shown with ShowDialog.
                if (model.Accept())
                    DialogResult = true;
            };
            panel.Children.Add(ok);
            // IsCancel lets both Escape and a click close the window without accepting.
            panel.Children.Add(new Button { Content = "Cancel", IsCancel = true });
            Content = panel;
        }

        public NewProjectWindowViewModel Model { get; }

        private static FrameworkElement Bound(FrameworkElement element, DependencyProperty property, string path)
        {
            // The path is resolved against the window's DataContext, which is the model.
            element.SetBinding(property, new Binding(path) { Mode = BindingMode.TwoWay });
            return element;
        }
    }
}
