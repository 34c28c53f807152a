namespace DRAVEVIO.CommonUX.Controls.TabControl
{
    /// <summary>
    /// Tab control of the design system; the about box fills it with one tab per entry.
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
    }
}
