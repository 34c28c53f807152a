using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Controls.Api.Common;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Modal dialog to view devices comments
    /// </summary>
    public partial class CommentDialog : ScalableForm, IComponentTextInitialization
    {       
        /// <summary>
        /// Gets or sets the Comment
        /// </summary>
        public virtual string Comment
        {
            get
            {
                // Reads straight from the text box, so edits show up even when the dialog is
                // cancelled.
                return this.m_txtComment.Text;
            }

            set
            {
                this.m_txtComment.Text = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        public CommentDialog()
        {
            this.InitializeComponent();
            // Titles and captions are set after InitializeComponent, so the buttons and form
            // exist; the same method can be called again later to re-translate.
            this.InitializeComponentText();
        }

        /// <inheritdoc/>
        public virtual void InitializeComponentText()
        {
            // A disposed form has no usable controls, so re-translation stops here.
            if (this.IsDisposed)
            {
                return;
            }

            this.Text = Translator.Translate("theDeviceCommentsTitle");
            this.m_btnOK.Text = Translator.Translate("buttonOK");
            this.m_btnCancel.Text = Translator.Translate("buttonCancel");
        }
    }
}
