// Stand-in for Crownwood.DotNetMagic (WinForms docking library, not served by NuGet): one control that the
// docking manager shows docked in a zone or floating.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
    public class Content
    {
        internal Content(Control control, string name)
        {
            Control = control;
            Name = name;
            Title = name;
            FullTitle = name;
        }

        /// <summary>The name the content was added under; Contents[name] finds it by this.</summary>
        internal string Name { get; }

        internal Window Window { get; set; }

        internal Form FloatingForm { get; set; }

        public Control Control { get; }

        public string Title { get; set; }

        public string FullTitle { get; set; }

        public object Tag { get; set; }

        public bool Visible { get; internal set; }

        public bool IsDocked => Visible && Window?.ParentZone != null;

        public bool CanRedock { get; set; } = true;

        public bool CaptionBar { get; set; } = true;

        public int ImageIndex { get; set; } = -1;

        public ImageList ImageList { get; set; }

        public Size FloatingSize { get; set; }

        public Size AutoHideSize { get; set; }

        public Size DisplaySize { get; set; }

        public void BringToFront()
        {
            Window?.BringToFront();
            FloatingForm?.BringToFront();
        }

        // Restore points only matter to the real library's layout persistence: nothing to keep here.
        public void RecordAutoHideRestore()
        {
        }

        public void RecordDockingRestore()
        {
        }

        public void RecordFloatingRestore()
        {
        }

        public void RecordRestore()
        {
        }
    }
}
