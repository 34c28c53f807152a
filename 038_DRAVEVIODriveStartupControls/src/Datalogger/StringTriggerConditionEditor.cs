/*
 * Offers a modal editor button for trigger condition strings whenever an instance is being edited,
 * while editing itself falls through to the base editor, which leaves the value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
	public class StringTriggerConditionEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return base.EditValue(context, provider, value);
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;

			return base.GetEditStyle(context);
		}
	}
}
