using Core.Lib.BaseClass;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Translator = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
    /// <summary>
    /// Converter for the <see cref="TriggerType"/> <see cref="Enum"/>
    /// </summary>
    public class TriggerTypeConverter : EnumConverter
    {
        public TriggerTypeConverter() : base(typeof(TriggerType))
        {
        }

        #region Methods

        /// <summary>
        /// Gets a translated version of the term.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>If a translation is provided, then the translated term; 
        /// otherwise, the term itself</returns>
        public static string GetTranslation(TriggerType type)
        {
            // The resource key is the fixed prefix followed by the enum member name, so renaming a
            // member changes which translation is looked up.
            string key = string.Concat("dc_overvoltage", type.ToString());
            string res = Translator.Translate(key);
            // The translator gives the key back when it has no entry; only then is the plain
            // member name shown.
            if (res == key)
            {
                res = type.ToString();
            }

            return res;
        }

        /// <summary>
        /// Gets a triggertype based upon a translation.
        /// </summary>
        /// <param name="type">The type as a string.</param>
        /// <returns>the TriggerType</returns>
        public static TriggerType GetTriggerType(string type)
        {
            foreach (TriggerType res in Enum
                .GetValues(typeof(TriggerType)).OfType<TriggerType>().ToList())
            {
                // Both the plain name and the translated text are accepted, so either form of
                // display text converts back.
                if (type == res.ToString() || type == GetTranslation(res))
                {
                    return res;
                }
            } 

            // Text that matches no member yields the default trigger kind rather than throwing.
            return default;
        }
        #endregion

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                // A null value is shown as the default trigger kind.
                return GetTranslation(default);
            }

            if (destinationType == typeof(string) && value is TriggerType type)
            {
                return GetTranslation(type);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
