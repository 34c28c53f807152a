/*
 * Holds one grid column's name, visibility and width settings; equality and hashing use only
 * Width, ColumnName and Visibility, so columns differing only in CustomWidth or MinWidth compare
 * equal.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Core.Modules.ParameterBrowser.Views
{
    public class GridColumnDetails
    {
        #region Properties

        public string ColumnName { get; set; }

        public Visibility Visibility { get; set; }

        public double Width { get; set; }

        public double CustomWidth { get; set; }

        public double MinWidth { get; set; }

        #endregion

        #region Comparison Methods

        public override bool Equals(object obj)
        {
            GridColumnDetails clientGridColumn1 = obj as GridColumnDetails;

            if (clientGridColumn1 == null)
                return false;

            // Width is compared exactly as a double, so 100.0 and 100.0000001 are unequal.
            if (this.Width == clientGridColumn1.Width &&
                this.ColumnName == clientGridColumn1.ColumnName &&
                this.Visibility == clientGridColumn1.Visibility)
                return true;

            return false;
        }
        public override int GetHashCode()
        {
            // XOR of the same three fields Equals checks keeps equal objects hashing alike;
            // ColumnName must be non-null here.
            return this.Width.GetHashCode() ^ this.ColumnName.GetHashCode() ^ this.Visibility.GetHashCode();
        }
        #endregion
    }
}
