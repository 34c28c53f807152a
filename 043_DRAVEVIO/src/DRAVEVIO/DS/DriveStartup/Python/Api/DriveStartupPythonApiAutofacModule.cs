/*
 * Registers with Autofac the objects that Python scripts reach by variable name, together with the
 * helper services behind them and the configurator that loads the bundled script texts. The last
 * registration gathers the script variables from the container into one shared object.
 */
using Autofac;
using App.WizardEngine.Proxy;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.Services.CommonFieldReport;

namespace DRAVEVIO.DS.DriveStartup.Python.Api
{
  public class DriveStartupPythonApiAutofacModule : Module
  {
    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
    protected override void Load( ContainerBuilder builder )
    {
      // Each object needs a name of its own: the evaluator binds the variables by name, so a
      // later one of the same name would hide the earlier one from the scripts.
      builder.RegisterAsScriptVariable<UIServiceProxy>( "DsUi_maintenance" );
      builder.RegisterAsScriptVariable<DriveConnectorPyApi>( "DsCtrl_maintenance" );
      builder.RegisterAsScriptVariable<NavigationServicePyApi>( "DsCtrl" );
      builder.RegisterAsScriptVariable<ConfigpkgLanguageServicePyApi>( "ConfigPkgTools" );
      builder.RegisterAsScriptVariable<MessageHandlerPyApi>( "DsMsg" );
      // Only the ds object is marked SingleInstance here, so every resolve within the container
      // shares one DsPythonApi.
      builder.RegisterAsScriptVariable<DsPythonApi>( "ds" ).SingleInstance();
      builder.RegisterType<CFRServicesPythonInterface>().As<ICFRServicesPythonInterface>().SingleInstance();
      builder.RegisterType<DsCommandPythonApi>().As<IDsCommandPythonApi>().SingleInstance();
      // Registered without a lifetime call, so Autofac builds a new configurator on each resolve.
      builder.RegisterType<DriveStartupPythonApiConfigurator>().As<IApplicationPythonApiConfigurator>();
      // The delegate runs on the first resolve and its result is kept as a single instance, so the
      // script variables are gathered once per container.
      builder.Register( c => c.ResolveScriptVariables() ).SingleInstance();

      base.Load( builder );

      return;
    }

    [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
    public DriveStartupPythonApiAutofacModule()
    {
    }
  }
}
