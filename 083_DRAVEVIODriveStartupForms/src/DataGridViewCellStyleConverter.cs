/*
 * Subclasses the WinForms cell style type converter without new conversion logic.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridViewCellStyleConverter : System.Windows.Forms.DataGridViewCellStyleConverter
  {
    public DataGridViewCellStyleConverter() { }
  }
}
