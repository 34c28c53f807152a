/*
 * Writes the header lines and then one GetPrintLine row per parameter to a text file.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Compare.ViewModel
{
    public class CompareFileWriter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToFile(string filename, List<string> headers, IEnumerable<CompareParameter> parameters)
        {
            // Passing false overwrites rather than appends, and disposing the writer flushes and
            // closes the file even if a write throws.
            using (StreamWriter file = new StreamWriter(filename, false))
            {
                foreach (var v in headers)
                    file.WriteLine(v);

                foreach (var param in parameters)
                    file.WriteLine(param.GetPrintLine());
            }
        }
    }
}
