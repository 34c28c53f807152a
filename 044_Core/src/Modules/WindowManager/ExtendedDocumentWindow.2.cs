using ActiproSoftware.Windows.Controls.Docking;
using System;
using System.Windows.Media;
namespace Core.Modules.WindowManager
{
	/// <summary>
	/// Document window that carries an identifier and a tab colour.
	/// </summary>
	public class ExtendedDocumentWindow : DocumentWindow
	{
		/// <summary>
		/// Settable, so uniqueness holds only if callers assign distinct values.
		/// </summary>
		public Guid WindowId { get; set; }
		public SolidColorBrush TabBackColor { get; set; }
	}
}
