// Stand-in for mshtml (COM interop of the browser's HTML document, not served by NuGet): the interfaces the
// code reads a loaded page through. No browser here hands out such a document, so the code's
// "document as HTMLDocument" gives null and it leaves the page alone.
using System.Collections;

namespace mshtml
{
    public interface HTMLDocument
    {
        string url { get; }

        IHTMLElement getElementById(string value);

        IHTMLElementCollection getElementsByTagName(string value);
    }

    public interface IHTMLElement
    {
        string innerText { get; set; }

        object getAttribute(string name, int flags);

        void setAttribute(string name, object value, int flags);

        void click();
    }

    public interface IHTMLElementCollection : IEnumerable
    {
    }
}
