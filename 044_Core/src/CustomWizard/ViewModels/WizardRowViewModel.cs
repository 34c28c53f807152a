/*
 * A wizard row view model that carries an arbitrary DataSource object on top of the dynamic view
 * model behavior.
 */
using Core.Lib.DynamicViewModels;
using System;

namespace Core.CustomWizard.ViewModels
{
    public class WizardRowViewModel
        : DynamicViewModel
    {
        public WizardRowViewModel()
        {
        }

        public WizardRowViewModel(DynamicViewModel parent)
            : base(parent)
        {
        }

        public Object DataSource { get; set; }

        protected override void Dispose(bool disposing)
        {
            // Drops the row's reference to its data before the base disposal runs.
            DataSource = null;
            base.Dispose(disposing);
        }
    }
}
