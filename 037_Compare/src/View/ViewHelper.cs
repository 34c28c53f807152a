using System.Windows.Controls;
using System.Windows.Data;

namespace Compare.View
{
    /// <summary>
    /// Fills the compare view's two drive boxes (source and target) with the drives its view model offers.
    /// </summary>
    internal static class ViewHelper
    {
        /// <summary>Called before the view's content stands, so the boxes are bound once the view is loaded.</summary>
        public static void SetComboBoxItems(UserControl view)
        {
            view.Loaded += (s, e) =>
            {
                foreach (var name in new[] { "MasterDrive", "SlaveDrive" })
                {
                    if (view.FindName(name) is ComboBox box && box.ItemsSource == null)
                    {
                        box.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Drives"));
                    }
                }
            };
        }
    }
}
