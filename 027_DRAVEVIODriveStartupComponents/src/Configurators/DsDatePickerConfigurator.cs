/*
 * Binds the date-picker component type to the shared component configurator without extra
 * behaviour; the constructor just passes the evaluator, logger manager and condition serializers
 * to the base.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
  public class DsDatePickerConfigurator: DsComponentConfigurator<DsDatePicker>
  {
    public DsDatePickerConfigurator( IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers ) : base( expressionEvaluator, loggerManager, conditionsSerializers )
    {
    }
  }
}
