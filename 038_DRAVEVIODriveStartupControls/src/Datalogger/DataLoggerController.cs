using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    /// <summary>
    /// This is the default design for the Data Logger controller.
    /// </summary>
    public partial class DataLoggerController : UserControl, IComponentTextInitialization
    {
        #region fields

        private IDataLoggerControllerStatusSource _source;

        /// <summary>
        /// Stores the reference to a button that has a tooltip, to prevent display tooltip to be displayed multiple times for the same control.
        /// </summary>
        private Control toolTippedButton;

        #endregion

        #region Events

        /// <summary>
        /// Event for the clear button click.
        /// </summary>
        public virtual event EventHandler ClearClick;

        /// <summary>
        /// Event for the comments button click.
        /// </summary>
        public virtual event EventHandler CommentsClick;

        /// <summary>
        /// Event for the configure button click.
        /// </summary>
        public virtual event EventHandler ConfigureClick;

        /// <summary>
        /// Event for the start button click.
        /// </summary>
        public virtual event EventHandler StartClick;

        /// <summary>
        /// Event for the stop button click.
        /// </summary>
        public virtual event EventHandler StopClick;

        /// <summary>
        /// Event for the trigger button click.
        /// </summary>
        public virtual event EventHandler TriggerClick;

        /// <summary>
        /// Event for the upload button click.
        /// </summary>
        public virtual event EventHandler UploadClick;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the Data Logger Controller
        /// </summary>
        public DataLoggerController()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it replaces the fixed designer
            // tooltip texts with translated ones.
            InitializeComponentText();
        }

        #endregion

        #region properties


        /// <summary>
        /// Gets or sets a value indicating whether the configure button is visible.
        /// </summary>
        public virtual bool ButtonConfigureVisible
        {
            get { return _buttonConfigure.Visible; }
            set
            {
                _buttonConfigure.Visible = value;
                // Only the configure button can be hidden through this control, and each change
                // re-packs the row.
                RearrangeButtonsPosition();
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Initializes the component text.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // Tooltips are kept in the tooltip component and read back in the mouse move handler
            // rather than stored on the buttons.
            _toolTip.SetToolTip(_buttonClear, Messages.BUTTON_TOOLTIP_CLEAR.Translate());
            _toolTip.SetToolTip(_buttonComments, Messages.BUTTON_TOOLTIP_COMMENTS.Translate());
            _toolTip.SetToolTip(_buttonConfigure, Messages.BUTTON_TOOLTIP_CONFIGURE.Translate());
            _toolTip.SetToolTip(_buttonStart, Messages.BUTTON_TOOLTIP_START.Translate());
            _toolTip.SetToolTip(_buttonStop, Messages.BUTTON_TOOLTIP_STOP.Translate());
            _toolTip.SetToolTip(_buttonTrigger, Messages.BUTTON_TOOLTIP_TRIGGER.Translate());
            _toolTip.SetToolTip(_buttonUpload, Messages.BUTTON_TOOLTIP_UPLOAD.Translate());
        }

        /// <summary>
        /// Sets the owner of this class.
        /// </summary>
        /// <param name="source">Source of this class</param>
        public virtual void SetOwner(IDataLoggerControllerStatusSource source)
        {
            // Detach from the previous source first so that replacing the owner never leaves two
            // sources driving the buttons. Passing null only detaches.
            if (_source != null)
                _source.StatusChanged -= StatusChanged;

            _source = source;

            if (_source != null)
                _source.StatusChanged += StatusChanged;
        }

        /// <summary>
        /// Handles events in disposing and clean up unused memory space provided for the components in the object.
        /// </summary>
        /// <param name="disposing">True if disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            // Unsubscribing keeps a longer-lived source from holding this disposed control alive
            // and from calling StatusChanged on it afterwards.
            if(_source != null)
                _source.StatusChanged -= StatusChanged;
        }

        /// <summary>
        /// Rearranges the buttons when the control becomes visible.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            RearrangeButtonsPosition();
        }

        /// <summary>
        /// Updates the position of all visible buttons.
        /// </summary>
        private void RearrangeButtonsPosition()
        {
            // While the control is hidden the layout is left as it is and Width is not changed;
            // OnVisibleChanged rearranges once the control is shown.
            if (!Visible)
                return;

            // The buttons are placed left to right in a fixed order: configure, upload, start,
            // stop, trigger, clear, comments. Hidden buttons take no space. With seven 28 pixel
            // buttons, sum ends at 7 * (28 + 2) = 210.
            int margin = 2;// define the width to separate two buttons
            int sum = 0;
            if (_buttonConfigure.Visible)
            {
                _buttonConfigure.Location = new System.Drawing.Point(sum, 0);
                sum += _buttonConfigure.Width + margin;
            }

            if (_buttonUpload.Visible)
            {
                _buttonUpload.Location = new System.Drawing.Point(sum, 0);
                sum += _buttonUpload.Width + margin;
            }

            if (_buttonStart.Visible)
            {
                _buttonStart.Location = new System.Drawing.Point(sum, 0);
                sum += _buttonStart.Width + margin;
            }

            if (_buttonStop.Visible)
            {
                _buttonStop.Location = new System.Drawing.Point(sum, 0);
                sum += _buttonStop.Width + margin;
            }

            if (_buttonTrigger.Visible)
            {
                _buttonTrigger.Location = new System.Drawing.Point(sum, 0);
                sum += _buttonTrigger.Width + margin;
            }

            if (_buttonClear.Visible)
            {
                _buttonClear.Location = new System.Drawing.Point(sum, 0);
                sum += _buttonClear.Width + margin;
            }

            if (_buttonComments.Visible)
            {
                _buttonComments.Location = new System.Drawing.Point(sum, 0);
                sum += _buttonComments.Width + margin;
            }

            // The control shrinks to fit the visible buttons, including the trailing margin after
            // the last one. With all buttons hidden the width becomes 0.
            Width = sum;
        }

        #endregion

        #region eventHandlers

        private void _buttonClear_Click(object sender, EventArgs e)
        {
            ClearClick.Raise(this,e);
        }

        private void _buttonComments_Click(object sender, EventArgs e)
        {
            CommentsClick.Raise(this,e);
        }

        private void _buttonConfigure_Click(object sender, EventArgs e)
        {
            ConfigureClick.Raise(this,e);
        }

        private void _buttonStart_Click(object sender, EventArgs e)
        {
            StartClick.Raise(this,e);
        }

        private void _buttonStop_Click(object sender, EventArgs e)
        {
            StopClick.Raise(this,e);
        }

        private void _buttonTrigger_Click(object sender, EventArgs e)
        {
            TriggerClick.Raise(this, e);
        }

        private void _buttonUpload_Click(object sender, EventArgs e)
        {
            UploadClick.Raise(this, e);
        }

        /// <summary>
        /// Event for Mouse leave action. Hides the display tooltip.
        /// </summary>
        private void dataLoggerController_MouseLeave(object sender, EventArgs e)
        {
            // The tooltip is hidden when the mouse leaves the control itself. Moving onto a button
            // does not fire this handler, because the move handler already clears the tooltip when
            // no child is under the cursor.
            if (toolTippedButton == null) return;

            _toolTip.Hide(toolTippedButton);
            toolTippedButton = null;
        }

        /// <summary>
        /// Event for Mouse move action. Shows the display tooltip.
        /// </summary>
        private void dataLoggerController_MouseMove(object sender, MouseEventArgs e)
        {
            // GetChildAtPoint only sees enabled children, since a disabled button receives no
            // mouse events of its own. Moves over it reach this control, so tooltips still show
            // for buttons the status source has disabled.
            var child = GetChildAtPoint(e.Location);// Gets the child from the point

            if (child == null)
            {
                if (toolTippedButton != null)
                {
                    _toolTip.Hide(toolTippedButton);
                    toolTippedButton = null;// Empties the button when the mouse is not over a button.
                }
                return;
            }
            // Without this check every mouse move over the same button would call Show again and
            // the tooltip would flicker or restart its timer.
            if (child == toolTippedButton) return;// Returns if already tooltip shown.

            string toolTipText = _toolTip.GetToolTip(child);// Gets the tooltip string
            // Buttons without tooltip text are skipped, and the previous tooltip stays visible
            // until the mouse leaves all buttons.
            if (string.IsNullOrEmpty(toolTipText)) return;

            // Anchored horizontally at the button centre and vertically at one and a half button
            // heights. For a 28 x 23 button that is (14, 34), just below the button.
            _toolTip.Show(toolTipText, child, child.Width / 2, (int)(child.Height * 1.5));
            toolTippedButton = child;// Sets the button has a tooltip.
        }   

        /// <summary>
        /// Enables disables buttons based on the state
        /// </summary>
        private void StatusChanged(object sender, DataLoggerControllerStatusEventArgs e)
        {
            void setEnabled()
            {
                _buttonClear.Enabled = e.ClearEnabled;
                _buttonComments.Enabled = e.CommentsEnabled;
                _buttonConfigure.Enabled = e.ConfigureEnabled;
                _buttonStart.Enabled = e.StartEnabled;
                _buttonStop.Enabled = e.StopEnabled;
                _buttonTrigger.Enabled = e.TriggerEnabled;
                _buttonUpload.Enabled = e.UploadEnabled;
            }

            // StatusChanged may be raised from a worker thread, so the Enabled changes are
            // marshalled onto the GUI thread.
            this.InvokeOnGui(setEnabled);
        }

        #endregion
    }
}
