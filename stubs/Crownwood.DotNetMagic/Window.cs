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
            // A view that is a form (the wizard's dialogs shown as views) is held as a child, not a top-level window.
            if (content.Control is Form form)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.Visible = true;
            }
            content.Control.Dock = DockStyle.Fill;
            Controls.Add(content.Control);
        }
    }
}
