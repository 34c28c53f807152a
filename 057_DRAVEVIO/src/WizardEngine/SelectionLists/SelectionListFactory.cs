/*
 * Parses an XML fragment into a SelectionList. The fragment is inserted into a template resource
 * with string.Format and parsed. The parser first tries elements named by the
 * SelectionList_selectionList resource. If none of them yields a list with a non-empty Id, it
 * falls back to the parents of ID elements, and the first candidate with an Id wins. A list's
 * Items child becomes SelectionListItems. Restriction children of those items become
 * RestrictionItems, whose own items are read without restrictions, so nesting stops at one level.
 * Any exception during parsing, or finding no list with an Id, yields SelectionList.Empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.WizardEngine.Api.SelectionLists;

namespace DRAVEVIO.WizardEngine.SelectionLists
{
    public class SelectionListFactory : ISelectionListFactory
    {
        #region Methods

        /// <inheritdoc />
        public SelectionList Create(string xmlValue)
        {
            try
            {
                // XElement.Parse throws on malformed XML; the catch below turns that into Empty.
                var xml = XElement.Parse(string.Format(Properties.Resources.SelectionListTypicalXML, xmlValue));
                var typicalSelectionList = GetSelectionListFromTypical(xml.Descendants(Properties.Resources.SelectionList_selectionList));

                if (typicalSelectionList == SelectionList.Empty)
                {
                    // Fallback pass: every parent of an element named by the SelectionList_ID
                    // resource is a candidate, tried in document order.
                    var olSelectionList = GetSelectionListFromTypical(xml.Descendants(Properties.Resources.SelectionList_ID)
                                                                    .Where(x => x.Parent != null)
                                                                    .Select(x => x.Parent));

                    return olSelectionList;
                }

                return typicalSelectionList;
            }
            catch
            {
                // The bare catch swallows every exception from formatting or parsing, so callers
                // only ever see Empty on failure.
                return SelectionList.Empty;
            }
        }

        private SelectionList GetSelectionListFromTypical(IEnumerable<XElement> elements)
        {
            foreach(var element in elements)
            {
                // Candidates without children are skipped; the first one whose children give a
                // list with an Id is returned and later ones are ignored.
                if (element.HasElements)
                {
                    var selectionList = SelectionListFromXElement(element.Elements());
                    if (selectionList != SelectionList.Empty)
                    {
                        return selectionList;
                    }
                }
            }

            return SelectionList.Empty;
        }

        /// <summary>
        /// isReadBranch is true for a list's own items and false for items inside a restriction,
        /// which stops restrictions from being read recursively.
        /// </summary>
        private List<SelectionListItem> GetSelectionListItems(IEnumerable<XElement> elements, bool isReadBranch)
        {
            var listItems = new List<SelectionListItem>();

            foreach (var item in elements)
            {
                if (item.HasElements)
                {
                    var sli = new SelectionListItem();

                    foreach (var selectionListItemElement in item.Elements())
                    {
                        // Children are matched by LocalName, so namespaces are ignored; if a name
                        // repeats, the later value overwrites the earlier.
                        if (selectionListItemElement.Name.LocalName == Properties.Resources.SelectionListItem_ID)
                        {
                            sli.Id = selectionListItemElement.Value;
                        }

                        if (selectionListItemElement.Name.LocalName == Properties.Resources.SelectionListItem_Name)
                        {
                            sli.Name = selectionListItemElement.Value;
                        }

                        if (isReadBranch &&
                            selectionListItemElement.Name.LocalName == Properties.Resources.SelectionListItem_RestrictionSelectionLists &&
                            selectionListItemElement.HasElements)
                        {
                            sli.Restrictions = GetRestrictionItems(selectionListItemElement.Elements());
                        }
                    }

                    // Items without an Id are dropped, while Name is optional.
                    if (!string.IsNullOrEmpty(sli.Id))
                    {
                        listItems.Add(sli);
                    }
                }
            }

            return listItems;
        }

        private SelectionList SelectionListFromXElement(IEnumerable<XElement> elements)
        {
            var selectionList = new SelectionList();

            foreach(var element in elements)
            {
                if (element.Name.LocalName == Properties.Resources.SelectionList_ID)
                {
                    selectionList.Id = element.Value;
                }

                // The list's name is read with the same SelectionListItem_Name resource that item
                // names use.
                if (element.Name.LocalName == Properties.Resources.SelectionListItem_Name)
                {
                    selectionList.Name = element.Value;
                }

                // If several Items children exist, the last one's items replace the earlier ones.
                if (element.Name.LocalName == Properties.Resources.SelectionList_Items &&
                    element.HasElements)
                {
                    selectionList.Items = GetSelectionListItems(element.Elements(), true);
                }
            }

            // For example, an element with Name and Items children but no ID child returns Empty,
            // so the caller moves on to its next candidate.
            if (!string.IsNullOrEmpty(selectionList.Id))
            {
                return selectionList;
            }

            return SelectionList.Empty;
        }

        private List<RestrictionItem> GetRestrictionItems(IEnumerable<XElement> elements)
        {
            var restrictionItems = new List<RestrictionItem>();

            foreach (var restrictionElement in elements)
            {
                if (restrictionElement.HasElements)
                {
                    var ri = new RestrictionItem();

                    foreach (var restrictionElementChild in restrictionElement.Elements())
                    {
                        if (restrictionElementChild.Name.LocalName == Properties.Resources.RestrictionItem_ListID)
                        {
                            // A repeated ListId child overwrites the earlier value.
                            ri.ListId = restrictionElementChild.Value;
                        }
                        if (restrictionElementChild.Name.LocalName == Properties.Resources.SelectionList_Items &&
                            restrictionElementChild.HasElements)
                        {
                            ri.Items = GetSelectionListItems(restrictionElementChild.Elements(), false);
                        }
                    }

                    // Restrictions without a ListId are discarded, even when they carry items.
                    if (!string.IsNullOrEmpty(ri.ListId))
                    {
                        restrictionItems.Add(ri);
                    }
                }
            }

            return restrictionItems;
        }

        #endregion Methods
    }
}
