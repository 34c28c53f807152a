// Stand-in for Crownwood.DotNetMagic (WinForms docking library, not served by NuGet): the window that holds
// a content's control inside a zone or a floating form.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
    public class Window : ContainerControl
    {
        public bool RedockAllowed { get; set; } = true;

        public Size MinimalSize { get; set; }

        /// <summary>Share of the zone's length, weighed against the other windows of the zone.</summary>
        public decimal ZoneArea { get; set; } = 100m;

        public Zone ParentZone => Parent as Zone;
    }

    public class WindowContentTabbed : Window
    {
        internal WindowContentTabbed(Content content)
        {
            content.Control.Dock = DockStyle.Fill;
            Controls.Add(content.Control);
        }
    }
}
