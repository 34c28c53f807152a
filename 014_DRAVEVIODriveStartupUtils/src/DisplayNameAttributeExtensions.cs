using System.ComponentModel;
using System.Reflection;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>    
    /// This class provides helper methods for manipulating <see cref="Attribute"/>  
    /// </summary>   
    public static class DisplayNameAttributeExtensions
    {
        /// <summary>   
        /// This function sets the <see cref="Attribute"/> to the passed value
        /// </summary>     
        /// <param name="attribute">Attribute instance on which to set value</param>   
        /// <param name="value">Value to set</param>
        public static void SetValue(this DisplayNameAttribute attribute, string value)
        {
            // DisplayNameAttribute exposes no setter, so the private backing field is written by
            // reflection; if the field is not found, fieldInfo is null and the next line throws.
            FieldInfo fieldInfo = attribute.GetType().GetField("_displayName", BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(attribute, value);
        }

        public static void SetValue(this BrowsableAttribute attribute, bool value) => SetFlag(attribute, value);

        public static void SetValue(this ReadOnlyAttribute attribute, bool value) => SetFlag(attribute, value);

        // These attributes keep their one flag in their only private bool field.
        private static void SetFlag(System.Attribute attribute, bool value)
        {
            foreach (FieldInfo field in attribute.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(bool))
                {
                    field.SetValue(attribute, value);
                    return;
                }
            }
        }
    }
}
