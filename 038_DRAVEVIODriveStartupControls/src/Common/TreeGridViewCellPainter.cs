/*
 * Paints one tree grid cell per call. Paint stores the event arguments, adjusts the cell, clip and
 * content rectangles, applies node and selection styling, sets the clip, and then paints the
 * background, tree glyphs, content and selection border in that order. The bounds fields and
 * PaintEventArgs are overwritten on every call, so the instance holds the state of the last
 * painted cell. Node, Graphics, RowIndex and ColumnIndex read through PaintEventArgs and are only
 * usable once Paint has set it. Folder nodes in full-row mode have their cell widened to span the
 * whole row.
 */
namespace DRAVEVIO.DriveStartup.Controls.Common
{
  using System;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Linq;
  using System.Windows.Forms;
  using DRAVEVIO.DriveStartup.Controls.Api.Extensions;

  public class TreeGridViewCellPainter : IGridViewCellPainter
    {
      private Rectangle clipBounds;
      private Rectangle cellBounds;
      private TreeGridView grid;
      private TreeGlyphsPainter treeGlyphsPainter;

      public virtual TreeGridView Grid
      {
        get { return this.grid; }
        private set { this.grid = value; }
      }

      public virtual TreeGridViewNode Node
      {
        get { return this.PaintEventArgs.Node; }
      }

      public virtual Graphics Graphics
      {
        get { return this.PaintEventArgs.Graphics; }
      }

      public virtual int RowIndex
      {
        get { return this.PaintEventArgs.RowIndex; }
      }
      
      public virtual int ColumnIndex
      {
        get { return this.PaintEventArgs.ColumnIndex; }
      }

      public virtual TreeDataGridViewCellPaintingEventArgs PaintEventArgs { get; private set; }

      public virtual TreeGlyphsPainter TreeGlyphsPainter 
      { 
        get
        {
          return this.treeGlyphsPainter;
        }
        set
        {
          this.treeGlyphsPainter = value;
        }
      }

      public TreeGridViewCellPainter(TreeGridView grid)
      {
        this.Grid = grid;
      }

      public virtual Rectangle ClipBounds
      {
        get { return this.clipBounds; }
        protected set { this.clipBounds = value; }
      }

      public virtual Rectangle CellBounds
      {
        get { return this.cellBounds; }
        protected set { this.cellBounds = value; }
      }

      public virtual Rectangle ContentBounds { get; protected set; }

