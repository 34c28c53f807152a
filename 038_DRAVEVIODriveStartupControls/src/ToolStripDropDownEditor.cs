/*
 * A generic drop-down that hosts a newly created editor control inside an EditorContainer, with
 * its size set through two pass-through properties. When the container signals Apply, the
 * drop-down closes itself first and then raises its own Apply event. Opening copies the
 * professional renderer's drop-down background onto the container, and once open, focus moves into
 * the container.
 */
namespace DRAVEVIO.DriveStartup.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;


    public class ToolStripDropDownEditor<TEditor> : ToolStripDropDown, Api.Common.IComponentTextInitialization
        where TEditor : Control, new()
    {
        private EditorContainer editorContainer;

        /// <summary>
        /// The empty delegate lets OnApply invoke Apply without a null check, even when nothing has
        /// subscribed.
        /// </summary>
        public virtual event EventHandler Apply = delegate { };

        /// <summary>
        /// The drop-down holds a container with a new editor; the container's Apply button closes it and raises Apply.
        /// </summary>
        public ToolStripDropDownEditor()
        {
            this.editorContainer = new EditorContainer { Editor = new TEditor() };
            this.editorContainer.Apply += InternalOnApply;
            Items.Add(new ToolStripControlHost(this.editorContainer));
        }

        public virtual void InitializeComponentText()
        {
            // Returns early once the drop-down is disposed, so the container's text is not
            // initialized afterwards.
            if (IsDisposed)
                return;

            this.editorContainer.InitializeComponentText(); 
        }

        public virtual int EditorContainerWidth
        {
            get { return this.editorContainer.Width; }
            set { this.editorContainer.Width = value; }
        }

        public virtual int EditorContainerHeight
        {
            get { return this.editorContainer.Height; }
            set { this.editorContainer.Height = value; }
        }

        void InternalOnApply( object sender, EventArgs e)
        {
            // Closing before raising Apply means handlers run after the drop-down has closed, with
            // CloseCalled as the reason.
            Close( ToolStripDropDownCloseReason.CloseCalled);

            OnApply(e);
        }
        public virtual TEditor Editor
        {
            // The cast holds as long as the container still holds the TEditor the constructor gave
            // it.
            get { return (TEditor) this.editorContainer.Editor; }
        }

        protected override void OnOpening( CancelEventArgs e)
        {
            base.OnOpening(e);
            var toolStripProfessionalRenderer = Renderer as ToolStripProfessionalRenderer;

            // Only a professional renderer offers this color table; any other renderer leaves the
            // container's back color as it was.
            if (toolStripProfessionalRenderer != null)
                this.editorContainer.BackColor = toolStripProfessionalRenderer.ColorTable.ToolStripDropDownBackground;

        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            this.editorContainer.Focus();
        }

        protected virtual void OnApply(EventArgs e)
        {
            Apply(this, e);
        }
    }
}
