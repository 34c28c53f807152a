using System.Globalization;
using Core.Lib.Interface;
using LocalizationEditor.DriveTextFileHandling;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LocalizationEditor.Services;

public class LocalizableItemsService : ILocalizableItemsService, IDisposable
{
    private readonly IDriveParamsFileGenerator driveParamsFileGenerator;

    private readonly IDriveParamsFileReader driveParamsFileReader;

    private readonly IDriveTextFileGenerator driveTextFileGenerator;

    private readonly IDriveTextFileReader driveTextFileReader;

    private int channel;

    // An IDriveDataProvider instance which gives access to the localizable data
    private IDriveDataProvider driveProvider;

    private bool isDisposed;

    // The logger reference
    private ICustomLogger logger;

    private int node;

    // A reference on an IMappingFileParser object
    private IMappingFileParser parser;

    /// <summary>
    ///     Initializes a new instance of the <see cref="LocalizableItemsService" /> class.
    /// </summary>
    /// <param name="logger">The dependency injected logger reference.</param>
    /// <param name="driveProvider">The dependency injected driveProvider reference.</param>
    /// <param name="parser">The dependency injected parser reference.</param>
    /// <param name="driveTextFileReader">The dependency injected driveTextFileReader reference.</param>
    /// <param name="driveTextFileGenerator">The dependency injected driveTextFileGenerator reference.</param>
    /// <param name="driveParamsFileReader">The dependency injected driveParamsFileReader reference.</param>
    /// <param name="driveParamsFileGenerator">The dependency injected driveParamsFileGenerator reference.</param>
    public LocalizableItemsService(ICustomLogger logger,
        IDriveDataProvider driveProvider,
        IMappingFileParser parser,
        IDriveTextFileReader driveTextFileReader,
        IDriveTextFileGenerator driveTextFileGenerator,
        IDriveParamsFileReader driveParamsFileReader,
        IDriveParamsFileGenerator driveParamsFileGenerator)
    {
        this.logger = logger;
        this.driveProvider = driveProvider;
        this.parser = parser;
        this.driveTextFileReader = driveTextFileReader;
        this.driveTextFileGenerator = driveTextFileGenerator;
        this.driveParamsFileReader = driveParamsFileReader;
        this.driveParamsFileGenerator = driveParamsFileGenerator;
    }

    /// <summary>
    ///     Attach the service to a specific dive.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="node">The node.</param>
    public void AttachToDrive(int channel, int node)
    {
        // Channel and node set here are used by the text methods. The params methods take their
        // own channel and node, except the contact info lookup in GetContactInfoItem, which uses
        // these values.
        this.channel = channel;
        this.node = node;
    }

