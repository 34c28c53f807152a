using System;
using System.Collections;
using System.Collections.ObjectModel;
using DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
	/// <summary>
	/// List of IWizardComponents.
	/// </summary>
	public class WizardComponentCollection : Collection<IWizardComponent>, IDisposable
	{
		private IWizardComponent owner;
		
		/// <summary>
		/// Constructs a new WizardComponentCollection.
		/// </summary>
		/// <param name="owner">The owner WizardStep of the WizardComponentCollection.</param>
		public WizardComponentCollection( IWizardComponent owner ) : base()
		{
			this.owner = owner;
		}
		
		#region Dispose, Finalize, Clear
		/// <summary>
		/// Disposes the WizardComponentCollection.
		/// </summary>
		public virtual void Dispose()
		{
			// Clear does not notify the owner, because only insertion is overridden; removals are
			// never reported.
			Clear();
			owner = null;
			GC.SuppressFinalize( this );
		}
		/// <summary>
		/// Finalize method calls Dispose.
		/// </summary>
		~WizardComponentCollection()
		{
			// Runs on the finalizer thread, where the list and owner may already be finalized.
			Dispose();
		}
		#endregion Dispose, Finalize, Clear

		#region Item add/remove overrides
		/// <summary>
		/// Inserts a WizardComponent into the WizardComponentCollection.
		/// </summary>
		/// <param name="index">Index where the WizardComponent is inserted.</param>
		/// <param name="item">The IWizardComponent to insert.</param>
		protected override void InsertItem( int index, IWizardComponent item )
		{
			base.InsertItem( index, item );
			// The owner is told after the item is already in the list, so it can see the new child
			// in place. A null owner throws here, including after Dispose.
			owner.ChildComponentAdded( item );
		}
		#endregion Item add/remove overrides
		
		/// <summary>
		/// Sort
		/// </summary>
		/// <param name="comparer">Comparer to use when sorting.</param>
		public virtual void Sort( IComparer comparer )
		{
			// Exchange sort, quadratic in Count and not stable, so equal items may change order.
			// Swaps go through the indexer and SetItem, which is not overridden, so the owner is
			// not notified of reordering.
			for (int i = 0; i < Count; i++)
			{
				for (int j = i + 1; j < Count; j++)
				{
					if (0 < comparer.Compare( this[i], this[j] ))
					{
						swap( i, j );
					}
				}
			}
		}
        
		private void swap( int i, int j )
		{
			IWizardComponent temp;
			
			temp = this[j];
			this[j] = this[i];
			this[i] = temp;
		}
	}
}
