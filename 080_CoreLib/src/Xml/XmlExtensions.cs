/*
 * Merges two XML trees name by name, with the master winning, and converts between XmlDocument and
 * XDocument. MergeXDocuments hands both roots to MergeXElements, which optionally prefixes the
 * assistant's leaf values through TrimIdenticalPrefixes and then rebuilds the element recursively.
 * Same-named siblings collapse into one element, so repeated names such as two item children come
 * out as one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Core.Lib.Xml;

public static class XmlExtensions
{
    /// <summary>
    /// Объединяет два XDocument, приоритетом владеет текущий документ. Если в дополняющем XDocument есть элементы, которых нет в текущем - добавляет. 
    /// Если есть элементы, имена которых идентичны существующим в текущем документе - игнорирует
    /// </summary>
    /// <param name="master">Основной(приоритетный) XDocument</param>
    /// <param name="assistant">Дополняющий XDocument</param>
    /// <returns>Объединённый XDocument</returns>
    public static XDocument MergeXDocuments(this XDocument master, XDocument assistant, string? prefix = null)
    {
        // If either document is null, no merge happens and null is returned.
        if (master == null || assistant == null) return null;
        // Only the merged root goes into the new XDocument, so master's XML declaration is not
        // carried over.
        return new XDocument(MergeXElements(master.Root, assistant.Root, prefix));
    }

    /// <summary>
    /// Конвертирует XmlDocument в XDocument
    /// </summary>
    /// <param name="xmlDocument">Исходный XmlDocument</param>
    /// <returns>Сконвертированный XDocument</returns>
    public static XDocument? ToXDocument(this XmlDocument xmlDocument)
    {
        if (xmlDocument == null) return null;
        using XmlNodeReader reader = new XmlNodeReader(xmlDocument);
        // Moves past the declaration, comments and whitespace so that Load starts at the root
        // element.
        reader.MoveToContent();
        return XDocument.Load(reader);
    }
    
    /// <summary>
    /// Конвертирует XDocument в XmlDocument
    /// </summary>
    /// <param name="xDocument">Исходный XDocument</param>
    /// <returns>Сконвертированный XmlDocument</returns>
    public static XmlDocument? ToXmlDocument(this XDocument xDocument)
    {
        if (xDocument == null) return null;
        XmlDocument xmlDocument = new();
        using (XmlReader xmlReader = xDocument.CreateReader())
        {
            // The using block disposes the reader once loading finishes.
            xmlDocument.Load(xmlReader);
        }
        return xmlDocument;
    }
    private static XElement MergeXElements(XElement master, XElement assistant, string? prefix = null)
    {
        IEnumerable<XElement> assistantElements = assistant.Elements();
        if (!string.IsNullOrEmpty(prefix))
        {
            // This writes the prefix into the assistant's own leaf elements, so the document that
            // was passed in is changed.
            TrimIdenticalPrefixes(ref assistantElements, prefix);
        }
        
        // Master attributes come first in each name group, so master wins every clash and
        // assistant-only attributes are added.
        return new XElement(master.Name,
            master.Attributes().Concat(assistant.Attributes()).GroupBy(g => g.Name).Select(s => s.First()),
            master.Elements().Concat(assistantElements).GroupBy(g => g.Name).Select(s =>
            {
                XElement? first = s.FirstOrDefault();
                if (first == null) return null;
                if (!first.HasElements)
                {
                    // For a leaf, the first non-empty value wins, taken from master first: master
                    // <a/> with assistant <a>x</a> gives <a>x</a>.
                    return s.FirstOrDefault(x => !string.IsNullOrEmpty(x.Value)) ?? first;
                }
                var last = s.LastOrDefault();
                if (last == first || last == null) return s.FirstOrDefault(x => !string.IsNullOrEmpty(x.Value)) ?? first;
                // Only the first and last members of a group are merged recursively. A null prefix
                // stops the values from being prefixed a second time.
                return MergeXElements(first, last, null);
            }));
    }

    private static void TrimIdenticalPrefixes(ref IEnumerable<XElement> elements, string? prefix = null)
    {
        var tmp = elements;
        foreach (var element in tmp)
        {
            if (element == null) continue;
            // An element whose Value is empty, including a parent whose leaves are all empty, is
            // skipped with its whole subtree.
            if (string.IsNullOrEmpty(element.Value)) continue;
            if (element.HasElements)
            {
                var children = element.Elements();
                TrimIdenticalPrefixes(ref children, prefix);
                continue;
            }
            element.Value = $"{prefix}{element.Value}";
        }
    }
}
