/*
 * Derives from the WinForms MonthCalendar under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class MonthCalendar : global::System.Windows.Forms.MonthCalendar
    {
        public MonthCalendar() : base()
        {
        }
    }
}
