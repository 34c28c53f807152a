using System.Collections.Generic;

namespace Core.Lib.IniParsing
{
    /// <summary>
    /// Wraps one loaded INI file; the accessors work only after Load has succeeded, as shown by
    /// IsLoaded.
    /// </summary>
    public interface IIniFileHandler
    {
        bool IsLoaded { get; }
        /// <summary>
        /// Path of the file last loaded, which Save uses when no filename is given.
        /// </summary>
        string LoadedFile { get; }

        /// <summary>
        /// Adds a Key,Value pair to the section, optionally updates it if it exists already (value is updated).
        /// </summary>
        /// <param name="section">Section of the key to be added. Should be the containing section of the target key.</param>
        /// <param name="key">
        /// Name of the key to be added. If the key with the given key name already exists within the section,
        /// it could be updated based on the updateIfExistsAlready value.
        /// </param>
        /// <param name="value">Value of the key to be added.</param>
        /// <param name="updateIfExistsAlready">
        /// Whether to update the target key if it exists already. If its false and the target key exists, an exception
        /// will be thrown.
        /// </param>
        /// <returns>
        /// true if a new key was added with the given key name and value to the given target section; false otherwise.
        /// </returns>
        bool Add(string section, string key, string value, bool updateIfExistsAlready = true);

        /// <summary>
        /// Returns whether the section with the given section name is within the loaded ini file.
        /// </summary>
        /// <param name="section">Name of the section whose existence is to be verified.</param>
        /// <returns>true if section exists in the loaded ini file; false otherwise.</returns>
        bool ContainsSection(string section);

        /// <summary>
        /// Returns the value of the key with the target name from the target section, if the key with the given name
        /// exists inside the specified section.
        /// </summary>
        /// <param name="section">Target section which is supposed to contain the target key.</param>
        /// <param name="key">Target key whose value is going to be retrieved. The value of this key will be returned.</param>
        /// <returns>Value of the target key from the target section if it ecists.</returns>
        string Get(string section, string key);

        /// <summary>
        /// Returns the list of keys from the target section.
        /// </summary>
        /// <param name="section">Target section whose key list is going to be retrieved.</param>
        /// <returns>List of keys from the target section.</returns>
        IList<string> GetKeys(string section);

        /// <summary>
        /// Returns a list of sections from the currently loaded ini file.
        /// </summary>
        /// <returns>List of sections in the ini file.</returns>
        IList<string> GetSections();

        /// <summary>
        /// Loads the file and section key maps it contains as we retrieved with the given file name through the parser
        /// that it was instantiated with. This method will handle and log parsing exceptions, return false; otherwise
        /// instantiate a IniData out of the retrieved data and assign it to the internal IniData instance that this
        /// instance is managing.
        /// </summary>
        /// <param name="filename">The name of the ini file to be loaded (parsed).</param>
        /// <returns>True if the file could be retrieved and parsed; false otherwise.</returns>
        bool Load(string filename);

        /// <summary>
        /// Loads the file with given filename with UnicodeEncoding so that a UTF-8 file would be correctly loaded.
        /// When the resulting IniData is about to be managed, the Unicode encoding will be changed to UTF-8.
        /// </summary>
        /// <param name="filename">Name of the ini file to be loaded with UnicodeEncoding.</param>
        /// <returns>
        /// true if the jini file could be loaded with UnicodeEncoding and the results could be populated 
        /// into an IniData instance that is to be managed by this instance; false otherwise.
        /// </returns>
        bool LoadFileWithUnicodeEncoding(string filename);

        /// <summary>
        /// Removes the key with the given key name from the target section, if the key exists.
        /// </summary>
        /// <param name="section">Target section that is supposed to contain the key with the given key name.</param>
        /// <param name="key">Target key name of the key that is going to be removed from the target section.</param>
        /// <returns>
        /// true if the key with the given name has existed inside the given target section and is removed
        /// successfully. false if the key with the given name does not exist inside the given target section or
        /// the target section does not exist.
        /// </returns>
        bool Remove(string section, string key);

        /// <summary>
        /// Saves the internal ini data into the currently loaded ini file through the parser that it was instantiated
        /// with. If the filename parameter is not null, this will first assign the filename to the internal Filename
        /// parameter of the parser used before saving. This method will handle and log parsing exceptions, return false;
        /// otherwise return true if the data was successfully saved to the file that was loaded.
        /// </summary>
        /// <param name="filename">
        /// The name of the ini file that the internal data is to be saved, optional.
        /// </param>
        /// <returns>True if the data could be save to the target file; false otherwise.</returns>
        bool Save(string filename = null);

        /// <summary>
        /// Saves the internal ini data into the currently loaded ini file through the parser that it was
        /// instantiated with with Unicode encoding so that it would be saved in UTF-8.
        /// </summary>
        /// <param name="filename">
        /// The name of the ini file that the internal data is to be saved with Unicode encoding, optional.
        /// </param>
        /// <returns>True if the data could be save to the target file with Unicode encoding; false otherwise.</returns>
        bool SaveWithUnicodeEncoding(string filename = null);

        /// <summary>
        /// Upadates a Key in the given section, optionally if the target key doesnt exist it can be
        /// created (added).
        /// </summary>
        /// <param name="section">Section containing the target key.</param>
        /// <param name="key">
        /// Name of key whose value will be updated. If the key is not contained within the given target section, it can
        /// be added to the target section depending on the createIfNotExistingYet parameter.
        /// </param>
        /// <param name="value">
        /// Value of the key to be updated, target key will be updated to have the same value.
        /// </param>
        /// <param name="createIfNotExistingYet">
        /// Whether to create the key with the given name into the target section that is supposed to contain it,
        /// if it doesnt exist yet. If its false and the target key doesnt exist, an exception will be thrown.
        /// </param>
        /// <returns>
        /// true if the target key exists within the target section and the value of the target key
        /// could be updated successfully.
        /// </returns>
        bool Update(string section, string key, string value, bool createIfNotExistingYet = true);
        /// <summary>
        /// Sets key to value in every section.
        /// </summary>
        void UpdateAllSections(string key, string value);
    }
}
