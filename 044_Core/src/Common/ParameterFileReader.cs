/*
 * Loads a ParameterFileContent by reading every byte from a file or stream, decoding them as UTF-8
 * and passing the text to ClassSerializer.
 */
using Core.Lib.Utils;
using System.IO;
using System.Text;

namespace Core.Common;

public static class ParameterFileReader
{
    public static ParameterFileContent ReadParametersFromFile(string filename)
    {
        return ReadFileAsClass(ReadFileBytes(filename));
    }

    public static ParameterFileContent ReadParametersFromStream(Stream stream)
    {
        // Rewinds first so the whole stream is parsed; Seek throws on a non-seekable stream, and
        // the stream is left open.
        stream.Seek(0, SeekOrigin.Begin);
        return ReadFileAsClass(ReadStreamToEnd(stream));
    }

    private static ParameterFileContent DeserializeParameterFileContentInternal(string content)
    {
        return (ParameterFileContent)ClassSerializer.Deserialize(content, typeof(ParameterFileContent));
    }

    private static ParameterFileContent ReadFileAsClass(byte[] data)
    {
        return DeserializeParameterFileContentInternal(Encoding.UTF8.GetString(data));
    }

    private static byte[] ReadStreamToEnd(Stream stream)
    {
        byte[] buffer = null;
        MemoryStream ms = null;
        try
        {
            int read;
            buffer = new byte[4096];
            ms = new MemoryStream();

            // Copies in 4096-byte chunks until Read returns 0, so a stream of any length is read
            // in full.
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, read);
            }

            return ms.ToArray();
        }
        finally
        {
            if (ms != null)
            {
                ms.Dispose();
            }
        }
    }

    private static byte[] ReadFileBytes(string filename)
    {
        // FileMode.Open throws if the file does not exist; the handle is closed after reading.
        using (FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read))
        {
            return ReadStreamToEnd(fileStream);
        }
    }
}
