using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.WizardEngine.Steps
{
	/// <summary>
	///   Manages creation / parsing of linked steps
	/// </summary>
	public class WizardStepLinkedStepManager
        : IWizardStepLinkedStepManager
    {
        /// <summary>
		///   Holds reference to the scope manager
		/// </summary>
		private readonly IComponentScopeManager<IWizardStep> _stepsScopeManager;

		/// <summary>
		///  Initializes a new instance of the <see cref="WizardStepLinkedStepManager"/> class.
		/// </summary>
		/// <param name="stepsScopeManager">The steps scope manager.</param>
		public WizardStepLinkedStepManager(IComponentScopeManager<IWizardStep> stepsScopeManager)
		{
			_stepsScopeManager = stepsScopeManager;
		}

        /// <summary>
		/// Copies the configuration item to similar steps.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="name">The name of the configuration element to be shared; in case it is empty or null, it will share all configuration items.</param>
		/// <param name="validator">The validator to check the similar step; default checks if the step is general.</param>
		/// <returns></returns>
		public List<IWizardStep> CopyConfigurationItemToSimilarSteps(IWizardStep source, string name, Func<IWizardStep, bool> validator = null)
        {
            var retValue = new List<IWizardStep>();
            // A null source or a source with no configuration list returns an empty list, so
            // callers never receive null.
            if (source == null || source.Configuration == null)
            {
                return retValue;
            }

            // Only items owned by the source are shared; items it received from another step are
            // not passed on again. The query is lazy and is re-evaluated for each target step.
            var itemsToShare = string.IsNullOrEmpty(name)
                                    ? source.Configuration.Where(x => x.Owner == source)
                                    : source.Configuration.Where(x => x.Owner == source && x.Name == name);

            // Returning early when nothing matches keeps every step out of the result, so no step
            // is refreshed needlessly.
            if (itemsToShare.Count() == 0)
            {
                return retValue;
            }
            
            // Candidates are every created step across all scopes with the same identifier;
            // several instances may share one identifier.
            foreach (var step in _stepsScopeManager.GetAllCreated().SelectMany(scope => scope).Where(x => x != null && x.Identyfier == source.Identyfier))
            {
                // The source is skipped so it never overwrites its own items or appears in the
                // result.
                if (step == source)
                {
                    continue;
                }

                if (validator != null)
                {
                    if (!validator(step))
                    {
                        continue;
                    }
                }

                // sharing condition: source is on the 'Configuration' list of the step (store in application state) and it has same identifier (has many same id's: but identical steps)
                foreach (var item in itemsToShare)
                {
                    // Set may return null; the value is then not copied in full and ownership
                    // stays unchanged, but the step is still added to the result.
                    var ciCreated = step.Configuration.Set(item.Name, item.Value);
                    if (ciCreated != null)
                    {
                        ciCreated.CopyData(item);
                        // Ownership moves to the target so that a later copy from that step treats
                        // the item as its own.
                        ciCreated.Owner = step;
                    }
                }

                retValue.Add(step);
            }

            return retValue;
        }

        /// <summary>
		/// Copies the configuration to similar steps.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="validator">The validator to be used to check target step.</param>
		/// <returns></returns>
		public List<IWizardStep> CopyConfigurationToSimilarSteps(IWizardStep source, Func<IWizardStep, bool> validator = null)
        {
            return CopyConfigurationItemToSimilarSteps(source, string.Empty, validator);
        }

        /// <summary>
		/// Updates the general steps from the specified step.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		public List<IWizardStep> UpdateGeneralSteps(IWizardStep source)
        {
            // Only hidden general steps are refreshed here; visible ones keep their current
            // configuration.
            var ret = CopyConfigurationToSimilarSteps(source, x => x.IsGeneral && !x.Visible);
            // A refresh is forced because the copy changes configuration without going through the
            // step's own state update.
            ret.ForEach(x => x.ForceRefreshState());
            return ret;
        }
	}
}
