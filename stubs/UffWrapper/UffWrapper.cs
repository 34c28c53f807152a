// Stands in for the managed wrapper of the native converter that turns a UFF logger recording into a CSV file
// beside it. The native converter is not here: converting fails, and the viewer reports that no CSV came out.
using System;

namespace Wrapper
{
    public class UffWrapper : IDisposable
    {
        private readonly string filePath;

        public UffWrapper(string filePath, string mode)
        {
            this.filePath = filePath;
        }

        public void processUffFile()
        {
            throw new NotSupportedException("No UFF converter on this machine: " + filePath);
        }

        public void Dispose()
        {
        }
    }
}
