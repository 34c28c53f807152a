using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    /// <summary>
    /// Python API for <see cref="IComponentScope{T}"/>
    /// </summary>
    public class StepsScopePyApi : IStepsScopePyApi
    {
        /// <summary>
        /// The LoggerManager
        /// </summary>
        private readonly IDSLoggerManager _loggerManager;

        /// <summary>
        ///  The steps component scope
        /// </summary>
        private IComponentScope<IWizardStep> _stepsScope;

        /// <summary>
        /// Initializes a new instance of the <see cref="StepsScopePyApi" /> class.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="loggerManager">The LoggerManager</param>
        public StepsScopePyApi(IComponentScope<IWizardStep> scope, IDSLoggerManager loggerManager)
        {
            this._loggerManager = loggerManager;
            this._stepsScope = scope;
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Only the reference is dropped; the scope is not cleared or disposed here, because it
            // is owned by whoever passed it in. Every later call then takes its no-scope branch,
            // logs a warning and returns an empty result instead of throwing.
            this._stepsScope = null;
            GC.SuppressFinalize(this);  // no need for finalizer call now
        }

        /// <summary>
        /// Gets the component from the component store or null if not registered.
        /// </summary>
        /// <param name="stepId">The step ID</param>
        public IWizardStep GetComponent(string stepId)
        {
            // A null scope gives a logged warning and a null result instead of an exception, so
            // scripts keep running. The warning is formatted with the requested ID so the log
            // shows which step was asked for.
            if (this._stepsScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    stepId
                });
                return null;
            }
            return this._stepsScope.GetComponent(stepId);
        }

        /// <summary>
        /// Gets the value of the component.
        /// </summary>
        /// <param name="stepId">The step ID</param>
        public string GetComponentValue(string stepId)
        {
            if (this._stepsScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    stepId
                });
                // An empty string, not null, is returned so scripts can treat the value as text
                // without a null check. They cannot tell it apart from a step whose value really
                // is empty.
                return string.Empty;
            }
            return this._stepsScope.GetComponentValue(stepId);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IWizardStep> GetEnumerator()
        {
            // With no scope this hands back an enumerator over a new empty list, so a script loop
            // simply runs zero times. Each call that finds no scope logs its own warning.
            if (this._stepsScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepsNotFound);
                return new List<IWizardStep>().GetEnumerator();
            }
            return this._stepsScope.GetEnumerator();
        }

        /// <summary>
        /// Registers the component.
        /// </summary>
        /// <param name="step">The step.</param>
        public void RegisterComponent(IWizardStep step)
        {
            if (this._stepsScope == null)
            {
                // The ID comes from the step argument itself, so a null step throws here instead
                // of being logged. With a scope present, null handling is left to the scope.
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    step.Identyfier
                });
                return;
            }
            this._stepsScope.RegisterComponent(step);
        }

        /// <summary>
        /// Sets the value of the component.
        /// </summary>
        /// <param name="stepId">The step ID.</param>
        /// <param name="value">The step value.</param>
        public void SetComponentValue(string stepId, string value)
        {
            if (this._stepsScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    stepId
                });
                return;
            }
            this._stepsScope.SetComponentValue(stepId, value);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator repeats the generic guard, so both access paths behave
            // the same when no scope is set.
            if (this._stepsScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepsNotFound);
                return new List<IWizardStep>().GetEnumerator();
            }
            return this._stepsScope.GetEnumerator();
        }

        /// <summary>
        /// Unregisters the component.
        /// </summary>
        /// <param name="step">The step.</param>
        public void UnRegisterComponent(IWizardStep step)
        {
            // No scope means nothing is removed, and a warning with the step's ID is logged. As
            // with registering, a null step throws when the ID is read.
            if (this._stepsScope == null)
            {
                this._loggerManager.LogWarning(ExportedObjects.Resources.Strings.StepmIdValueWasNotFound_Fmt, new object[]
                {
                    step.Identyfier
                });
                return;
            }
            this._stepsScope.UnRegisterComponent(step);
        }
    }
}
