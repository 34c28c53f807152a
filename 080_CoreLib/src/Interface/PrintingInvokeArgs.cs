/*
 * Mutable options for a print request. Unset flags default to false, and unset references default
 * to null.
 */
namespace Core.Lib.Interface
{
    public class PrintingInvokeArgs
    {
        public bool DisposeAfterPrint { get; set; }
        public bool HideFreeComment { get; set; }
        public bool HideTemplateSelection { get; set; }
        public object Printable { get; set; }
        public string PrintWindowTitle { get; set; }
    }
}
