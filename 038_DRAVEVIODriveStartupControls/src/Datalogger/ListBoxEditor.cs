/*
 * Base drop-down list editor for property grid values. EditValue opens a single-selection ListBox
 * under the grid cell and closes it as soon as the selection changes. Subclasses fill the list
 * before it opens and turn the selection into the result afterwards.
 */
namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	public class ListBoxEditor : UITypeEditor
	{
		private IWindowsFormsEditorService editorService;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));

			if (editorService == null)
				return value;

			var list = new ListBox();
			try
			{
				// Closing the drop-down is what lets the blocking DropDownControl call return.
				list.SelectedValueChanged += (a, c) =>
				{
					if (editorService == null)
						return;
					editorService.CloseDropDown();
				};
				ListInitialization(context, provider, value, list);
				editorService.DropDownControl(list);
				// This runs before the finally block, so overrides can still read the list's
				// selection before the list is disposed.
				return ProcessAndReturnValue(context, provider, value, list);
			}
			finally
			{
				list.Dispose();
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle(context);
		}

		protected virtual void ListInitialization(ITypeDescriptorContext context, IServiceProvider provider, object value,
			ListBox list)
		{
			list.SelectionMode = SelectionMode.One;
		}

		protected virtual object ProcessAndReturnValue(ITypeDescriptorContext context, IServiceProvider provider, object value,
			ListBox list)
		{
			return value;
		}
	}
}
