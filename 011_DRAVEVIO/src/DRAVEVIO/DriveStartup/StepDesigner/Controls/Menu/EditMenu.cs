/*
 * Extends ToolStripMenuItem: it creates its component container, then passes itself to
 * EditMenuGenerator.Populate, and holds an IMenuCommandService that is set from outside.
 */
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Menu
{
    public class EditMenu : ToolStripMenuItem
    {
        private IMenuCommandService menuCommandService;

        public EditMenu()
        {
            // This runs before Populate, so the components container that Dispose later releases
            // already exists.
            InitializeComponent();
            var generator = new EditMenuGenerator();
            generator.Populate(this);
        }

        public IMenuCommandService MenuCommandService
        {
            get { return menuCommandService; }
            set { menuCommandService = value; }
        }

        // Needed to clean up resources
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit Dispose call.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
