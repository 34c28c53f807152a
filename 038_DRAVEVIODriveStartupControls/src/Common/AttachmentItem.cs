/*
 * Data holder with two strings and an untyped object, all overridable.
 */
namespace DRAVEVIO.DriveStartup.Controls.Common
{
	public class AttachmentItem
	{
		public virtual string FullName { get; set; }

		public virtual string Name { get; set; }

		/// <summary>
		/// Untyped, so readers must cast back to the stored type.
		/// </summary>
		public virtual object Tag { get; set; }
	}
}
