/*
 * Lets a category name double as a resource key and be shown in its translated form.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.ResourcesLib
{
    public class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute() { }
        public LocalizedCategoryAttribute(string category) : base(category) { }
        protected override string GetLocalizedString(string value)
        {
            // A category with no matching resource is shown under its untranslated key.
            return Translator.Translate(value);
        }
    }
}
