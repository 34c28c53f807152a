/*
 * Holds one parsed drive params file: the raw header bytes and a sorted map from parameter
 * identifiers to 32-bit values. Items returns a copy of the map, while GetHeader returns the
 * stored array itself. The header stays null until SetHeader is called.
 */
namespace LocalizationEditor.DriveTextFileHandling
{
    using System.Collections.Generic;

	public class ParamsContainer
	{
		#region Constructors and Destructors

		public ParamsContainer ()
		{
			this._items = new SortedDictionary<uint, uint> ();
		}

		#endregion

		#region Fields

		private readonly SortedDictionary<uint, uint> _items;

		private byte [ ] _header;

		#endregion

		#region Public Properties

		/// <summary>
		/// This is null until SetHeader has been called.
		/// </summary>
		public int? HeaderSize => this._header?.Length;

        public SortedDictionary<uint, uint> Items => new SortedDictionary<uint, uint>(this._items);

		#endregion

		#region Public Methods and Operators

		public void AddOrReplaceValue (uint identifier, uint value)
		{
			this._items [ identifier ] = value;
		}

		public byte [ ] GetHeader ()
		{
			return this._header;
		}

		public uint? GetItem (uint identifier)
		{
			if (this._items.TryGetValue (identifier, out var item))
			{
				return item;
			}

			// An absent identifier gives null, which keeps it distinct from a stored value of 0.
			return null;
		}

		public void RemoveValue (uint identifier)
		{
			this._items.Remove (identifier);
		}

		public void SetHeader (byte [ ] headerContent)
		{
			this._header = headerContent;
		}

		#endregion
	}
}
