/*
 * Fixed zero-based column positions, 0 through 6, for the fields of a translation entry row.
 */
namespace DRAVEVIO.WizardEngine.Api
{
    public class ITranslationEntryColumnIndexes
    {
        public const int Value = 0;
        public const int TranslationId = 1;
        public const int LanguageEnum = 2;
        public const int LanguageId = 3;
        public const int IfTranslated = 4;
        public const int TranslationTimestamp = 5;
        public const int ParentComponent = 6;
    }
}
