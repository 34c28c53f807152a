/*
 * Binds the button component type to the shared component configurator and adds no behaviour of
 * its own; the constructor only forwards its three dependencies to the base.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
  public class DsButtonConfigurator: DsComponentConfigurator<DsButton>
  {
    public DsButtonConfigurator( IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers ) : base( expressionEvaluator, loggerManager, conditionsSerializers )
    {
    }
  }
}
