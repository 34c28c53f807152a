/*
 * Configures info-panel components through the shared XML configurator. When English translations
 * are built, it also registers an en_GB text for the panel's body-text key.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    public class DsInfoPanelConfigurator : XmlWizardComponentConfigurator<DsInfoPanel>
    {
        public DsInfoPanelConfigurator(IExpressionEvaluator expressionEvaluator,
            IDSLoggerManager loggerManager,
            IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }

        public override void AddEnglishTranslations(IWizardComponent component)
        {
            // Base translations are added first, then the body-text entry on top of them.
            base.AddEnglishTranslations(component);

            // The panel's Config.Text is the translation key and the fixed designer string is its
            // English value. The cast throws if the component is not a DsInfoPanel.
            component.Config.AddOrUpdateTranslation(component, ((DsInfoPanel)component).Config.Text, 
                "DsInfoPanel body text created by Designer.", 
                ResourcesLib.Languages.Languages.en_GB,false);
        }
    }
}