      public virtual bool IsSelected
      {
        get { return (this.PaintEventArgs.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected; }
      }

      public virtual TreeGridViewSelectionAppearance SelectionStyle
      {
        get { return this.Grid.SelectionAppearance; }
      }

      public virtual bool UseCustomSelectionStyle { get { return this.IsSelected && this.SelectionStyle != null; } }

      /// <summary>
      /// True only for a folder node when the grid has FullRowFolders set and CancelFullRow returns
      /// false for this column; AdjustCellBounds then unions the cell with the row bounds.
      /// </summary>
      public virtual bool PaintFolderNodeInSingleColumn
      {
        get
        {
          bool cancelFullRow = this.Grid.CancelFullRow(this.ColumnIndex);
          if (this.Node.IsFolderNode)
          {
            if (this.Grid.FullRowFolders)
              return !cancelFullRow;
          }

          return false;
        }
      }

      /// <summary>
      /// Under a custom selection style, the bits in SelectionStyle.PaintedParts are cleared from
      /// the requested parts, leaving only what the style does not claim.
      /// </summary>
      public virtual DataGridViewPaintParts ActivePaintParts
      {
        get
        {
          if (this.UseCustomSelectionStyle)
            return this.PaintEventArgs.PaintParts & ~this.SelectionStyle.PaintedParts;
          return (this.PaintEventArgs.PaintParts);
        }
      }

      public virtual void Paint(TreeDataGridViewCellPaintingEventArgs e)
      {
        this.PaintEventArgs = e;
        this.ClipBounds = e.ClipBounds;
        this.CellBounds = e.CellBounds;

        using (var state = new GraphicsStateSaver(this.Graphics))
        {
          // Bounds are adjusted before SetClip because AdjustClipBounds narrows ClipBounds to the
          // final cell and the grid's content area.
          this.AdjustBounds();
          this.ApplyCellStyle();

          this.Graphics.SetClip(this.ClipBounds);

          this.PaintBackground();
          this.PaintTreeGlyphs();
          this.PaintContent();
          this.PaintBorder();
        }
      }

      /// <summary>
      /// Order matters: the clip is intersected with CellBounds, which AdjustCellBounds may have
      /// widened to the row, and content bounds start from that final CellBounds.
      /// </summary>
      private void AdjustBounds()
      {
        this.AdjustCellBounds();
        this.AdjustClipBounds();
        this.AdjustContentBounds();
      }

      protected virtual void AdjustCellBounds()
      {
        if (this.PaintFolderNodeInSingleColumn)
          this.cellBounds = Rectangle.Union(this.cellBounds, this.GetRowBounds());

        // With no grid line drawn, the pixel kept for that line is added to the cell so the
        // background also covers it.
        if (!this.Grid.DrawHorizontalLines)
          this.cellBounds.Height += 1;

        if (!this.Grid.DrawVerticalLines)
          this.cellBounds.Width += 1;
      }

      protected virtual void AdjustClipBounds()
      {
        // Rectangle is a struct, so Intersect is called on the field; calling it on the property
        // would change only a copy.
        this.clipBounds.Intersect(this.CellBounds);
        this.clipBounds.Intersect(this.GetContentBounds());
      }

      protected virtual void AdjustContentBounds()
      {
        Rectangle rect = this.CellBounds;

        // The same 3 pixel offset is trimmed from the glyph bounds in PaintTreeGlyphs.
        if (this.ColumnIndex == 0)
          rect = rect.TrimLeft(3);

        // Trims Indent times Level, for example Indent 16 at Level 2 trims 32 pixels. This applies
        // to column 0 when IndentLeaves is set, and to folder nodes in any column.
        if ((this.Grid.IndentLeaves && this.ColumnIndex == 0) || this.Node.IsFolderNode)
          rect = rect.TrimLeft((this.Grid.Indent) * this.Node.Level);

        this.ContentBounds = this.GetImageCellBounds(rect, false);
      }

      private void ApplyCellStyle()
      {
        // The node colour is applied first, so a custom selection style applied next overrides it.
        if (this.Node.Color != Color.Empty)
          this.PaintEventArgs.CellStyle.BackColor = this.Node.Color;

        if (this.UseCustomSelectionStyle)
          this.SelectionStyle.ApplyIntoStyle(this.PaintEventArgs.CellStyle);
      }

      private void PaintBackground()
      {
        // The event's CellBounds is replaced with the adjusted bounds so the background fills the
        // widened area; PaintContent replaces it again.
        this.PaintEventArgs.CellBounds = this.CellBounds;
        this.PaintEventArgs.PaintBackground(this.ClipBounds, true);
      }

      protected virtual void PaintTreeGlyphs()
      {
        if (this.ColumnIndex != 0)
          return;

        // A new glyph painter, chosen by PlusMinusType, is created for each first-column cell and
        // given the whole row, less 3 pixels on the left.
        this.TreeGlyphsPainter = this.CreateTreeGlypshPainter();
        this.TreeGlyphsPainter.Grid = this.Grid;
        this.TreeGlyphsPainter.Node = this.Node;
        this.TreeGlyphsPainter.Graphics = this.Graphics;
        this.TreeGlyphsPainter.Bounds = this.GetRowBounds().TrimLeft(3);
        this.TreeGlyphsPainter.Paint();
      }

      protected virtual void PaintContent()
      {
        Rectangle rect = this.ContentBounds;
        Image image = this.Node.Image;

        // The node image is drawn only in column 0 with ShowImages on, and the remaining content
        // then starts after the image width.
        if (this.ColumnIndex == 0 && image != null && this.Grid.ShowImages)
        {
          this.DrawImage(image, rect);

          rect = rect.TrimLeft(image.Width);
        }

        this.PaintEventArgs.CellBounds = this.GetImageCellBounds(rect, true);
        this.PaintEventArgs.PaintContent(this.ClipBounds);
      }

      protected virtual TreeGlyphsPainter CreateTreeGlypshPainter()
      {
        if(this.Grid.PlusMinusType == TreeGridViewPlusMinusType.Icon)
          return new ImageTreeGlyphsPainter();
        return new SystemTreeGlyphsPainter();
      }

      protected virtual void PaintBorder()
      {
        Rectangle rect;

        if (this.UseCustomSelectionStyle)
        {
          // With a border, the rectangle spans the row and shrinks by width plus 1 while shifting
          // by half the width. For width 2 it shrinks by 3 and shifts by 1. The overlay fill goes
          // under the pen.
          if (this.SelectionStyle.BorderWidth != 0)
          {
            rect = this.GetRowBounds();

            if (!this.Grid.DrawVerticalLines)
              rect.Width += 1;

            rect.Width -= this.SelectionStyle.BorderWidth + 1;
            rect.Height -= this.SelectionStyle.BorderWidth + 1;

            rect.X += this.SelectionStyle.BorderWidth / 2;
            rect.Y += this.SelectionStyle.BorderWidth / 2;

            if (this.SelectionStyle.FocusOverlayColor != Color.Empty)
              this.Graphics.FillRectangle(this.SelectionStyle.FocusBrush, rect);

            this.Graphics.DrawRectangle(this.SelectionStyle.BorderPen, rect);
          }
          else if (this.SelectionStyle.FocusOverlayColor != Color.Empty)
            this.Graphics.FillRectangle(this.SelectionStyle.FocusBrush, this.CellBounds);
        }
      }

      private Rectangle GetRowBounds()
      {
        Rectangle rect = this.CellBounds;

        // For example, with row headers 41 wide and no scrolling, X is 2 + 40 = 42.
        rect.X = 2 - this.Grid.HorizontalScrollingOffset + (this.Grid.RowHeadersVisible ? this.Grid.RowHeadersWidth - 1 : 0);
        rect.Width = this.Grid.GetRowWidth();

        return rect;
      }

      protected virtual void DrawImage(Image image, Rectangle rect)
      {
        // Centres the image vertically: for a row 24 high and an image 16 high it is drawn 4
        // pixels down.
        this.Graphics.DrawImage(image, rect.X, rect.Y + (rect.Height - image.Height) / 2, image.Width, image.Height);
      }

      /// <summary>
      /// The grid's display area without the row headers, inset by one pixel on every side when the
      /// grid has a border.
      /// </summary>
      private Rectangle GetContentBounds()
      {
        Rectangle rect = this.Grid.DisplayRectangle;
        int start = 0;

        if (this.Grid.RowHeadersVisible)
          start = Math.Max(start, this.Grid.RowHeadersWidth);
        
        rect = Rectangle.FromLTRB(start, rect.Top, rect.Right, rect.Bottom);

        if (this.Grid.BorderStyle != BorderStyle.None)
          rect.Inflate(-1, -1);

        return rect;
      }

      /// <summary>
      /// Changes bounds only when the grid's current row holds a DataGridViewImageCell in this
      /// column. Without enforce it trims Indent times Level from the right. With enforce, for
      /// non-folder nodes whose value is an Image, it trims the image width times Level from the
      /// left.
      /// </summary>
      private Rectangle GetImageCellBounds(Rectangle rect, bool enforce = false)
      {
        Image image;

        if (this.Grid.CurrentRow == null)
          return rect;

        if (!(this.Grid.CurrentRow.Cells[this.ColumnIndex] is DataGridViewImageCell))
          return rect;

        if (!enforce)
          return rect.TrimRight((this.Grid.Indent) * this.Node.Level);

        image = this.PaintEventArgs.Value as Image;
        if (image == null)
          return rect;

        if (this.Node.IsFolderNode)
          return rect;

        int width = image.Width;
        return rect.TrimLeft(width * this.Node.Level);
      }
    }
}
