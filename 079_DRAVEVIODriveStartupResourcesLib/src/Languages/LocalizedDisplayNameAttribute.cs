/*
 * Supplies a property display name that is looked up as a resource key, unless a non-empty
 * OutsideName is set, which is then shown as given.
 */
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string m_resourceName;
        public LocalizedDisplayNameAttribute(string resourceName)
        {
            m_resourceName = resourceName;
        }

        public override string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(OutsideName))
                    return OutsideName;

                // If the key has no resource in the chosen culture, Translate returns the key
                // itself, so the raw resource name is shown.
                return Translator.Translate(ResourceName);
            }
        }

        public string ResourceName { get { return m_resourceName; } }

        public string OutsideName { get; set; }
    }
}
