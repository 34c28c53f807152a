/*
 * Plain pair of display text and value strings, both freely settable.
 */
namespace DRAVEVIO.DriveStartup.Controls.Views.MessageList
{
    public class FilterComobBoxMember
    {
        public virtual string Display { get; set; }
        public virtual string Value { get; set; }
    }
}
