/*
 * Turns XML text fragments into typed converter board settings, board settings, selection lists
 * and version lists. Each public method wraps its input in one root element named by
 * RK.Intellisense.XElementNames.Root, so a run of sibling elements parses as one document. It then
 * picks the relevant descendants and hands them to private walkers that copy child element values
 * by local name. Any exception inside a public method's try block is caught, and the method
 * returns an Empty instance or an empty list. Records whose Id turns out null or empty are
 * dropped. The class has no fields, so each call depends only on its argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
using DRAVEVIO.WizardEngine.Api.SelectionLists;

namespace DRAVEVIO.WizardEngine.CommonBoardStructure
{
    /// <summary>
    /// Holds no state, so one instance can serve any number of calls in any order.
    /// </summary>
    public class CommonBoardStructureProcessor : ICommonBoardStructureProcessor
    {
        /// <summary>
        /// Each List descendant that has child elements becomes one item. For example,
        /// "&lt;List&gt;&lt;Id&gt;7&lt;/Id&gt;&lt;Value&gt;x&lt;/Value&gt;&lt;/List&gt;" yields one
        /// item with Id "7", Value "x" and Type Unknown.
        /// </summary>
        public CbsConverterBoardSettings ProcessConverterBoardSettings(string xmlValue)
        {
            try
            {
                // Wrapping lets a fragment with several top-level elements parse. A null xmlValue
                // is formatted as an empty string and gives a bare root, so Items ends up an empty
                // list. Text that is not well-formed XML makes Parse throw, and the catch below
                // handles it.
                var xElement = XElement.Parse(string.Format("<{0}>{1}</{0}>", RK.Intellisense.XElementNames.Root, xmlValue));
                var cbsConverterBoardSettings = new CbsConverterBoardSettings
                {
                    Items = ProcessConverterCabinetBoard(xElement.Descendants(RK.Intellisense.XElementNames.List))
                };
                return cbsConverterBoardSettings;

            }
            catch
            {
                // This bare catch also covers exceptions raised while mapping, not only parse
                // errors, so the caller cannot tell bad XML from a mapping failure.
                return CbsConverterBoardSettings.Empty;
            }
        }

        /// <summary>
        /// Descendants reaches List elements at any depth, so a List nested inside another List is
        /// read as a separate item. When a child name repeats, the last one wins. Children with
        /// other names are ignored.
        /// </summary>
        private List<CbsConverterBoardSettingItem> ProcessConverterCabinetBoard(IEnumerable<XElement> elements)
        {
            var result = new List<CbsConverterBoardSettingItem>();

            // A List with no child elements, such as "<List>text</List>", is skipped entirely.
            foreach (var xElement in elements.Where(x => x.HasElements))
            {
                var item = new CbsConverterBoardSettingItem();

                foreach (var element in xElement.Elements())
                {
                    if (element.Name.LocalName == "Id")
                    {
                        item.Id = element.Value;
                    }
                    if (element.Name.LocalName == "Cabinet")
                    {
                        item.Cabinet = GetValues(element);
                    }
                    if (element.Name.LocalName == "Board")
                    {
                        item.Board = GetValues(element);
                    }
                    if (element.Name.LocalName == "FileSetting")
                    {
                        // FileSetting is read with GetFileSettingValues rather than GetValues, so
                        // it also picks up a Url child.
                        item.FileSetting = GetFileSettingValues(element);
                    }
                    if (element.Name.LocalName == "Setting")
                    {
                        item.Setting = GetValues(element);
                    }
                    if (element.Name.LocalName == "Version")
                    {
                        item.Version = GetValues(element);
                    }
                    if (element.Name.LocalName == "Value")
                    {
                        item.Value = element.Value;
                    }
                }

                // Type is derived only after all children are read, because it depends on
                // FileSetting and Version, and these may appear in any order.
                item.Type = GetItemType(item);

                // Type is computed even for items that this check then discards for lacking an Id.
                if (!string.IsNullOrEmpty(item.Id))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// File takes priority over Version: an item that has both a FileSetting Id and a Version
        /// Id is typed File. A missing setting, or one whose Id is empty or whitespace only, counts
        /// as absent. When neither is present, the result is Unknown.
        /// </summary>
        private string GetItemType(CbsConverterBoardSettingItem converterBoardSettingItem)
        {            
            if (converterBoardSettingItem.FileSetting != null && !string.IsNullOrWhiteSpace(converterBoardSettingItem.FileSetting.Id))
            {
                return UnitTreeProcessor.ProcessType.File;
            }
            
            if (converterBoardSettingItem.Version != null && !string.IsNullOrWhiteSpace(converterBoardSettingItem.Version.Id))
            {
                return UnitTreeProcessor.ProcessType.Version;
            }

            return UnitTreeProcessor.ProcessType.Unknown;
        }

        /// <summary>
        /// Returns the first SelectionList descendant that yields a list with an Id. If none does,
        /// it falls back to the parent of every Id element. For example,
        /// "&lt;Id&gt;A&lt;/Id&gt;&lt;Name&gt;B&lt;/Name&gt;" has no SelectionList element, so the
        /// wrapper root itself becomes the list, with Id "A" and Name "B".
        /// </summary>
        public SelectionList ProcessSelectionList(string xmlValue)
        {
            try
            {
                var xElement = XElement.Parse(string.Format("<{0}>{1}</{0}>", RK.Intellisense.XElementNames.Root, xmlValue));

                var selectionList = ProcessSelectionListMainElement(xElement.Descendants(RK.Intellisense.XElementNames.SelectionList));

                // Relies on ProcessSelectionListMainElement returning the SelectionList.Empty
                // instance itself when nothing matched.
                if (selectionList == SelectionList.Empty)
                {
                    // Descendants runs in document order, so the first Id element found decides
                    // which parent is tried first. A parent with several Id children is offered
                    // more than once, but the first non-empty result ends the search.
                    selectionList = ProcessSelectionListMainElement(xElement.Descendants(RK.Intellisense.XElementNames.Id).Where(x => x.Parent != null).Select(x => x.Parent));
                }

                return selectionList;
            }
            catch
            {
                return SelectionList.Empty;
            }
        }

        /// <summary>
        /// An element counts as a board setting item when it has a BoardSetting child, so the
        /// parents of BoardSetting descendants are collected. A parent with two BoardSetting
        /// children is yielded twice and can be added twice. If BoardSetting sits at the top level
        /// of the fragment, the wrapper root is the parent.
        /// </summary>
        public CbsBoardSettings ProcessBoardSettings(string xmlValue)
        {
            try
            {                
                var xElement = XElement.Parse(string.Format("<{0}>{1}</{0}>", RK.Intellisense.XElementNames.Root, xmlValue)); 

                var cbsBoardSetting = new CbsBoardSettings { Items = ProcessBoardSettingItem(xElement.Descendants(RK.Intellisense.XElementNames.BoardSetting).Where(x => x.Parent != null).Select(x => x.Parent)) };
                // Id and Name are fixed to "Board" whatever the input says, and only on success;
                // the Empty result from the catch does not get them.
                cbsBoardSetting.Id = "Board";
                cbsBoardSetting.Name = "Board";

                return cbsBoardSetting;
            }
            catch
            {                    
                return CbsBoardSettings.Empty;
            }
        }

        /// <summary>
        /// Matches VersionList by a literal local name at any depth. On failure it returns a new
        /// list, so each caller gets its own mutable list.
        /// </summary>
        public IList<CbsVersionList> ProcessVersionLists(string xmlValue)
        {
            try
            {
                var xElement = XElement.Parse(string.Format("<{0}>{1}</{0}>", RK.Intellisense.XElementNames.Root, xmlValue));
                return ProcessVersionListItems(xElement.Descendants("VersionList"));
            }
            catch
            {
                return new List<CbsVersionList>();
            }
        }

        private IList<CbsVersionList> ProcessVersionListItems(IEnumerable<XElement> elements)
        {
            IList<CbsVersionList> result = new List<CbsVersionList>();

            foreach (var xElement in elements.Where(x => x.HasElements))
            {
                // Gives CbsVersionList.Empty for an element without children, otherwise the parsed
                // list. The Id check then decides whether the list is kept.
                var cbsVersionList = ProcessVersionListPossition(xElement);
                if (!string.IsNullOrEmpty(cbsVersionList.Id))
                {
                    result.Add(cbsVersionList);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Returns CbsVersionList.Empty when the element has no child elements. Otherwise it
        /// returns the result of ProcessVersionListPosition, or Empty when that result is the Empty
        /// instance.
        /// </summary>
        private CbsVersionList ProcessVersionListPossition(XElement element)
        {
            CbsVersionList item;

            if (!element.HasElements)
            {
                return CbsVersionList.Empty;
            }

            item = ProcessVersionListPosition(element.Elements());

            if (item != CbsVersionList.Empty)
            {
                return item;
            }

            return CbsVersionList.Empty;
        }

        /// <summary>
        /// Id and Name are copied as plain text. BoardDescription, BoardSetting and Product go
        /// through GetValues, which keeps only their Id and Name children. CabinetType and Versions
        /// get their own nested parsers. When a child name repeats, the last one wins.
        /// </summary>
        private CbsVersionList ProcessVersionListPosition(IEnumerable<XElement> elements)
        {
            CbsVersionList cbsVersionList = new CbsVersionList();

            foreach (var xElement in elements)
            {
                if (xElement.Name.LocalName == RK.Intellisense.XElementNames.Id)
                {
                    cbsVersionList.Id = xElement.Value;
                }
                if (xElement.Name.LocalName == RK.Intellisense.XElementNames.BoardDescription)
                {
                    cbsVersionList.BoardDescription = GetValues(xElement);
                }
                if (xElement.Name.LocalName == RK.Intellisense.XElementNames.BoardSetting)
                {
                    cbsVersionList.BoardSetting = GetValues(xElement);
                }
                if (xElement.Name.LocalName == "CabinetType")
                {
                    cbsVersionList.CabinetType = ProcessVersionListCabinetType(xElement);
                }
                if (xElement.Name.LocalName == RK.Intellisense.XElementNames.Name)
                {
                    cbsVersionList.Name = xElement.Value;
                }
                if (xElement.Name.LocalName == RK.Intellisense.XElementNames.Product)
                {
                    cbsVersionList.Product = GetValues(xElement);
                }
                if (xElement.Name.LocalName == "Versions")
                {
                    cbsVersionList.Versions = ProcessVersionListVersions(xElement);
                }
            }

            return cbsVersionList;
        }

        /// <summary>
        /// A childless CabinetType returns a new instance with nothing set.
        /// </summary>
        private CbsVersionListCabinetType ProcessVersionListCabinetType(XElement element)
        {

            CbsVersionListCabinetType item = new CbsVersionListCabinetType();
            if (!element.HasElements)
            {
                return item;
            }

            foreach (var currentElement in element.Elements())
            {
                if (currentElement.Name.LocalName == RK.Intellisense.XElementNames.Id)
                {
                    item.Id = currentElement.Value;
                }
                if (currentElement.Name.LocalName == "Cabinet")
                {
                    // Unlike Id and Name, which are overwritten, every Cabinet child is appended,
                    // so several cabinets accumulate in document order.
                    item.Cabinets.Add(ProcessVersionListCabinet(currentElement));
                }
                if (currentElement.Name.LocalName == RK.Intellisense.XElementNames.Name)
                {
                    item.Name = currentElement.Value;
                }
            }

            return item;
        }


        /// <summary>
        /// Copies the Id, Code and Name children as text. A childless Cabinet still gets added by
        /// the caller as a blank entry.
        /// </summary>
        private CbsVersionListCabinet ProcessVersionListCabinet(XElement element)
        {

            CbsVersionListCabinet item = new CbsVersionListCabinet();
            if (!element.HasElements)
            {
                return item;
            }

            foreach (var currentElement in element.Elements())
            {
                if (currentElement.Name.LocalName == RK.Intellisense.XElementNames.Id)
                {
                    item.Id = currentElement.Value;
                }
                if (currentElement.Name.LocalName == "Code")
                {
                    item.Code = currentElement.Value;
                }
                if (currentElement.Name.LocalName == RK.Intellisense.XElementNames.Name)
                {
                    item.Name = currentElement.Value;
                }
            }

            return item;
        }

        /// <summary>
        /// Every child element becomes a version whatever its name, so the count always equals the
        /// number of children. For example,
        /// "&lt;Versions&gt;&lt;V/&gt;&lt;V&gt;&lt;Id&gt;1&lt;/Id&gt;&lt;/V&gt;&lt;/Versions&gt;"
        /// gives two entries, and the first one is blank.
        /// </summary>
        private List<CbsVersionListVersion> ProcessVersionListVersions(XElement element)
        {
            var versions = new List<CbsVersionListVersion>();
            if (element.HasElements)
            {
                foreach (var xElement in element.Elements())
                {
                    versions.Add(ProcessVersionListVersion(xElement));
                }
            }
            return versions;
        }

        /// <summary>
        /// The loop variable is named attribute, but it walks child elements; XML attributes are
        /// never read here.
        /// </summary>
        private CbsVersionListVersion ProcessVersionListVersion(XElement element)
        {
            CbsVersionListVersion result;            

            if (!element.HasElements)
            {
                return new CbsVersionListVersion();
            }

            result = new CbsVersionListVersion();
            bool defaultValue;
            bool visibleValue;

            foreach (var attribute in element.Elements())
            {
                if (attribute.Name.LocalName == RK.Intellisense.XElementNames.Id)
                {
                    result.Id = attribute.Value;
                }
                if (attribute.Name.LocalName == "Value")
                {
                    result.Value = attribute.Value;
                }
                if (attribute.Name.LocalName == "Default")
                {
                    defaultValue = false;
                    // Boolean.TryParse accepts "true" or "false" in any case, with surrounding
                    // whitespace. Text such as "1" or "yes" fails to parse and leaves
                    // DefaultVersion at the value the new instance started with. Visible below
                    // follows the same rule.
                    if (Boolean.TryParse(attribute.Value, out defaultValue))
                    {
                        result.DefaultVersion = defaultValue;
                    }                    
                }
                if (attribute.Name.LocalName == "Visible")
                {
                    visibleValue = false;
                    if (Boolean.TryParse(attribute.Value, out visibleValue))
                    {
                        result.Visible = visibleValue;
                    }                    
                }
            }

            return result;
        }
        
        /// <summary>
        /// Unlike converter items, Type here is copied as text from a Type child rather than
        /// derived. Items without an Id are dropped.
        /// </summary>
        private List<CbsBoardSettingItem> ProcessBoardSettingItem(IEnumerable<XElement> elements)
        {
            List<CbsBoardSettingItem> result = new List<CbsBoardSettingItem>();

            foreach (var xElement in elements.Where(x => x.HasElements))
            {
                var item = new CbsBoardSettingItem();

                foreach (var element in xElement.Elements())
                {
                    if (element.Name.LocalName == RK.Intellisense.XElementNames.Id)
                    {
                        item.Id = element.Value;
                    }
                    if (element.Name.LocalName == RK.Intellisense.XElementNames.BoardDescription)
                    {
                        item.BoardDescription = GetValues(element);
                    }
                    if (element.Name.LocalName == RK.Intellisense.XElementNames.BoardSetting)
                    {
                        item.BoardSetting = GetValues(element);
                    }
                    if (element.Name.LocalName == RK.Intellisense.XElementNames.Type)
                    {
                        item.Type = element.Value;
                    }
                }

                if (!string.IsNullOrEmpty(item.Id))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Id and Name come from GetValues. Url is read only from direct children, and if several
        /// Url children appear, the last one wins.
        /// </summary>
        private CbsBoardSettingFileValue GetFileSettingValues(XElement element)
        {
            CbsBoardSettingFileValue result = new CbsBoardSettingFileValue();
            CbsBoardSettingValue values;

            values = GetValues(element);
            result.Id = values.Id;
            result.Name = values.Name;

            if (!element.HasElements)
            {
                return result;
            }

            foreach (var currentElement in element.Elements().Where(x => x.Name.LocalName == RK.Intellisense.XElementNames.Url))
            {
                result.Url = currentElement.Value;
            }

            return result;
        }

        /// <summary>
        /// Reads only direct Id and Name children. A text-only element such as
        /// "&lt;Board&gt;X&lt;/Board&gt;" has no child elements, so it yields an empty value, and
        /// its text "X" is never read.
        /// </summary>
        private CbsBoardSettingValue GetValues(XElement element)
        {
            CbsBoardSettingValue result = new CbsBoardSettingValue();

            if (!element.HasElements)
            {
                return result;
            }

            foreach (var currentElement in element.Elements())
            {
                switch (currentElement.Name.LocalName)
                {
                    // C# case labels must be constants, so XElementNames.Id and XElementNames.Name
                    // are necessarily const strings.
                    case RK.Intellisense.XElementNames.Id:
                        result.Id = currentElement.Value;
                        break;
                    case RK.Intellisense.XElementNames.Name:
                        result.Name = currentElement.Value;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Stops at the first element that yields a list with an Id; later candidates are never
        /// parsed. Elements without children are passed over.
        /// </summary>
        private SelectionList ProcessSelectionListMainElement(IEnumerable<XElement> elements)
        {
            foreach (var xElement in elements)
            {
                if (xElement.HasElements)
                {
                    var result = ProcessSelectionListItem(xElement.Elements());

                    if (result != SelectionList.Empty)
                    {
                        return result;
                    }
                }
            }

            return SelectionList.Empty;
        }

        /// <summary>
        /// Top-level list items are read with collectingRestrictions set to true, and restriction
        /// items with false. Restrictions are therefore read one level deep only: a Restrictions
        /// child inside a restriction's item is ignored.
        /// </summary>
        private List<SelectionListItem> ProcessSelectionListItems(IEnumerable<XElement> elements, bool collectingRestrictions)
        {
            var result = new List<SelectionListItem>();

            foreach (var xElement in elements)
            {
                if (xElement.HasElements)
                {
                    var item = new SelectionListItem();

                    foreach (var element in xElement.Elements())
                    {
                        if (element.Name.LocalName == RK.Intellisense.XElementNames.Id)
                        {
                            item.Id = element.Value;
                        }
                        if (element.Name.LocalName == RK.Intellisense.XElementNames.Name)
                        {
                            item.Name = element.Value;
                        }
                        if (collectingRestrictions && element.Name.LocalName == RK.Intellisense.XElementNames.Restrictions && element.HasElements)
                        {
                            item.Restrictions = ProcessRestrictions(element.Elements());
                        }
                    }
                    if (!string.IsNullOrEmpty(item.Id))
                    {
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A List child without child elements leaves Items untouched. If no Id child is found, it
        /// returns SelectionList.Empty even when items were parsed.
        /// </summary>
        private SelectionList ProcessSelectionListItem(IEnumerable<XElement> elements)
        {
            var selectionList = new SelectionList();
            foreach (var element in elements)
            {
                if (element.Name.LocalName == RK.Intellisense.XElementNames.Id)
                {
                    selectionList.Id = element.Value;
                }
                if (element.Name.LocalName == RK.Intellisense.XElementNames.Name)
                {
                    selectionList.Name = element.Value;
                }
                if (element.Name.LocalName == RK.Intellisense.XElementNames.List && element.HasElements)
                {
                    selectionList.Items = ProcessSelectionListItems(element.Elements(), true);
                }
            }
            if (!string.IsNullOrEmpty(selectionList.Id))
            {
                return selectionList;
            }
            return SelectionList.Empty;
        }

        /// <summary>
        /// Each child with child elements becomes a restriction holding its ListId and the items of
        /// its List child. A restriction without a ListId is dropped, along with any items it
        /// parsed.
        /// </summary>
        private List<RestrictionItem> ProcessRestrictions(IEnumerable<XElement> elements)
        {
            var result = new List<RestrictionItem>();

            foreach (var xElement in elements)
            {
                if (xElement.HasElements)
                {
                    var item = new RestrictionItem();

                    foreach (var element in xElement.Elements())
                    {
                        if (element.Name.LocalName == RK.Intellisense.XElementNames.ListId)
                        {
                            item.ListId = element.Value;
                        }
                        if (element.Name.LocalName == RK.Intellisense.XElementNames.List && element.HasElements)
                        {
                            item.Items = ProcessSelectionListItems(element.Elements(), false);
                        }
                    }
                    if (!string.IsNullOrEmpty(item.ListId))
                    {
                        result.Add(item);
                    }
                }
            }

            return result;
        }       
    }
}
