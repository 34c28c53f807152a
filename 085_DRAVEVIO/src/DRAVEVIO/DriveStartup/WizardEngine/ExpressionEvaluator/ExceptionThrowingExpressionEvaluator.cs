using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.WizardEngine.ExpressionEvaluator
{
    /// <summary>
    /// The design-time evaluator: the wizard's APIs may be registered with it, but any expression,
    /// statement or script it is asked to run throws, as nothing runs at design time.
    /// </summary>
    public class ExceptionThrowingExpressionEvaluator : IExpressionEvaluator
    {
        /// <summary>
        /// Only this registration is kept; every other Register method drops its argument.
        /// </summary>
        public IComponentScopePyApi ComponentScopePyApi { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Scope and registration calls do nothing rather than throw, so design-time setup can run;
        /// only the calls that would evaluate code throw.
        /// </summary>
        public void CreateScope() { }

        public TResult Eval<TResult>(string expression) => throw NotAtDesignTime(expression);

        public void EvalSafe(string expression) => throw NotAtDesignTime(expression);

        public TResult EvalSafe<TResult>(string expression) => throw NotAtDesignTime(expression);

        public void EvaluateStatement<TResult>(string expression) => throw NotAtDesignTime(expression);

        /// <summary>
        /// The message lists the file names joined by ", ", and a null sequence makes string.Join
        /// throw ArgumentNullException first.
        /// </summary>
        public void ExecuteScriptFiles(IEnumerable<string> scriptFiles) => throw NotAtDesignTime(string.Join(", ", scriptFiles));

        public void ExecuteScripts(IEnumerable<string> scripts) => throw NotAtDesignTime(string.Join(", ", scripts));

        public void RegisterAsVariable(object value, string variableName) { }

        public void RegisterComponentScopePyApi(IComponentScopePyApi value) => ComponentScopePyApi = value;

        public void RegisterConfigurationPyApi(IConfigurationPyApi value) { }

        public void RegisterPackagePyApi(IPackage value) { }

        public void RegisterStepsScopePyApi(IStepsScopePyApi value) { }

        public void RegisterWizardStepPyApi(IWizardStepPyApi value) { }

        public void SetCurrentStep(IWizardStep step) { }

        public void SetScope(IComponentScope<IWizardComponent> scope) { }

        public void Shutdown() { }

        /// <summary>
        /// Nothing is released; disposing more than once only sets the flag again.
        /// </summary>
        public void Dispose() => IsDisposed = true;

        private static InvalidOperationException NotAtDesignTime(string expression) =>
            new InvalidOperationException("Expressions are not evaluated at design time: " + expression);
    }
}
