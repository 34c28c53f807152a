/*
 * Configures combo-box components on top of the enum configurator by filling two hooks. One
 * registers an en_GB translation for each possible value, using an id built from the value's
 * number. The other stores a new set of possible values and refreshes the texts the combo box
 * shows.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
  public class DsComboBoxConfigurator: EnumComponentConfigurator<DsComboBox>
  {
    public DsComboBoxConfigurator( IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers ) : base( expressionEvaluator, loggerManager, conditionsSerializers )
    {
    }

    protected override void AddEnglishTranslationsForPossibleValues( IWizardComponent component )
    {
      foreach ( var enumValue in ( (DsComboBox) component ).Config.PossibleValues.Value )
      {
        // For an enum value of 2, the id is VALUE_2.
        component.Config.AddOrUpdateTranslation( component, enumValue.Name, string.Format( "VALUE_{0}", enumValue.Value ), ResourcesLib.Languages.Languages.en_GB, false );
      }
    }

    protected override void ApplyPossibleValues( IWizardComponent component, IEnumerable<EnumValue> possibleValue )
    {
      var comboBox = (DsComboBox) component;
      // ToList copies the sequence into a list, so the stored value does not depend on a deferred
      // query; the refresh that follows keeps the displayed items in step with the new values.
      comboBox.Config.PossibleValues.ValueAsObject = possibleValue.ToList();
      comboBox.RefreshTranslatedTexts();
    }
  }
}
