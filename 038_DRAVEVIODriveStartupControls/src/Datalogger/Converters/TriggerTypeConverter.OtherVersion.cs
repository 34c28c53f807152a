// This converter is used to return the translated string based on the enum value

using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using Core.Lib.BaseClass;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
    /// <summary>
    ///     Type converter
    /// </summary>
    public class TriggerTypeConverter : EnumConverter
    {
        /// <summary>
        ///     Get the resource value based on the key
        /// </summary>
        /// <param name="type">The trigger type key</param>
        /// <returns></returns>
        public static string GetTranslation(TriggerType type)
        {
            // The resource key is the shared prefix followed by the enum name.
            var resKey = Resources.Datalogger_TriggerType + type;
            var result = Translator.Translate(resKey);
            // A translator that echoes the key back means no translation exists, so the raw enum
            // name is shown instead of the resource key.
            return result == resKey
                ? type.ToString()
                : result;
        }

        /// <summary>
        ///     Get the enum value by the specified type
        /// </summary>
        /// <param name="type">The trigger condition</param>
        /// <returns>Enum TriggerType</returns>
        public static TriggerType GetTriggerType(string type)
        {
            foreach (var item in typeof(TriggerType).GetEnumValues().OfType<TriggerType>().ToList())
            {
                if (type == item.ToString())
                {
                    return item;
                }

                // Displayed text may be the raw name or its translation, so both are matched; the
                // first enum value that matches wins.
                if (GetTranslation(item) == type)
                {
                    return item;
                }
            }

            // Unmatched, empty or null text falls back to None rather than throwing.
            return TriggerType.None;
        }

        /// <summary>
        ///     Convert the Trigger type
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
            object value, Type destinationType)
        {
            if (value == null)
            {
                // A null value is shown as the text for None, so an unset setting still displays.
                return GetTranslation(TriggerType.None);
            }

            // Only TriggerType values going to string are translated; everything else uses the
            // standard enum conversion.
            return destinationType == typeof(string) && value is TriggerType
                ? GetTranslation((TriggerType)value)
                : base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
