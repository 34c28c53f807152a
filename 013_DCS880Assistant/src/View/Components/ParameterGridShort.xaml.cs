/*
 * Hosts a collection of controls as a WPF dependency property and shows a header row whose "Value"
 * and "Unit" labels come from the localization provider. The constructor gives each instance its
 * own collection, loads the XAML and then fills the header texts. Setting ShowHeaderRow to false
 * deletes every child placed in row 0 of the content grid, so the header elements are removed
 * rather than hidden.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Localization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DCS880_Assistant.View.Components
{
    /// <summary>
    /// Interaktionslogik für ParameterGridShort.xaml
    /// </summary>
    public partial class ParameterGridShort : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// The default collection in this metadata is one object shared by every instance that
        /// never sets the property, which is why the constructor replaces it.
        /// </summary>
        public static readonly DependencyProperty ParametersProperty =
            DependencyProperty.Register(
                "Parameters",
                typeof(ObservableCollection<Control>),
                typeof(ParameterGridShort),
                new FrameworkPropertyMetadata(
                    new ObservableCollection<Control>(),
                    new PropertyChangedCallback(OnParametersChanged)));

        public ObservableCollection<Control> Parameters
        {
            get { return (ObservableCollection<Control>)GetValue(ParametersProperty); }
            set { SetValue(ParametersProperty, value); }
        }

        public static readonly DependencyProperty ShowHeaderRowProperty =
            DependencyProperty.Register(
                "ShowHeaderRow",
                typeof(bool),
                typeof(ParameterGridShort),
                new FrameworkPropertyMetadata(
                    true,
                    new PropertyChangedCallback(OnShowHeaderRowChanged)));

        /// <summary>
        /// Defaults to true; the header elements are the children in row 0 of the root grid.
        /// </summary>
        public bool ShowHeaderRow
        {
            get { return (bool)GetValue(ShowHeaderRowProperty); }
            set { SetValue(ShowHeaderRowProperty, value); }
        }

        #endregion Dependency Properties

        #region Constructor

        public ParameterGridShort()
        {
            // Gives this instance its own collection so items added here do not appear in other
            // grids that kept the shared default.
            SetValue(ParametersProperty, new ObservableCollection<Control>());
            InitializeComponent();
            // Must run after InitializeComponent, because the header text blocks exist only once
            // the XAML is loaded.
            UpdateLanguage();
        }

        #endregion Constructor

        #region Language handling

        public void UpdateLanguage()
        {
            // When no provider is registered the header keeps whatever text the XAML declares.
            LocalizationProvider l = Core.Lib.Utils.FactoryInstanceContainer.Localization;
            if (l != null)
            {
                ActualValueHeaderRow.Text = GetText(l, "Terms", "Value");
                UnitHeaderRow.Text = GetText(l, "Terms", "Unit");
            }
        }

        private string GetText(LocalizationProvider l, params string[] path)
        {
            // Prefixes the keys with this control's scope, so GetText(l, "Terms", "Value")
            // translates the path View, Components, ParameterGridShort, Terms, Value.
            List<string> newPath = new List<string>(new string[] { "View", "Components", "ParameterGridShort" });
            newPath.AddRange(path);
            return l.Translate(newPath.ToArray());
        }

        #endregion Language handling

        private static void OnParametersChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            ParameterGridShort control = (ParameterGridShort)d;
            Grid content = (Grid)control.Content;
            ObservableCollection<Control> newValue = (ObservableCollection<Control>)e.NewValue;
            // Assigns the value the property already holds, so WPF raises no further change for
            // it.
            control.Parameters = newValue;
        }

        private static void OnShowHeaderRowChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            ParameterGridShort control = (ParameterGridShort)d;
            Grid content = (Grid)control.Content;
            bool newValue = (bool)e.NewValue;

            if (!newValue)
            {
                control.ShowHeaderRow = false;

                // Remove all controlls in first row
                var toRemove = content.Children.Cast<UIElement>().Where(child => Grid.GetRow(child) == 0).ToHashSet();

                // The matches are copied into a set first, so removing from Children does not
                // disturb the enumeration that found them.
                foreach (UIElement element in toRemove)
                {
                    content.Children.Remove(element);
                }
            }
            else if (!control.ShowHeaderRow)
            {
                Logger.Instance.Error("The header row can not be shown again once it was removed.");
            }
        }
    }
}
