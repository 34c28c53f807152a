/*
 * Shows a TriggerSettingsViewModelCollection as one translated label when it is converted to
 * string, and passes every other conversion to ViewModelConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using JetBrains.Annotations;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
	/// <summary>
	/// Data Logger trigger settings <see>ViewModel</see> collection converter.
	/// <see cref="DataLoggerSettingsViewModelConverter"/>
	/// </summary>
	public class TriggerSettingsViewModelCollectionConverter: ViewModelConverter
	{
		/// <inheritdoc/>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, [NotNull] Type destType)
		{
			// Only string conversion of this collection type is handled here, so other types and
			// other destinations go to the base converter.
			if (destType == typeof(string) && value is TriggerSettingsViewModelCollection)
				return Translator.Translate("Trigger.Properties.string");
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
