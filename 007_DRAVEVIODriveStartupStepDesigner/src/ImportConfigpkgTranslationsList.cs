/*
 * Lets a bound grid sort import items in wizard step order whatever column is chosen, using a step
 * comparer built once from the root steps passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
	public class ImportConfigpkgTranslationsList : BindingList<ImportConfigpkgTranslationsGridItem>
	{
		protected WizardStepsOrderingComparer m_wizardStepsOrderingComparer;

		public ImportConfigpkgTranslationsList(IList<ImportConfigpkgTranslationsGridItem> list, IEnumerable<IWizardStep> rootSteps) : base(list)
		{
			m_wizardStepsOrderingComparer = new WizardStepsOrderingComparer(rootSteps);

		}

		protected override bool SupportsSortingCore
		{
			get { return true; }
		}

		protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
		{
			var orderedList = (List<ImportConfigpkgTranslationsGridItem>)Items;

			// The property descriptor is unused; items compare only by their connected steps, and
			// descending order is the ascending result reversed.
			orderedList.Sort((c, e) => m_wizardStepsOrderingComparer.Compare(c.FetchConnectedStep(), e.FetchConnectedStep()));

			if (direction == ListSortDirection.Descending)
				orderedList.Reverse();

			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}
	}
}
