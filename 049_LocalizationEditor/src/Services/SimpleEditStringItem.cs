/*
 * Holds a localizable item's maximum length and its translations, each pairing original and
 * translated text under a numeric id.
 */
namespace LocalizationEditor.Services
{
    using Views;
    using System.Collections.Generic;

    public class SimpleEditLocalizableItem : LocalizableItem
    {
        #region Public Properties

        public uint MaxLength { get; set; }
	    public List<Translation> Texts { get; set; } = new List<Translation>();

	    #endregion
	}

	public class Translation
	{
		/// <summary>
		/// Id 0 marks an empty translation, per IsEmpty; both texts start as empty strings, not
		/// null.
		/// </summary>
		public Translation() : this(0) { }
		public Translation(uint id)
		{
			Id = id;
			Original = string.Empty;
			Translated = string.Empty;
		}

		/// <summary>
		/// Id of translation.
		/// </summary>
		public uint Id { get; set; }

		/// <summary>
		/// Original text.
		/// </summary>
		public string Original { get; set; }

		/// <summary>
		/// Translate text.
		/// </summary>
		public string Translated { get; set; }

		public bool IsEmpty()
		{
			return Id == 0;
		}
	}

}
