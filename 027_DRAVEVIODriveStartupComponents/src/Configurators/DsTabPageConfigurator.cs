/*
 * Binds the tab-page component type to the XML component configurator without adding behaviour;
 * all configuration comes from the base, and the constructor forwards its three dependencies.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
  public class DsTabPageConfigurator: XmlWizardComponentConfigurator<DsTabPage>
  {
    public DsTabPageConfigurator( IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers ) : base( expressionEvaluator, loggerManager, conditionsSerializers )
    {
    }
  }
}
