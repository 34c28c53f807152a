/*
 * Configures a tab page component. Dock, Height and Width are hidden from browsing and never
 * serialized, and Mode is written only when it is not Write.
 */
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsTabPageConfig : ComponentConfig
    {
        protected static class DsTabPageConfigDefaults
        {
            public const ControlMode Mode = ControlMode.Write;
        }

        /// <summary>
        /// Overridden only to hide it; the getter passes straight through to the base value.
        /// </summary>
        [Browsable(false)]
        public override DockStyle Dock { get => base.Dock; }

        [Browsable(false)]
        public override int? Height { get => base.Height; }

        [Browsable(false)]
        public override int? Width { get => base.Width; }

        protected internal override bool ShouldSerializeDock()
        {
            return false;
        }

        protected internal override bool ShouldSerializeHeight()
        {
            return false;
        }

        /// <summary>
        /// Write matches DsTabPageConfigDefaults.Mode, so the default mode is left out of the
        /// output.
        /// </summary>
        protected internal override bool ShouldSerializeMode()
        {
            return Mode != ControlMode.Write;
        }

        protected internal override bool ShouldSerializeWidth()
        {
            return false;
        }
    }
}
