/*
 * Edits a trigger's signal definition. The grandparent of the trigger settings view model selects
 * parameters, and a parameter signal definition is built from the first one's group number and
 * index. GetEditStyle hides the editor button when the variable is read-only.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
	public class SignalDefinitionEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var instance = context.Instance as TriggerSettingsViewModel;
			// With no grandparent here, or no usable parameter below, base.EditValue keeps the
			// current value.
			if (instance?.Parent?.Parent == null)
				return base.EditValue(context, provider, value);
			var parameters = instance.Parent.Parent.SelectParameters();
			var parameter = parameters?.FirstOrDefault();
			if (parameter == null || parameter.Address == null)
				return base.EditValue(context, provider, value);
			return new ParameterSignalDefinition(parameter.Address.GroupNumber, parameter.Address.Index).Value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			var instance = context.Instance as TriggerSettingsViewModel;
			if (instance == null)
				return base.GetEditStyle(context);
			if (instance.IsVariableReadonly())
				return UITypeEditorEditStyle.None;
			return UITypeEditorEditStyle.Modal;
		}
	}
}
