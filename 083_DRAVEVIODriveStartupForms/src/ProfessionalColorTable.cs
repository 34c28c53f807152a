/*
 * Derives from the WinForms ProfessionalColorTable under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class ProfessionalColorTable : global::System.Windows.Forms.ProfessionalColorTable
    {
        public ProfessionalColorTable() : base()
        {
        }
    }
}
