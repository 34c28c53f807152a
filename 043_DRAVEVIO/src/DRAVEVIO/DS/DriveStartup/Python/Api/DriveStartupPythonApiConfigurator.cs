/*
 * Prepares the Python expression evaluator for drive startup in two ways: it runs script texts
 * stored as resources before and after other scripts, and it registers API objects that give
 * scripts access to the component scope, wizard steps, configuration and package. Each call builds
 * its own list or API objects. The logger manager passed to the constructor is shared with every
 * scope API it creates.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects;
using DRAVEVIO.DS.DriveStartup.Python.Api.Properties;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.DriveStartup.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Python.Api
{
  public class DriveStartupPythonApiConfigurator : IApplicationPythonApiConfigurator
  {
    public DriveStartupPythonApiConfigurator( IDSLoggerManager loggerManager )
    {
      _loggerManager = loggerManager;
      return;
    }

    public void ConfigureAfterScripts( IExpressionEvaluator exprEvaluator )
    {
      var expressions = new List<string>();

      var functionsOverwrites = Resources.FunctionsOverwrites;
      var cfrApi = Resources.CfrApi;
      var dsApi = Resources.DsApi;
      expressions.Add( dsApi );
      expressions.Add( cfrApi );
      expressions.Add( functionsOverwrites );
      // CfrApi is queued a second time, after FunctionsOverwrites, and the list is handed over in
      // this order.
      expressions.Add( cfrApi );

      exprEvaluator.ExecuteScripts( expressions );
      return;
    }

    public void ConfigureBeforeScripts( IExpressionEvaluator exprEvaluator )
    {
      var expressions = new List<string>();

      var commonFunctions = Resources.CommonPythonFunctions;
      var functionsOverwrites = Resources.FunctionsOverwrites;
      var cfrApi = Resources.CfrApi;
      var dsApi = Resources.DsApi;
      expressions.Add( dsApi );
      expressions.Add( cfrApi );
      // CommonPythonFunctions is queued only on this before-scripts pass, between the two API
      // texts and the overwrites.
      expressions.Add( commonFunctions );
      expressions.Add( functionsOverwrites );

      exprEvaluator.ExecuteScripts( expressions );
      return;
    }

    public void ConfigurePackageVariables( IExpressionEvaluator exprEvaluator )
    {
      // A new scope API is created on every call.
      exprEvaluator.RegisterComponentScopePyApi( new ComponentScopePyApi( _loggerManager ) );
      return;
    }

    public void ConfigurePackageVariables( IExpressionEvaluator exprEvaluator, IComponentScope<IWizardStep> stepsScope, IConfiguration config, IPackage pckg )
    {
      exprEvaluator.RegisterWizardStepPyApi( new WizardStepPyApi() );

      exprEvaluator.RegisterStepsScopePyApi( new StepsScopePyApi( stepsScope, _loggerManager ) );

      exprEvaluator.RegisterConfigurationPyApi( new ConfigurationPyApi( config ) );

      // Only a DriveStartupPackage gets a package API. For any other package, or null, this step
      // is skipped, and the other three registrations still happen.
      if (pckg is DriveStartupPackage)
      {
        exprEvaluator.RegisterPackagePyApi( new PackagePyApi( (DriveStartupPackage)pckg ) );
      }

      return;
    }

    private readonly IDSLoggerManager _loggerManager;
  }
}
