namespace DRAVEVIO.DriveStartup
{
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Api;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using global::Core.Lib.Extensions;
    using System.Collections.Generic;
    using System.Linq;
    using ResourcesLib;
    /// <summary>
    /// A MetaDataProvider providing meta information about <see cref="IWizardStep"/> instances.
    /// </summary>
    public class StepMetaDataProvider : IMetaDataProvider<IWizardStep>
    {
        /// <summary>
        /// The navigation service providing the wizard steps.
        /// </summary>
        private readonly INavigationService navigationService;
        /// <summary>
        /// Initializes a new instance of the <see cref="StepMetaDataProvider"/> class.
        /// </summary>
        /// <param name="navigationService">An instance of a <see cref="INavigationService"/>.</param>
        public StepMetaDataProvider(INavigationService navigationService)
        {
            this.navigationService = navigationService;
        }
        /// <summary>
        /// Gets meta information about specified <see cref="IWizardStep"/>s.
        /// </summary>
        /// <returns>The existing meta information.</returns>
        public IEnumerable<MetaData<IWizardStep>> GetData()
        {
            // Flattens the whole step tree, sub-steps included, and lets each step contribute its
            // own entry plus one per nested component.
            return this.navigationService.RootSteps.Descendants(step => step.SubSteps).SelectMany(this.GetData);
        }
        /// <summary>
        /// Gets the meta data from the specified <paramref name="step"/> if it is visible.
        /// </summary>
        /// <param name="step">The <see cref="IWizardStep"/> to read meta data from.</param>
        /// <returns>The meta data of the <paramref name="step"/> as a <see cref="MetaData{IWizardStep}"/>.</returns>
        private IEnumerable<MetaData<IWizardStep>> GetData(IWizardStep step)
        {
            MetaData<IWizardStep> meta = new MetaData<IWizardStep>(step);
            // A hidden step yields nothing, and neither do its components. Its sub-steps are still
            // visited separately by the outer traversal, so each of them is judged by its own
            // visibility.
            if (!step.Visible)
            {
                yield break;
            }

            // All three keys are added to a freshly created entry, so they never collide.
            meta.Data.Add(Strings.NavTitle, step.TranslatedDisplayName);
            meta.Data.Add(Strings.DataBinding, step.DataBinding);
            meta.Data.Add(Strings.WizardItemDesc, step.TranslatedDescription);
            yield return meta;

            // Each nested component gets its own entry, but every entry is still keyed to the
            // owning step, so a match on any component resolves to that step. Only the component's
            // title, binding and description differ from the step's own entry.
            foreach (IWizardComponent cmp in step.ChildComponents.Descendants(cmp => cmp.ChildComponents))
            {
                meta = new MetaData<IWizardStep>(step);
                meta.Data.Add(Strings.NavTitle, cmp.TranslatedDisplayName);
                meta.Data.Add(Strings.DataBinding, cmp.DataBinding);
                meta.Data.Add(Strings.WizardItemDesc, cmp.TranslatedDescription);
                yield return meta;
            }
        }   
    }
}
