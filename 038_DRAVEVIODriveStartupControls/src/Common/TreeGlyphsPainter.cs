/*
 * Paints the dotted connector lines and the expand/collapse glyph for one tree grid row. A caller
 * sets Node, Grid, Graphics and Bounds through their internal setters before calling Paint, which
 * reads all four. Every line is placed relative to a tree-parts column one Grid.Indent wide,
 * shifted right by one indent per level below the first. Ancestor lines are drawn one indent
 * further left per step up the parent chain. Subclasses supply the glyph's preferred size and how
 * it is drawn.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public abstract class TreeGlyphsPainter
    {
        /// <summary>
        /// Gets the node to paint.
        /// </summary>
        /// <value>The node.</value>
        public virtual TreeGridViewNode Node { get; internal set; }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        /// <value>The grid.</value>
        public virtual TreeGridView Grid { get; internal set; }

        /// <summary>
        /// Gets the graphics.
        /// </summary>
        /// <value>The graphics.</value>
        public virtual Graphics Graphics { get; internal set; }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        /// <value>The bounds.</value>
        public virtual Rectangle Bounds { get; internal set; }


        protected TreeGlyphsPainter()
        {
        }


        /// <summary>
        /// Render the tree lines and the plus/minus glyph.
        /// </summary>
        public virtual void Paint()
        {
            // Lines need both ShowLines and IndentLeaves. The glyph is checked separately, so it
            // can appear without lines.
            if (Grid.ShowLines && Grid.IndentLeaves)
            {
                PaintLines();
            }
            if (Grid.ShowPlusMinus && Node.IsExpandable)
            {
                PaintPlusMinus();
            }
        }

        private void PaintLines()
        {
            // Level-1 nodes get no lines at all unless ShowRootLines is on.
            if (Node.Level == 1 && !Grid.ShowRootLines)
                return;

            Rectangle treeRect = TreePartsRectangle();
            // The pen is disposed in the finally block, so an exception while drawing does not
            // leak it.
            Pen plmPen = new Pen(SystemBrushes.ControlDark, 1);
            plmPen.DashStyle = DashStyle.Dot;
            try
            {
                // The upward half links this row to the row above. It is skipped for nodes whose
                // parent is the root.
                if (!Node.Parent.IsRoot)
                {
                    DrawVerticalUpLine(plmPen, treeRect);
                }
                // A last sibling has no downward half, so its connector ends at the horizontal
                // stub instead of continuing to the next row.
                if (!Node.IsLastSibling)
                {
                    DrawVerticalDownLine(plmPen, treeRect);
                }
                DrawHorizontalLine(plmPen, treeRect);
                DrawParentLines(plmPen, treeRect);
            }
            finally
            {
                if (plmPen != null)
                    plmPen.Dispose();
            }
        }

        private void DrawParentLines(Pen p, Rectangle treeRect)
        {
            // The walk starts at the parent, one indent left of this node's own connector column,
            // and moves one indent further left for each ancestor.
            TreeGridViewNode tnode = Node.Parent;
            Point center = treeRect.Center();
            int x = center.X - Grid.Indent;

            // The loop ends at the node without a parent. With ShowRootLines off, it also stops
            // once it reaches an ancestor whose parent is the root.
            while (tnode.Parent != null)
            {
                if (tnode.Parent.IsRoot && !Grid.ShowRootLines)
                    break;

                // An ancestor that is not a last sibling still has siblings further down, so its
                // vertical line passes through the full height of this row.
                if (tnode.HasChildren && !tnode.IsLastSibling)
                {
                    Graphics.DrawLine(p, x, Bounds.Top, x, Bounds.Bottom);
                }
                tnode = tnode.Parent;
                x -= Grid.Indent;
            }
        }

        private void DrawHorizontalLine(Pen p, Rectangle plmRect)
        {
            Point center = plmRect.Center();
            Graphics.DrawLine(p, center.X, center.Y, plmRect.Right, center.Y);
        }

        private void DrawVerticalDownLine(Pen p, Rectangle plmRect)
        {
            Point center = plmRect.Center();
            Graphics.DrawLine(p, center.X, center.Y, center.X, plmRect.Bottom);
        }

        private void DrawVerticalUpLine(Pen p, Rectangle plmRect)
        {
            Point center = plmRect.Center();
            Graphics.DrawLine(p, center.X, plmRect.Top, center.X, center.Y);
        }

        private void PaintPlusMinus()
        {
            Rectangle rect = PlusMinusRectangle();
            DrawPlusMinus(rect);
        }

        private Rectangle PlusMinusRectangle()
        {
            return GetPlusMinusGlyphRectangle(Bounds, Node);
        }

        private Rectangle TreePartsRectangle()
        {
            return GetTreePartsRectangle(Bounds, Node);
        }

        /// <summary>
        /// Draws the plus minus.
        /// </summary>
        /// <param name="rect">The rect.</param>
        protected abstract void DrawPlusMinus(Rectangle rect);

        /// <summary>
        /// Gets the rectangle required to paint the plus/minus.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="node">The node.</param>
        /// <returns>Rectangle.</returns>
        public virtual Rectangle GetPlusMinusGlyphRectangle(Rectangle bounds, TreeGridViewNode node)
        {
            Rectangle treePartsRect = GetTreePartsRectangle(bounds, node);
            int size = GetPlusMinusGlyphPreferedSize();
            // The preferred size is clamped so the square glyph never exceeds the tree-parts
            // column in either dimension.
            size = System.Math.Min(size, treePartsRect.Height);
            size = System.Math.Min(size, treePartsRect.Width);

            // Example: column width 20 and size 9 give (20 - 9 + 0.5) * 0.5 = 5.75, truncated to
            // 5, so the glyph starts 5 pixels into the column.
            int x = treePartsRect.X + (int)(((treePartsRect.Width - size + 0.5F) * 0.5F));
            int y = treePartsRect.Y + (int)(((bounds.Height - size + 0.5F) * 0.5F));
            return new Rectangle(x, y, size, size);
        }

        /// <summary>
        /// Gets the rectangle of tree lines required to paint the plus/minus.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="node">The node.</param>
        /// <returns>Rectangle.</returns>
        internal static Rectangle GetTreePartsRectangle(Rectangle bounds, TreeGridViewNode node)
        {
            int indent = node.Grid.Indent;
            // Example: Indent 20, Level 3 and bounds.X 0 give a column at X 40, 20 wide, spanning
            // the row's full height.
            return new Rectangle(bounds.X + indent * (node.Level - 1), bounds.Y, indent, bounds.Height);
        }

        /// <summary>
        /// The value may be reduced by GetPlusMinusGlyphRectangle to fit the column.
        /// </summary>
        protected abstract int GetPlusMinusGlyphPreferedSize();
    }
}
