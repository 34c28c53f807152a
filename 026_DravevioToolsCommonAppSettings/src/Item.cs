using System;

namespace Dravevio.Tools.Common.AppSettings
{
    /// <summary>
    /// Represents an app setting item with key value pair.
    /// </summary>
    [Serializable]
    public class Item
    {
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key { get; set;}

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class.
        /// </summary>
        internal Item()
            { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public Item(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                // An empty key also throws ArgumentNullException, so a null or empty key can never
                // enter the list through this constructor.
                throw new ArgumentNullException(nameof(key), key);
            }

            Key = key;
            // Stores null as an empty string, so a newly added item never holds a null value.
            Value = value ?? string.Empty;
        }
    }
}
