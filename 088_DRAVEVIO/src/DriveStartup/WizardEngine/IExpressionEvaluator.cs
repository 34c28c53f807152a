/*
 * Declares a disposable expression evaluator that objects are registered into, such as
 * configuration, package, steps scope, wizard step, component scope and named variables. It
 * evaluates expression strings, statements, scripts and script files against them. The current
 * step and component scope can be switched, and IsDisposed reports whether disposal has happened.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IExpressionEvaluator : System.IDisposable
    {
        IComponentScopePyApi ComponentScopePyApi { get; }

        bool IsDisposed { get; }

        void CreateScope();

        /// <summary>
        /// Eval and EvalSafe each come in a typed form; the non-generic EvalSafe returns nothing.
        /// </summary>
        TResult Eval<TResult>(string expression);

        void EvalSafe(string expression);

        TResult EvalSafe<TResult>(string expression);

        void EvaluateStatement<TResult>(string expression);

        void ExecuteScriptFiles(IEnumerable<string> scriptFiles);

        void ExecuteScripts(IEnumerable<string> scripts);

        void RegisterAsVariable(object value, string variableName);

        void RegisterComponentScopePyApi(IComponentScopePyApi value);

        void RegisterConfigurationPyApi(IConfigurationPyApi value);

        void RegisterPackagePyApi(IPackage value);

        void RegisterStepsScopePyApi(IStepsScopePyApi value);

        void RegisterWizardStepPyApi(IWizardStepPyApi value);

        void SetCurrentStep(IWizardStep step);

        void SetScope(IComponentScope<IWizardComponent> scope);

        void Shutdown();
    }
}
