/*
 * Draws the expand and collapse glyph for tree grid rows, using the themed tree view glyphs when
 * visual styles are supported and a hand-drawn boxed plus or minus otherwise. The static
 * constructor decides once which path applies by leaving each renderer set or null. DrawPlusMinus
 * picks a glyph from the node's state, and each draw method falls back to DrawPlusMinusGlyph when
 * its renderer is null.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms.VisualStyles;
#nullable disable
namespace DRAVEVIO.DriveStartup.Controls.Common;

internal class SystemTreeGlyphsPainter : TreeGlyphsPainter
{
    private static readonly VisualStyleRenderer ExpandedGlyphRenderer;

    private static readonly VisualStyleRenderer CollapsedGlyphRenderer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void DrawPlusMinus(Rectangle rect)
    {
        TreeGridViewNode node = Node;
        // Every state other than Collapsed gets the expanded (minus) glyph.
        if (node.State != ExpandedState.Collapsed)
        {
            DrawExpandedGlyph(rect);
        }
        else
        {
            DrawCollapsedGlyph(rect);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override int GetPlusMinusGlyphPreferedSize()
    {
        // Two thirds of the indent, rounded half up; for example, an indent of 20 gives 13.33 +
        // 0.5, truncated to 13.
        return (int)(Grid.Indent / 1.5 + 0.5);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DrawPlusMinusGlyph(Rectangle rect, bool expanded)
    {
        float centerY = rect.Y + rect.Height / 2f + 0.5f;
        float centerX = rect.X + rect.Width / 2f + 0.5f;
        Pen pen = new Pen(Color.Black, 1.5f);
        // The box is inset 1.5 from the top-left corner and shrunk by 2, so the 1.5-wide border
        // stays inside rect.
        RectangleF box = new RectangleF(rect.X + 1.5f, rect.Y + 1.5f, rect.Width - 2f, rect.Height - 2f);
        Graphics.FillRectangle(Brushes.WhiteSmoke, box);
        Graphics.DrawRectangles(pen, new RectangleF[1] { box });
        Graphics.DrawLine(pen, box.X + 1.5f, centerY, box.Right - 1.5f, centerY);
        // A collapsed node gets the vertical bar as well, which turns the minus into a plus.
        if (!expanded)
        {
            Graphics.DrawLine(Pens.Black, centerX, box.Y + 1.5f, centerX, box.Bottom - 1.5f);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DrawCollapsedGlyph(Rectangle rect)
    {
        if (CollapsedGlyphRenderer == null)
        {
            DrawPlusMinusGlyph(rect, false);
            return;
        }
        CollapsedGlyphRenderer.DrawBackground(Graphics, rect);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DrawExpandedGlyph(Rectangle rect)
    {
        if (ExpandedGlyphRenderer == null)
        {
            DrawPlusMinusGlyph(rect, true);
            return;
        }
        ExpandedGlyphRenderer.DrawBackground(Graphics, rect);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static SystemTreeGlyphsPainter()
    {
        VisualStyleRenderer expandedRenderer;
        // Without visual style support both renderers stay null, so every glyph is hand-drawn.
        if (VisualStyleRenderer.IsSupported)
        {
            expandedRenderer = new VisualStyleRenderer(VisualStyleElement.TreeView.Glyph.Opened);
        }
        else
        {
            expandedRenderer = null;
        }
        ExpandedGlyphRenderer = expandedRenderer;
        VisualStyleRenderer collapsedRenderer;
        if (VisualStyleRenderer.IsSupported)
        {
            collapsedRenderer = new VisualStyleRenderer(VisualStyleElement.TreeView.Glyph.Closed);
        }
        else
        {
            collapsedRenderer = null;
        }
        CollapsedGlyphRenderer = collapsedRenderer;
    }
}
