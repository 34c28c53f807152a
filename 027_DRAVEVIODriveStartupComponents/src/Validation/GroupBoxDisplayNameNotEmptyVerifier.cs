/*
 * Collects the components of every root step, picks the group boxes whose DisplayName is null or
 * empty, and warns the user about them. The warning text names the parent step of each such group
 * box. Verify returns true whether or not any were found, and it discards the result of
 * ConfirmWarning.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.DriveStartup.Components.Validation
{
    public class GroupBoxDisplayNameNotEmptyVerifier : IComponentVerifier
    {
        /// <summary>
        /// The factory is invoked only when a warning has to be shown.
        /// </summary>
        private readonly ServiceFactory<IUIService> _uiService;

        public GroupBoxDisplayNameNotEmptyVerifier(ServiceFactory<IUIService> uiService)
        {
            _uiService = uiService;
        }

        public virtual bool Verify(ICollection<IWizardStep> rootSteps)
        {
            // Components are flattened across all root steps first, then filtered by type and by
            // an empty name.
            List<DsGroupBox> groupBoxes = GetAllComponents(rootSteps).OfType<DsGroupBox>()
                .Where(x => string.IsNullOrEmpty(x.DisplayName)).ToList();

            if (!groupBoxes.Any())
                return true;

            var confirm = GetConfirmationText(groupBoxes);
            _uiService.Invoke().ConfirmWarning(confirm, Translator.Translate(ResourcesLib.Translations.DRIVESTARTUP_INVALID_GROUP_IN_STEP));
            // The outcome does not depend on the user's answer in the dialog.
            return true;
        }

        private string GetConfirmationText(ICollection<DsGroupBox> c)
        {
            var s = new StringBuilder();
            s.AppendLine(Translator.Translate(ResourcesLib.Translations.DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE));
            s.AppendLine(Translator.Translate(ResourcesLib.Translations.DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE_2));

            foreach (var groupBox in c)
            {
                // This adds one row per group box, so two unnamed boxes in the same step produce
                // two identical rows.
                var row = string.Format(ResourcesLib.Translations.DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE_3, groupBox.ParentStep.TranslatedDisplayName);
                s.AppendLine(row);
            }

            // Append rather than AppendLine, so the text ends without a trailing newline.
            s.Append(Translator.Translate(ResourcesLib.Translations.DRIVESTARTUP_MISSING_PROPERTY_GROUP_WIZARD_ERROR_MESSAGE_4));

            return s.ToString();
        }

        private ICollection<IWizardComponent> GetAllComponents(IEnumerable<IWizardStep> stepCollection)
        {
            // Keeps step order and keeps duplicates, so a component returned by two steps appears
            // twice.
            List<IWizardComponent> componentList = new List<IWizardComponent>();

            foreach (var step in stepCollection)
            {
                var stepComponents = step.GetAllComponents(true);
                componentList.AddRange(stepComponents);
            }

            return componentList;
        }
    }
}
