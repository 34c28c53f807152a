/*
 * Bundles a wizard definition, a print layout and two template strings into one object. The
 * constructor creates an empty SafetyWizardPages and an empty SafetyPrintConfig, so both are
 * non-null until a caller replaces them; PrintTemplate and SignatureTemplate start as null.
 */
namespace SafetySetting2.ViewModel
{
    public class SafetyPrintContainer
    {
        private SafetyPrintConfig printConfig;

        private string printTemplate;

        private string signatureTemplate;

        private SafetyWizardPages wizard;

        /// <summary>
        /// Only Wizard and PrintConfig get defaults here, so code that reads the two templates must
        /// allow for null until they are assigned.
        /// </summary>
        public SafetyPrintContainer()
        {
            Wizard = new SafetyWizardPages();
            PrintConfig = new SafetyPrintConfig();
        }

        public SafetyPrintConfig PrintConfig
        {
            get
            {
                return printConfig;
            }
            set
            {
                printConfig = value;
            }
        }

        public string PrintTemplate
        {
            get
            {
                return printTemplate;
            }
            set
            {
                printTemplate = value;
            }
        }

        public string SignatureTemplate
        {
            get
            {
                return signatureTemplate;
            }
            set
            {
                signatureTemplate = value;
            }
        }

        public SafetyWizardPages Wizard
        {
            get
            {
                return wizard;
            }
            set
            {
                wizard = value;
            }
        }
    }
}
