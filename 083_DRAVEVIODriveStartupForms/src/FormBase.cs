/*
 * Abstract Form base; derived forms that chain to this constructor run InitializeOpaque.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public abstract partial class FormBase : System.Windows.Forms.Form
    {
        public FormBase() : base()
        {
            InitializeOpaque();
        }
    }
}
