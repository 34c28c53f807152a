/*
 * Configures image components with the XML component configurator and extends its English
 * translation step. After the base translations are added, it adds an en_GB entry tied to the
 * image config's Path with fixed not-found text.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
  public class DsImageConfigurator: XmlWizardComponentConfigurator<DsImage>
  {
    public DsImageConfigurator( IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers ) : base( expressionEvaluator, loggerManager, conditionsSerializers )
    {
    }

    public override void AddEnglishTranslations( IWizardComponent component )
    {
      base.AddEnglishTranslations( component );
      // Both casts assume a DsImage whose Config is an ImageComponentConfig; any other component
      // throws InvalidCastException.
      component.Config.AddOrUpdateTranslation( component, ((ImageComponentConfig) ((DsImage) component).Config).Path, "DSImage resource image not found", ResourcesLib.Languages.Languages.en_GB, false );
    }
  }
}
