/*
 * Gives ConfigurationBase empty overrides for the configuration update, step configuration update
 * and owner initialization hooks, none of which call the base implementations.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.StepDesigner.Services
{
  /// <summary>
  /// Configuration which ignores all update and initialization requests.
  /// </summary>
  public class ConfigurationMock : ConfigurationBase
  {
    /// <summary>
    /// Construction is passed entirely to the base class, and this type adds no state of its own.
    /// </summary>
    public ConfigurationMock(IConfigurationItemFactory itemFactory, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
      : base(itemFactory, loggerManager)
    {
    }

    #region Methods

    /// <inheritdoc />
    public override void UpdateConfiguration(params string[] optionNames)
    {
    }

    /// <inheritdoc />
    public override void UpdateStepConfiguration()
    {
    }

    /// <inheritdoc />
    protected override void InitializeOwner(ConfigurationItem item)
    {
    }

    #endregion Methods
  }
}
