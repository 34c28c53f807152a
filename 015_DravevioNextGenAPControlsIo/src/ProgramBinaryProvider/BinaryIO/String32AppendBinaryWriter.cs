/*
 * Writes a string as its chars padded with '\0' to a multiple of 4 through Write(char[]), encoded
 * with the UTF8 encoding from the constructor and with no length prefix.
 */
using System.IO;
using System.Linq;
using System.Text;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.BinaryIO
{
    public class String32AppendBinaryWriter : BinaryWriter
    {
        public String32AppendBinaryWriter(Stream stream) : base(stream, Encoding.UTF8)
        {
        }

        public override void Write(string value)
        {
            // default workaround if s= null
            if (value == null)
            {
                value = string.Empty;
            }

            // "ab" gains two '\0' chars to reach 4; a length already divisible by 4, including the
            // 0 of a null value, gains none.
            var bytes = value.ToCharArray().Select(x => x).ToList();
            for (int i = bytes.Count; i % 4 != 0; i++)
            {
                bytes.Add('\0');
            }

            Write(bytes.ToArray());
        }
    }
}
