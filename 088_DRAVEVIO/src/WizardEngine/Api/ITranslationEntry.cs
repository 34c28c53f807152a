/*
 * One cloneable translated text carrying its value, translation id, language as both number and id
 * string, a timestamp, a translated flag and the owning wizard component.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.WizardEngine.Api
{
    public interface ITranslationEntry : System.ICloneable
    {
        bool IfTranslated { get; set; }
        int LanguageEnum { get; set; }
        string LanguageId { get; set; }
        string TranslationId { get; set; }
        System.DateTime TranslationTimestamp { get; set; }
        string Value { get; set; }
        IWizardComponent OwnerComponent { get; set; }
    }
}
