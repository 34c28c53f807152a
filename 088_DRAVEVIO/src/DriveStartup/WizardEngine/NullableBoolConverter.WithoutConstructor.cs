/*
 * Makes a nullable bool property editor offer a fixed drop-down of true, false and null, and show
 * its text in lower case. The three standard values are built once on first request and reused
 * after that. Both "supported" overrides return true, so the grid shows a list and accepts only
 * those entries.
 */
#region References
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using DRAVEVIO.DriveStartup.CommonUtils;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Schema;
#endregion

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public partial class NullableBoolConverter : NullableConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The collection is created on the first call and stored in m_standardValuesCollection, so
        /// later calls return the same instance.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (m_standardValuesCollection == null)
            {
                ArrayList list = new ArrayList(3); 
                list.Add(true);
                list.Add(false);
                // Null is listed as its own choice, so the user can clear the value back to "no
                // value" as well as pick true or false.
                list.Add(null); 
                m_standardValuesCollection = new TypeConverter.StandardValuesCollection(list.ToArray());
            }
            return m_standardValuesCollection;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
           object value, Type destinationType)
        {
            // Only string output is changed: the base text is lower-cased, so "True" becomes
            // "true". Other target types pass through untouched.
            if (destinationType == typeof(string))
                return ((String)base.ConvertTo(context, culture, value, destinationType)).ToLower();
            
            return (base.ConvertTo(context, culture, value, destinationType));
        }

    }
}
