using System;
using System.Collections.ObjectModel;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// List of IWizardSteps.
    /// </summary>
    public class WizardStepCollection : Collection<IWizardStep>, IDisposable
    {
        private IWizardStep ownerStep;
        /// <summary>
        /// Constructs a new WizardStepCollection.
        /// </summary>
        /// <param name="owner">The owner WizardStep of the WizardStepCollection.</param>
        public WizardStepCollection(IWizardStep owner)
            : base()
        {
            this.ownerStep = owner;
        }

        #region Dispose, Finalize, Clear
        /// <summary>
        /// Disposes the collection, notifying the owner step of each removed sub step.
        /// </summary>
        public virtual void Dispose()
        {
            // Each sub step is reported as removed before Clear, since Clear calls ClearItems,
            // which is not overridden and would skip the notification.
            if (ownerStep != null)
            {
                foreach (IWizardStep subStep in this)
                {
                    ownerStep.OnSubStepRemoved(subStep);
                }
            }
            // After this the owner is null, so any later insert or remove throws.
            Clear();
            ownerStep = null;
        }
        #endregion Dispose, Finalize, Clear
        #region Item add/remove overrides
        /// <summary>
        /// Inserts a WizardStep into the WizardStepCollection.
        /// </summary>
        /// <param name="index">Index where the WizardStep is inserted.</param>
        /// <param name="item">The IWizardStep to insert.</param>
        protected override void InsertItem(int index, IWizardStep item)
        {
            base.InsertItem(index, item);
            ownerStep.OnSubStepAdded(item);
        }
        /// <summary>
        /// Removes a WizardStep from the WizardStepCollection.
        /// </summary>
        /// <param name="index">Index for the WizardStep to remove.</param>
        protected override void RemoveItem(int index)
        {
            // Read the item first; after base removal the index points to the next item.
            IWizardStep subStep = this[index];
            base.RemoveItem(index);
            // The owner is notified only after removal, so it no longer finds the step in the
            // list.
            ownerStep.OnSubStepRemoved(subStep);
        }
        #endregion Item add/remove overrides

    }
}
