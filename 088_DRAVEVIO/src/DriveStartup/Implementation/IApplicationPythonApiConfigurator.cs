/*
 * Declares configuration hooks that each take an IExpressionEvaluator, with separate calls named
 * for before scripts, after scripts and package variables. The wider package-variable overload
 * also receives the steps scope, an IConfiguration and an IPackage.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Packaging;
 
namespace DRAVEVIO.DriveStartup.Implementation
{
    public interface IApplicationPythonApiConfigurator
    {
        void ConfigureAfterScripts(IExpressionEvaluator exprEvaluator);

        void ConfigureBeforeScripts(IExpressionEvaluator exprEvaluator);

        void ConfigurePackageVariables(IExpressionEvaluator exprEvaluator);

        void ConfigurePackageVariables(IExpressionEvaluator exprEvaluator, IComponentScope<IWizardStep> stepsScope,
                                            IConfiguration config, IPackage pckg);
    }
}
