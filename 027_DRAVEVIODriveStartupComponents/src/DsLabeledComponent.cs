/*
 * Base for wizard components that wrap a control of type T in a LabeledControl and size and style
 * it from a LabeledComponentConfig. Initialization from config applies the optional control width
 * and the label width and height, keeping the control's current values when they are unset. After
 * the control is initialized, it is laid out and the label's disabled color is set. The same color
 * update runs again whenever Enabled changes, but it acts only in default or Read mode and once
 * the control exists.
 */
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
namespace DRAVEVIO.DriveStartup.Components
{
    public abstract class DsLabeledComponent<T, TConfig> : DsGenericComponent<LabeledControl<T>, TConfig> where T : System.Windows.Forms.Control, new() where TConfig : LabeledComponentConfig, new()
    {
        public override bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.Enabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The base setter runs first, and then the label color is refreshed so it reflects
                // the parent component's current Enabled state.
                base.Enabled = value;
                UpdateLabelDisabledColor();
            }
        }
        /// <summary>
        /// Set-up every labelled parameter box shares: its tooltip follows the configured
        /// description.
        /// </summary>
        protected virtual void CommonWizardInitialization()
        {
            Mapper.RegisterMapping(() => Control.Tooltip, () => Config.Description);
        }
        public virtual T InnerControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (base.Control != null)
                {
                    return base.Control.InnerControl;
                }
                // When no control has been created yet, this returns null, because T is
                // constrained to a Control reference type.
                return default(T);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AdjustControlWidth()
        {
            // If ControlWidth is null, the width stays as it is; if it is 200, the inner control
            // becomes 200 wide.
            base.Control.InnerControl.Width = (base.Config.ControlWidth ?? base.Control.InnerControl.Width);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AdjustLabelSize()
        {
            base.Control.LabelWidth = (base.Config.LabelWidth ?? base.Control.LabelWidth);
            // Height applies only to the label, and only when it is configured; otherwise the
            // label keeps its own height.
            if (base.Config.Height.HasValue)
            {
                base.Control.Label.Height = base.Config.Height.Value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeControl()
        {
            base.InitializeControl();
            base.Control.PerformLayout();
            UpdateLabelDisabledColor();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            AdjustControlWidth();
            AdjustLabelSize();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLabelDisabledColor()
        {
            if (base.Config.Mode == default(ControlMode) || base.Config.Mode == ControlMode.Read)
            {
                // Before the control is created, there is no label to color, so the call does
                // nothing and is retried on the next Enabled change.
                if (IsControlCreated)
                {
                    // A disabled label shows the normal text color only while a parent component
                    // exists and is enabled; a missing or disabled parent sets null instead.
                    if (ParentComponent != null && ParentComponent.Enabled)
                    {
                        base.Control.Label.DisabledColor = SystemColors.ControlText;
                    }
                    else
                    {
                        base.Control.Label.DisabledColor = null;
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCommentEditAllowed()
        {
            return base.Config.AllowEditComments;
        }
    }
}
