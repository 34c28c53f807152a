/*
 * A button that opens an optional context menu just below itself when clicked, and by default
 * paints a separator and down arrow near its right edge; setting DrawArrow to false keeps the
 * plain button look.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public partial class DropDownButton : Button
  {
    private System.Windows.Forms.ContextMenu m_dropDownMenu;
    public bool DrawArrow = true;

    public System.Windows.Forms.ContextMenu DropDownMenu
    {
      get => this.m_dropDownMenu;
      set => this.m_dropDownMenu = value;
    }

    protected override void OnClick(EventArgs e)
    {
      // With no menu assigned a click does nothing; the base handler is skipped in both cases, so
      // Click subscribers are not notified.
      if (this.DropDownMenu == null)
        return;
      this.DropDownMenu.Show((Control) this, new Point(0, this.Height));
    }

    protected override void OnPaint(PaintEventArgs pevent)
    {
      base.OnPaint(pevent);
      if (!this.DrawArrow)
        return;
      this.DrawSeparator(pevent);
      this.DrawArrowGlyph(pevent);
    }

    private void DrawSeparator(PaintEventArgs e)
    {
      int x = this.Width - 25;
      int y = this.Height - 12;
      // For a 100x30 button the line sits at x=75 from y=6 to y=24, leaving six-pixel margins.
      e.Graphics.DrawLine(Pens.DarkGray, new Point(x, 6), new Point(x, 6 + y));
    }

    private void DrawArrowGlyph(PaintEventArgs e)
    {
      // A small down arrow in the middle of the 25 pixels right of the separator.
      int x = this.Width - 13;
      int y = this.Height / 2;
      // For the same 100x30 button the triangle is (83,13), (91,13), (87,17), centred on the
      // vertical middle.
      e.Graphics.FillPolygon(Brushes.Black, new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
    }
  }
}
