// Stand-in for ICSharpCode.TextEditor (WinForms code editor, not served by NuGet): the selected text as
// plain RTF (no colours, since nothing is highlighted here).
using System.Text;

namespace ICSharpCode.TextEditor.Util
{
    public static class RtfWriter
    {
        public static string GenerateRtf(TextArea textArea)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fmodern Courier New;}}\f0 ");
            foreach (var c in textArea.SelectedText)
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    rtf.Append('\\').Append(c);
                }
                else if (c == '\n')
                {
                    rtf.Append(@"\par ");
                }
                else if (c > 127)
                {
                    rtf.Append(@"\u").Append((int)(short)c).Append('?');
                }
                else if (c != '\r')
                {
                    rtf.Append(c);
                }
            }

            return rtf.Append('}').ToString();
        }
    }
}
