/*
 * Event data holding a collection of configuration items, created as an empty list so handlers can
 * add to it without null checks.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public class StepAppliedEventArgs : EventArgs
    {
        public virtual ICollection<DRAVEVIO.WizardEngine.Api.Configuration.ConfigurationItem> Items { get; set; }

        public StepAppliedEventArgs()
        {
            this.Items = new List<Configuration.ConfigurationItem>();
        }
    }
}