    /// <summary>
    ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(disposing: true);
    }

    /// <summary>
    ///     Retrieves all translations from a list of localizable items.
    /// </summary>
    /// <param name="items">The list of localizable items from which to retrieve translations.</param>
    /// <returns>An enumerable collection of translations with an identifier.</returns>
    public IEnumerable<Translation> GetAllTranslations(List<LocalizableItem> items)
    {
        // Translations with id 0 are left out because id 0 never matches a stored text. Duplicates
        // are kept here, unlike in the update path.
        return GetTranslations(items, x => x.Id != 0, false);
    }

    /// <summary>
    ///     Returns all the editable localizable items, encoded by the drive files
    /// </summary>
    /// <returns>A list of localizable items or null.</returns>
    public List<LocalizableItem> GetEditableItems()
    {
        try
        {
            // Get the Localizable Mapping File
            var mapping = this.driveProvider.GetFileContent(this.channel, this.node, FileNames.LocalizableMapFileName);
            // A drive without a mapping file yields null rather than an empty list, so callers can
            // tell that no editing is possible.
            if (mapping == null)
            {
                return null;
            }

            // Retrieve all the localizable SimpleEditItems
            var items = this.parser.Parse(mapping);

            // get the custom texts file contents to resolve the translated strings
            var customTextContainer = this.GetCustomTextContainer();

            // Resolve the Simple Edit Items text
            var result = new List<LocalizableItem> { this.GetContactInfoItem(customTextContainer) };

            // Load all the Simple Edit items from the mapping file and add them to the collection
            foreach (var simpleEditLocalizableItem in items.OfType<SimpleEditLocalizableItem>())
            {
                // Items whose main name cannot be resolved are skipped along with all their
                // sub-texts.
                if (!this.ResolveTextItems(simpleEditLocalizableItem, customTextContainer))
                {
                    continue;
                }

                if (simpleEditLocalizableItem.Texts != null)
                {
                    this.UpdateTranslatedStrings(simpleEditLocalizableItem.Texts, customTextContainer);
                }

                result.Add(simpleEditLocalizableItem);
            }

            // Load all the Event items from the mapping file and add them to the collection
            foreach (var eventLocalizableItem in items.OfType<EventLocalizableItem>())
            {
                if (!this.ResolveTextItems(eventLocalizableItem, customTextContainer))
                {
                    continue;
                }

                if (eventLocalizableItem.Names != null)
                {
                    this.UpdateTranslatedStrings(eventLocalizableItem.Names, customTextContainer);
                }

                if (eventLocalizableItem.Descriptions != null)
                {
                    this.UpdateTranslatedStrings(eventLocalizableItem.Descriptions, customTextContainer);
                }

                result.Add(eventLocalizableItem);
            }

            return result;
        }
        catch (Exception e)
        {
            // Any failure during loading discards the partial result and returns null.
            this.logger.Error(e.ToString());
            return null;
        }
    }

    /// <summary>
    ///     Determines whether contact information is enabled for the specified channel and node.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="node">The node.</param>
    /// <returns>
    ///     <c>true</c> if contact information is enabled; otherwise, <c>false</c>.
    /// </returns>
    public bool? IsContactInfoEnabled(int channel, int node)
    {
        try
        {
            var optionsParameterValue = this.GetOptionsParameterValue(channel, node);

            // Any nonzero value counts as enabled, so a stored 2 reads as true; null means the
            // params file could not be read or has no value for parameter 42.
            return !optionsParameterValue.HasValue ? null : optionsParameterValue != 0U;
        }
        catch (Exception e)
        {
            this.logger.Warn($"Could not get the {FileNames.ParamsFileName} file, {e}");
            return null;
        }
    }

    /// <summary>
    ///     Switches the contact information visibility.
    /// </summary>
    /// <param name="ifContactInfoEnabled">if set to <c>true</c> contact information visibility is enabled.</param>
    /// <returns>
    ///     <c>true</c> if the visibility for the specified drive has been updated;
    ///     otherwise, <c>false</c>.
    /// </returns>
    public bool SwitchContactInfoVisibility(int channel, int node, bool ifContactInfoEnabled)
    {
        try
        {
            // Writing needs a params file that has been read successfully, because the rest of its
            // values must be kept. Without it nothing is written.
            var (paramsContainer, readingResult) = this.GetNodeParamsContainer(channel, node);

            if (readingResult != ValidityLevel.Valid)
            {
                this.logger.Warn("Params file not found. Node could be not compatible with Command Control.");
                return false;
            }

            // Parameter 42 holds the contact info switch: 1 shows it, 0 hides it. All other
            // parameters read from the file are written back unchanged, because the whole
            // container is regenerated.
            paramsContainer.AddOrReplaceValue(42U, ifContactInfoEnabled ? 1U : 0U);

            var fileContent = this.driveParamsFileGenerator.GenerateParamsFileContent(paramsContainer);
            // Only the in-memory container has the new value until this write succeeds; the result
            // of UpdateFileContent is not checked, so true means no exception was thrown, not that
            // the drive accepted the file.
            this.driveProvider.UpdateFileContent(channel, node, FileNames.ParamsFileName, fileContent);
            return true;
        }
        catch (Exception e)
        {
            this.logger.Warn($"Could not update {FileNames.ParamsFileName} file, {e}");
            return false;
        }
    }

    /// <summary>
    ///     Updates the drive text file.
    ///     Removes empty items (translations).
    ///     Updates the drive text file if current values are different in editable items.
    /// </summary>
    /// <param name="items">The items we eant to update.</param>
    /// <returns>true, if the drive text file has been updated</returns>
    public bool UpdateEditableItems(List<LocalizableItem> items)
    {
        // A null list and an unreadable custom texts file both return false before anything is
        // sent to the drive.
        if (items == null)
        {
            return false;
        }

        var customTextContainer = this.GetCustomTextContainer();
        if (customTextContainer == null)
        {
            return false;
        }

        //removing of items that were not edited by user
        var translationsWithNoText = this.GetTranslations(items, x => x.Id != 0 && string.IsNullOrEmpty(x?.Translated?.Trim()), true);
        foreach (var translation in translationsWithNoText)
        {
            if (translation != null && translation.Id != 0)
            {
                customTextContainer.RemoveText(translation.Id);
            }
        }

        //updating of items with new values
        var translationsWithText = this.GetTranslations(items, x => x.Id != 0 && !string.IsNullOrEmpty(x?.Translated?.Trim()), true);
        foreach (var translation in translationsWithText)
        {
            if (translation == null || translation.Id == 0)
            {
                continue;
            }

            var itemValue = customTextContainer.GetItem((ItemIdentifier)translation.Id);

            //if this item value isn't edited then don't update this item value
            if (string.Compare(itemValue, translation.Translated, false, CultureInfo.InvariantCulture) != 0)
            {
                customTextContainer.AddOrReplaceText(translation.Id, translation.Translated);
            }
        }

        // The full file is regenerated from the container, which keeps every custom text already
        // on the drive, not just the ones shown in the editor.
        var textContent = this.driveTextFileGenerator.GenerateTextFileContent(customTextContainer);

        return this.driveProvider.UpdateFileContent(this.channel, this.node, FileNames.CustomTextsFileName, textContent);
    }

    /// <summary>
    ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected virtual void Dispose(bool disposing)
    {
        // A second Dispose call does nothing. After disposal the provider and logger are null, so
        // other members would throw if called.
        if (this.isDisposed)
        {
            return;
        }

        if (disposing)
        {
            this.driveProvider?.Dispose();
            this.driveProvider = null;
            this.logger = null;
            // The file readers and generators are not disposed here; only the provider and parser
            // are released.
            this.parser?.Dispose();
            this.parser = null;
        }

        this.isDisposed = true;
    }

    /// <summary>
    ///     Gets the main name and help translations of an item that match the predicate.
    /// </summary>
    /// <param name="item">The localizable item.</param>
    /// <param name="predicate">The predicate by which the criteria will be checked.</param>
    /// <returns>The matching translations of the item.</returns>
    private static IEnumerable<Translation> GetItemTranslations(object item, Func<Translation, bool> predicate)
    {
        var result = new List<Translation>();

        //ignoring check
        if (item == null || predicate == null)
        {
            return result;
        }

        // The cast throws for anything that is not a LocalizableItem; callers only pass items
        // taken from a LocalizableItem list.
        if (predicate(((LocalizableItem)item).MainName))
        {
            result.Add(((LocalizableItem)item).MainName);
        }

        if (predicate(((LocalizableItem)item).Help))
        {
            result.Add(((LocalizableItem)item).Help);
        }

        return result;
    }

    private LocalizableItem GetContactInfoItem(CustomTextContainer customTextContainer)
    {
        // The contact info item is not in the mapping file; it is built here with a fixed text id,
        // which also serves as its identifier in decimal form.
        var contactInfoItem = new ContactInfoLocalizableItem { Identifier = 0x50000357U.ToString(CultureInfo.InvariantCulture) };
        contactInfoItem.MainName.Id = 0x50000357U;

        if (!this.ResolveTextItems(contactInfoItem, customTextContainer))
        {
            return contactInfoItem;
        }

        if (contactInfoItem.Texts != null)
        {
            this.UpdateTranslatedStrings(contactInfoItem.Texts, customTextContainer);
        }

        // A missing or unreadable params file shows the contact info as hidden instead of failing
        // the whole load.
        contactInfoItem.IsEnabled = this.IsContactInfoEnabled(this.channel, this.node) ?? false;

        return contactInfoItem;
    }

    /// <summary>
    ///     Retrieves the options parameter value from the parameters file.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="node">The node.</param>
    /// <returns>returns the value of the parameter from the file</returns>
    private uint? GetOptionsParameterValue(int channel, int node)
    {
        var (paramsContainer, readingResult) = this.GetNodeParamsContainer(channel, node);

        if (readingResult != ValidityLevel.Valid)
        {
            this.logger.Warn("Params file not found. Node could be not compatible with Command Control.");
            return null;
        }

        return paramsContainer.GetItem(42U);
    }

    /// <summary>
    ///     Gets the parameters from a drive using the drive provider
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <param name="node">The node.</param>
    /// <returns>
    ///     an object containing drive parameters;
    ///     null if drive data provider failed to fetch the ParamsFileName file
    /// </returns>
    private (ParamsContainer, ValidityLevel) GetNodeParamsContainer(int channel, int node)
    {
        var fileContent = this.driveProvider.GetFileContent(channel, node, FileNames.ParamsFileName);
        if (fileContent == null)
        {
            this.logger.Warn($"{FileNames.ParamsFileName} not found");
            // A missing file is reported as IncorrectFormat, so callers cannot tell a missing
            // params file from a malformed one.
            return (null, ValidityLevel.IncorrectFormat);
        }

        var (paramsContainer, readingResult) = this.driveParamsFileReader.ReadDriveParamsFile(fileContent);

        return (paramsContainer, readingResult);
    }

    /// <summary>
    ///     Gets all the translations as a linq query
    /// </summary>
    /// <param name="items">The items to retrieve translations from.</param>
    /// <param name="predicate">The predicate by which the criteria will be checked.</param>
    /// <param name="distincted">if set to <c>true</c> translations are made distinct by their identifier.</param>
    /// <returns>An enumerable collection of translations.</returns>
    private IEnumerable<Translation> GetTranslations(List<LocalizableItem> items, Func<Translation, bool> predicate, bool distincted)
    {
        var result = new List<Translation>();

        // ignoring check
        if (items == null || predicate == null)
        {
            return result;
        }

        // Add all localizable items' translations
        foreach (var item in items.OfType<SimpleEditLocalizableItem>())
        {
            result.AddRange(GetItemTranslations(item, predicate));

            // Add SimpleEditLocalizableItems' translations
            result.AddRange(GetTranslations(item.Texts, predicate));
        }

        // Add EventLocalizableItems' translations
        foreach (var item in items.OfType<EventLocalizableItem>())
        {
            result.AddRange(GetItemTranslations(item, predicate));

            // Add EventLocalizableItems' names translations
            result.AddRange(GetTranslations(item.Names, predicate));

            // Add EventLocalizableItems' descriptions translations
            result.AddRange(GetTranslations(item.Descriptions, predicate));
        }

        // Add contact information translations
        foreach (var item in items.OfType<ContactInfoLocalizableItem>())
        {
            result.AddRange(GetItemTranslations(item, predicate));

            // Add ContactInfoLocalizableItems' texts translations
            result.AddRange(GetTranslations(item.Texts, predicate));
        }

        // Distinct the entries if required
        return distincted ? result.GroupBy(x => x.Id).Select(x => x.First()) : result;
    }

    /// <summary>
    ///     Gets all the translations as a linq query
    /// </summary>
    /// <param name="translations">The translations to filter.</param>
    /// <param name="predicate">The predicate by which the criteria will be checked.</param>
    /// <returns>An enumerable collection of translations.</returns>
    private IEnumerable<Translation> GetTranslations(IEnumerable<Translation> translations, Func<Translation, bool> predicate)
    {
        var result = new List<Translation>();

        // ignoring check
        if (translations == null || predicate == null)
        {
            return result;
        }

        foreach (var x in translations)
        {
            if (x != null && predicate(x))
            {
                result.Add(x);
            }
        }

        return result;
    }

    private CustomTextContainer GetCustomTextContainer()
    {
        try
        {
            // get the custom texts file contents to resolve the translated strings
            var items = this.driveProvider.GetFileContent(this.channel, this.node, FileNames.CustomTextsFileName);
            var result = this.driveTextFileReader.ReadDriveTextFile(items);

            // Only a format error falls back to an empty container. Any other validity level
            // returns whatever container the reader produced.
            if (result.Item2 != ValidityLevel.IncorrectFormat)
            {
                return result.Item1;
            }

            // Starting from an empty container means the next save overwrites the unreadable file
            // with only the texts edited in this session.
            this.logger.Warn($"{FileNames.CustomTextsFileName} has an incorrect format on channel {this.channel}, node {this.node}, an empty one is used");
            return new CustomTextContainer();
        }
        catch (Exception e)
        {
            this.logger.Error(e.ToString());
            // Null here makes UpdateEditableItems return false without writing, while
            // GetEditableItems still loads items with no translated values.
            return null;
        }
    }

    private bool ResolveTextItems(LocalizableItem localizableItem, CustomTextContainer customTextContainer)
    {
        if (localizableItem == null)
        {
            return false;
        }

        // A missing main name drops the whole item from the editor. A missing help text is only
        // logged, and the item is kept.
        if (!this.UpdateTranslatedString(localizableItem.MainName, customTextContainer))
        {
            this.logger.Debug("Failed to update the main name translation");
            return false;
        }

        if (!this.UpdateTranslatedString(localizableItem.Help, customTextContainer))
        {
            this.logger.Debug("Failed to update the help text translation");
        }

        return true;
    }

    /// <summary>
    ///     Updates the translated strings.
    /// </summary>
    /// <param name="items">The items.</param>
    private void UpdateTranslatedStrings(List<Translation> items, CustomTextContainer customTextContainer)
    {
        if (items == null)
        {
            return;
        }

        items.ForEach(x => this.UpdateTranslatedString(x, customTextContainer));
    }

    /// <summary>
    ///     Updates the translated string.
    /// </summary>
    /// <param name="translation">The translation text.</param>
    /// <param name="customTextContainer">The custom container.</param>
    /// <returns>true if the translated string has been updated; false otherwise</returns>
    private bool UpdateTranslatedString(Translation translation, CustomTextContainer customTextContainer)
    {
        try
        {
            if (translation == null)
            {
                this.logger.Warn("Translation is null");
                return false;
            }

            // An empty translation is skipped before any drive access, and its Original and
            // Translated stay unchanged.
            if (translation.IsEmpty())
            {
                this.logger.Warn("Translation is empty");
                return false;
            }

            // The default text takes priority; the drive's current text is used only when no
            // default exists or it is blank. A text id with neither is treated as unresolvable.
            var text = this.driveProvider.GetDefaultText(this.channel, this.node, translation.Id);

            if (string.IsNullOrWhiteSpace(text))
            {
                text = this.driveProvider.GetText(this.channel, this.node, translation.Id);
            }

            if (string.IsNullOrWhiteSpace(text))
            {
                this.logger.Warn($"No text found for text id {translation.Id} on channel {this.channel}, node {this.node}");
                return false;
            }

            translation.Original = text;

            if (customTextContainer != null)
            {
                // This overwrites any edit already held in the translation with the stored custom
                // text, or whatever GetItem returns for an id it does not contain.
                translation.Translated = customTextContainer.GetItem((ItemIdentifier)translation.Id);
            }

            return true;
        }
        catch (Exception e)
        {
            this.logger.Error(e.ToString());
            return false;
        }
    }
}
