using System.Collections.Generic;
using System.IO.Abstractions;
using System.Text;
using Core.Lib.Interface;
using IniParser;
using IniParser.Exceptions;
using IniParser.Model;
using IniParser.Model.Configuration;
using IniParser.Model.Formatting;
using IniParser.Parser;

namespace Core.Lib.IniParsing;

public partial class IniFileHandler : IIniFileHandler
{
    private readonly ICustomLogger? _logger;

    private IniData? _ini;
    private string _loadedFile;

    private CustomFileIniDataParser FileIniDataParser { get; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="IniFileHandler" /> class.
    /// </summary>
    public IniFileHandler(IFileSystem fileSystem, ICustomLogger logger)
    {
        const bool allowCreateSectionsOnFly = false;
        IniDataParser parser;
        _logger = logger;

        var config = new IniParserConfiguration
        {
            AssigmentSpacer = string.Empty,
            AllowCreateSectionsOnFly = allowCreateSectionsOnFly
        };
        parser = new IniDataParser(config);

        FileIniDataParser = new CustomFileIniDataParser(fileSystem, parser, logger);
    }

    /// <summary>
    /// True only after a successful load or a save under a new name.
    /// </summary>
    public bool IsLoaded => !string.IsNullOrEmpty(LoadedFile);

    public string LoadedFile
    {
        get => _loadedFile;
        private set => _loadedFile = value;
    }

    public bool Add(string section, string key, string value, bool updateIfExistsAlready = true)
    {
        if (!ContainsSection(section)) return false;

        // Update calls back into Add only when the key is missing, and this branch calls Update
        // only when the key exists, so the two never loop.
        if (updateIfExistsAlready && _ini[section].ContainsKey(key)) return Update(section, key, value);

        // Returns the parser's result, which reports whether the key was added.
        return _ini[section].AddKey(key, value);
    }


    /// <summary>
    ///     Gets a boolean value indicating whether the instance contains a section by name or not
    /// </summary>
    /// <param name="section">name of the section</param>
    /// <returns>true if the section is found in the loaded file</returns>
    public bool ContainsSection(string section)
    {
        // Returns false when no file has been loaded yet, as well as for an unknown section.
        return _ini?[section] != null;
    }

    /// <summary>
    ///     Gets a parameter value by the provided section name and point
    /// </summary>
    /// <param name="section">Section name to look into</param>
    /// <param name="key">key to find</param>
    /// <returns>Value string data if found, null if the section or the key are not found in the loaded file</returns>
    public string Get(string section, string key)
    {
        if (!ContainsSection(section)) return null;

        // A missing key gives null instead of an empty string.
        if (_ini[section][key] == null) return null;

        return (string)_ini[section][key];
    }

    /// <summary>
    ///     Gets all available keys by the provided section name
    /// </summary>
    /// <param name="section">Section name</param>
    /// <returns>Null if the section do not exists, empty list if the section exits but has no keys defined</returns>
    public IList<string> GetKeys(string section)
    {
        if (!ContainsSection(section)) return null;

        var retVal = new List<string>();
        foreach (var key in _ini[section])
        {
            retVal.Add(key.KeyName);
        }

        return retVal;
    }

    /// <summary>
    ///     Returns all current available sections.
    /// </summary>
    /// <returns>null if no file is loaded, a string list with the sections</returns>
    public IList<string> GetSections()
    {
        // Null tells the caller that nothing is loaded; a loaded file with no sections gives an
        // empty list.
        if (_ini == null) return null;

        var retVal = new List<string>();
        foreach (var section in _ini.Sections)
        {
            retVal.Add(section.SectionName);
        }

        return retVal;
    }

    /// <summary>
    ///     Loads the Ini file specified
    /// </summary>
    /// <param name="filename">path to the file</param>
    /// <returns>false if the file couldn't be found or if its format is invalid</returns>
    public bool Load(string filename)
    {
        // LoadedFile is cleared before reading, so a failed load leaves IsLoaded false, although
        // _ini keeps the data of the previous load.
        LoadedFile = string.Empty;
        if (string.IsNullOrEmpty(filename))
        {
            return false;
        }

        try
        {
            _ini = FileIniDataParser.ReadFile(filename);

            LoadedFile = filename;
            return true;
        }
        catch (ParsingException ex)
        {
            _logger?.Debug(ex.Message);
            return false;
        }
    }

    /// <summary>
    ///     Loads the Ini file specified using the unicode type encoding
    /// </summary>
    /// <param name="filename">path to the file</param>
    /// <returns>false if the file couldn't be found or if its format is invalid</returns>
    public bool LoadFileWithUnicodeEncoding(string filename)
    {
        LoadedFile = string.Empty;
        if (string.IsNullOrEmpty(filename))
        {
            return false;
        }

        try
        {
            // Reads as UTF-8, whereas Load uses the parser's default encoding.
            _ini = FileIniDataParser.ReadFile(filename, Encoding.UTF8);

            LoadedFile = filename;
            return true;
        }
        catch (ParsingException ex)
        {
            _logger?.Debug(ex.Message);
            return false;
        }
    }

    public bool Remove(string section, string key)
    {
        return ContainsSection(section) ? _ini[section].RemoveKey(key) : false;
    }

    public bool Save(string filename = null)
    {
        // Saving needs a file loaded first, even when a new filename is passed.
        if (string.IsNullOrEmpty(LoadedFile)) return false;

        if (!string.IsNullOrEmpty(filename))
        {
            LoadedFile = filename;
        }

        // The filename, when given, replaces LoadedFile for later saves as well, and the file is
        // written in ASCII encoding.
        FileIniDataParser.WriteFile(LoadedFile, _ini, new CustomIniDataFormatter(_ini.Configuration), Encoding.ASCII);

        return true;
    }

    /// <summary>
    ///     Saves the file using Unicode encoding
    /// </summary>
    /// <param name="filename">file path, if null, last loaded file is used </param>
    public bool SaveWithUnicodeEncoding(string filename = null)
    {
        if (_ini == null) return false;

        // A given filename is used and kept as LoadedFile; without one, the last loaded file is
        // required.
        if (string.IsNullOrEmpty(filename))
        {
            if (string.IsNullOrEmpty(LoadedFile)) return false;
        }
        else
        {
            LoadedFile = filename;
        }

        FileIniDataParser.WriteFile(LoadedFile, _ini, new CustomIniDataFormatter(_ini.Configuration), Encoding.Unicode);

        return true;
    }

    public bool Update(string section, string key, string value, bool createIfNotExistingYet = true)
    {
        if (ContainsSection(section))
        {
            if (_ini[section].ContainsKey(key))
            {
                _ini[section][key] = value;
                return true;
            }

            // When the key is missing it is added here; UpdateAllSections passes false so that
            // sections lacking the key are left unchanged.
            if (createIfNotExistingYet) return Add(section, key, value);
        }

        return false;
    }

    public void UpdateAllSections(string key, string value)
    {
        var sections = _ini?.Sections;
        if (sections == null) return;
        foreach (var section in sections)
        {
            // Sections without the key are skipped instead of having the key created.
            Update(section.SectionName, key, value, false);
        }
    }
}
