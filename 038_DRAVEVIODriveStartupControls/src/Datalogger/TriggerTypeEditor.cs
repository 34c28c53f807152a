/*
 * Lists trigger types with their translated names and preselects the one matching the current
 * value. The list is limited to the triggers the view model reports as available, or all enum
 * values otherwise. Each item keeps the enum name as its value. When editing ends,
 * TriggerTypeConverter turns the selected name back into a TriggerType, or the original value is
 * returned when nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.Controls.Datalogger.Converters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using Core.Lib.BaseClass;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    public class TriggerTypeEditor : ListBoxEditor
    {
        protected override void ListInitialization(ITypeDescriptorContext context, IServiceProvider provider, object value, ListBox list)
        {
            base.ListInitialization(context, provider, value, list);

            //Only the trigger types supported by the drive are shown. Without them all trigger types are listed.
            List<TriggerType> triggerTypes = ((context?.Instance as TriggerSettingsViewModel)?.Properties)?.AvailableTriggers;
            // Any null link, whether context, an instance that is not a TriggerSettingsViewModel,
            // Properties, or AvailableTriggers, falls back here, while an empty list stays empty
            // and shows nothing.
            if (triggerTypes == null)
                triggerTypes = Enum.GetValues(typeof(TriggerType)).Cast<TriggerType>().ToList();

            list.DisplayMember = nameof(EnumValue.Name);
            foreach (TriggerType triggerType in triggerTypes)
            {
                // The enum name is stored as the value for matching and conversion, while the
                // translated text is what DisplayMember shows.
                EnumValue enumValue = new EnumValue(triggerType.ToString(), TriggerTypeConverter.GetTranslation(triggerType));
                int pos = list.Items.Add(enumValue);
                if (value == null)
                {
                    continue;
                }
                // Comparing ToString results lets a TriggerType or its name string select the
                // entry.
                if (enumValue.Value == value.ToString())
                {
                    list.SelectedIndex = pos;
                }
            }
        }

        protected override object ProcessAndReturnValue(
            ITypeDescriptorContext context,
            IServiceProvider provider,
            object value,
            ListBox list)
        {
            EnumValue selectedValue = list.SelectedItem as EnumValue;
            if (selectedValue == null)
            {
                return value;
            }

            // The stored enum name is converted back to a TriggerType rather than returned as a
            // string.
            return TriggerTypeConverter.GetTriggerType(selectedValue.Value);
        }
    }
}
