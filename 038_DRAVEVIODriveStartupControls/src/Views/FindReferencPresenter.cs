/*
 * Performs a case-insensitive substring search over the metadata values of wizard steps and shows
 * the hits in a view. The view and the metadata provider come in through the constructor. Each
 * search first clears the view's old results, then walks every step's values and adds one result
 * per match.
 */
namespace DRAVEVIO.DriveStartup.Controls.Views
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using DRAVEVIO.DriveStartup.WizardEngine;
	using DRAVEVIO.DriveStartup.WizardEngine.Steps;

	public class FindReferencPresenter
	{
		#region Fields

		private readonly IMetaDataProvider<IWizardStep> metaDataProvider;

		private readonly IFindReferenceResultsView view;

		#endregion

		#region Constructors and Destructors

		public FindReferencPresenter(IFindReferenceResultsView view, IMetaDataProvider<IWizardStep> metaDataProvider)
		{
			this.view = view;
			this.metaDataProvider = metaDataProvider;
		}

		#endregion

		#region Public Methods and Operators

		/// <summary>
		/// An empty search text matches every value, because Contains with an empty string is true.
		/// </summary>
		public virtual void Search(string text)
		{
			text = text.ToLower();
			this.view.ClearResults();
			using (IEnumerator<MetaData<IWizardStep>> metaData = this.metaDataProvider.GetData().GetEnumerator())
			{
				while (metaData.MoveNext())
				{
					MetaData<IWizardStep> md = metaData.Current;
					// Null values become empty strings before lowercasing. Both sides are
					// lowercased, so "Motor" matches "MOTOR".
					using (IEnumerator<String> searchData = md.Data.Values.Select((value) => (value ?? string.Empty).ToLower()).GetEnumerator())
					{
						while (searchData.MoveNext())
						{
							String data = searchData.Current;
							if (!data.Contains(text))
							{
								continue;
							}

							// The lowercased value is passed, not the original. A step with two
							// matching values is added twice.
							this.view.AddResult(data, md.Element);
						}
					}
				}
			}
		}

		#endregion
	}
}
