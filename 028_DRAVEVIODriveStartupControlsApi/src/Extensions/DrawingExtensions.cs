/*
 * Rectangle helpers for trimming edges and finding the centre, plus reflection-based setters. The
 * setters write the private cellBounds and dataGridView fields of
 * DataGridViewCellPaintingEventArgs, so one event args object can be repointed at other bounds or
 * another grid.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace DRAVEVIO.DriveStartup.Controls.Api.Extensions
{
    public static class DrawingExtensions
    {             
        public static Rectangle TrimLeft(this Rectangle rect, int pixels)
        {
            // A pixels value larger than the width gives a rectangle with negative width; nothing
            // here clamps it.
            return Rectangle.FromLTRB(rect.Left + pixels, rect.Top, rect.Right, rect.Bottom);
        }
        public static Rectangle TrimRight(this Rectangle rect, int pixels)
        {
            return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right - pixels, rect.Bottom);
        }

        public static Point Center(this Rectangle rect)
        {
            // Integer division truncates, so a 5-pixel width at X 0 gives centre X 2.
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        public static void SetCellBounds(this DataGridViewCellPaintingEventArgs BasePaintEventArgs, Rectangle bounds)
        {
            Type type = typeof(DataGridViewCellPaintingEventArgs);
            // If the framework has no private field of this name, GetField returns null and the
            // following SetValue throws NullReferenceException.
            FieldInfo field = type.GetField("cellBounds", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(BasePaintEventArgs, bounds);
        }
         
        public static void SetDataGridView(this DataGridViewCellPaintingEventArgs BasePaintEventArgs, DataGridView view)
        {
            Type type = typeof(DataGridViewCellPaintingEventArgs);
            FieldInfo field = type.GetField("dataGridView", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(BasePaintEventArgs, view);
        }
    }
}
