/*
 * Keeps a sorted map from ItemIdentifier to text and hands out copies of it, optionally filtered.
 * Adding and removing take a raw ulong and convert it explicitly to ItemIdentifier, while GetItem
 * takes an ItemIdentifier directly. The GetItems overloads build new dictionaries, so callers
 * cannot change the stored map through them. IdentifyItemTypes uses the filtered GetItems to count
 * entries per Type.
 */
namespace LocalizationEditor.DriveTextFileHandling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

	public class CustomTextContainer
	{
		#region Constructors and Destructors

		public CustomTextContainer ()
		{
			this._items = new SortedDictionary<ItemIdentifier, string> ();
		}

		#endregion

		#region Fields

		private readonly SortedDictionary<ItemIdentifier, string> _items;

		#endregion

		#region Public Properties

		public int Count => this._items.Count;

		#endregion

		#region Public Methods and Operators

		public void AddOrReplaceText (ulong identifier, string text)
		{
			// The indexer assignment adds a new key or overwrites the existing text, so for a
			// duplicate identifier only the last text is kept.
			this._items [ (ItemIdentifier) identifier ] = text;
		}

		public string GetItem (ItemIdentifier identifier)
		{
			if (this._items.TryGetValue (identifier, out var item))
			{
				return item;
			}

			// A missing identifier gives an empty string, not null or an exception.
			return string.Empty;
		}

		public SortedDictionary<ItemIdentifier, string> GetItems (bool is64Bit)
		{
			// The map is filtered on Is64Bit and rebuilt as a new SortedDictionary, ordered by the
			// same default comparer as the stored map.
			return new SortedDictionary<ItemIdentifier, string> (this._items.Where (x => x.Key.Is64Bit == is64Bit)
					 .ToDictionary (x => x.Key, x => x.Value));
		}

		public SortedDictionary<ItemIdentifier, string> GetItems ()
		{
			return new SortedDictionary<ItemIdentifier, string> (this._items.ToDictionary (x => x.Key, x => x.Value));
		}

		public SortedDictionary<ushort, ushort> IdentifyItemTypes (bool is64Bit)
		{
			// The filtered items are grouped by Key.Type and each group's size is stored as a
			// ushort, so three entries of type 5 give the pair 5 → 3.
			return new SortedDictionary<ushort, ushort>
					 (this.GetItems(is64Bit).GroupBy (p => p.Key.Type)
						  .ToDictionary (type => type.Key,
								x => (ushort) x.ToList().Count)
					 );
		}

		public void RemoveText (ulong identifier)
		{
			// Removing an identifier that is not present does nothing.
			this._items.Remove ((ItemIdentifier) identifier);
		}

		#endregion
	}
}
