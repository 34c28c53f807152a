/*
 * Saves a ParameterFileContent in two forms: serialized text through ClassSerializer, or a
 * tab-separated export. The serialized form is written as UTF-8 to either a file path or an open
 * stream, and both paths share SerializeParameters and the matching WriteBytes overload. The
 * export writes three lines of drive properties, a column header and one row per parameter through
 * its own StreamWriter.
 */
using System;
using System.IO;
using System.Text;
using Core.Lib.Utils;
using Core.Lib.BaseClass;

namespace Core.Common
{
    public static class ParameterFileWriter
    {
        /// <summary>
        /// backup file save function.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="filename">The filename.</param>
        public static void WriteParametersToFile(ParameterFileContent parameters, string filename)
        {
            byte[] b = null;
            string content = SerializeParameters(parameters);
            // Encode the string.
            b = Encoding.UTF8.GetBytes(content);

            // Write out the encoded string.
            WriteBytes(b, filename);
        }

        /// <summary>
        /// CSV file save function.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="filename">The filename.</param>
        public static void WriteParametersToCsvFile(ParameterFileContent parameters, string filename)
        {
            StreamWriter writer = null;

            try
            {
                // FileMode.Create makes a new file or truncates an existing one at this path.
                FileStream file = File.Open(filename, FileMode.Create);
                writer = new StreamWriter(file, Encoding.UTF8);      

                StringBuilder sb = new StringBuilder();      

                // Each of the first four lines begins with the U+FEFF character, which the UTF-8
                // writer encodes like any other text.
                sb.Append((char)0xFEFF);
                sb.Append(parameters.DriveProperties.Name);
                writer.WriteLine(sb);
                sb.Clear();
                sb.Append((char)0xFEFF);
                sb.Append(parameters.DriveProperties.DriveModel);
                writer.WriteLine(sb);
                sb.Clear();
                sb.Append((char)0xFEFF);
                sb.Append(parameters.DriveProperties.SystemSoftwareVersion);
                writer.WriteLine(sb);
                sb.Clear();                  

                // The header has nine columns in the same order as each data row's fields
                // (group, group name, number, name, value, value text, min, max, unit).
                sb.Append((char)0xFEFF);
                sb.Append("Group");
                sb.Append('\t');
                sb.Append("Group Name");
                sb.Append('\t');             
                sb.Append("Param No.");
                sb.Append('\t');          
                sb.Append("Name");
                sb.Append('\t');             
                sb.Append("Value");
                sb.Append('\t');
                sb.Append("Value Text");
                sb.Append('\t');
                sb.Append("Min");
                sb.Append('\t');
                sb.Append("Max");
                sb.Append('\t');
                sb.Append("Unit");
                writer.WriteLine(sb);
                sb.Clear();

                string groupName = string.Empty;
                string tempValue = string.Empty;
                foreach (var item in parameters.ParameterList)
                {
                    tempValue = string.Empty;
                    // A parameter with value names gets its text by using Value as an index. For
                    // example, Value 2 with three names gives the third name. A value that is out
                    // of range or cannot be converted to int leaves the text empty.
                    if (item.ValueNames.Count > 0)
                    {
                        try
                        {
                            int index = Convert.ToInt32(item.Value);
                            tempValue = item.ValueNames[index].Name;
                        }
                        catch 
                        {
                            tempValue = string.Empty;
                        }  
                    }

                    var type = item.Type;
                    // For the four numeric types the lookup result is replaced, so the Value Text
                    // column repeats Value.
                    switch (type)
                    {
                        case DriveParameterType.NUM:
                        case DriveParameterType.NUM4:
                        case DriveParameterType.NUM8:
                        case DriveParameterType.NUM2:
                            tempValue = item.Value.ToString();
                            break;
                    }

                    // groupName is cleared before each comparison and the loop stops at the first
                    // matching index. It therefore ends as the matching group's name, or empty
                    // when no group matches or the group list is empty.
                    foreach (var group in parameters.GroupList)
                    {
                        groupName = string.Empty;
                        if (group.Index == item.Group) 
                        {
                            groupName = group.Name;
                            break;
                        }                      
                    }

                    sb.Append(item.Group);
                    sb.Append('\t');
                    sb.Append(groupName);
                    sb.Append('\t');
                    sb.Append(item.Index);
                    sb.Append('\t');
                    sb.Append(item.Name);
                    sb.Append('\t');
                    sb.Append(item.Value);
                    sb.Append('\t');
                    sb.Append(tempValue);
                    sb.Append('\t');
                    sb.Append(item.Min);
                    sb.Append('\t');
                    sb.Append(item.Max);
                    sb.Append('\t');
                    sb.Append(item.Unit);
                    writer.WriteLine(sb);
                    sb.Clear();
                }
            }
            catch 
            {
                // Rethrows unchanged; the finally block still closes the writer, which also closes
                // the underlying file.
                throw;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Writes the parameters to stream.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="stream">The stream.</param>
        public static void WriteParametersToStream(ParameterFileContent parameters, Stream stream)
        {
            // Produces the same UTF-8 bytes as the file version, written at the stream's current
            // position.
            byte[] b = null;
            string content = SerializeParameters(parameters);
            // Encode the string.
            b = Encoding.UTF8.GetBytes(content);

            // Write out the encoded string.
            WriteBytes(b, stream);
        }

        // Write the specified bytes to the specified file.
        private static void WriteBytes(byte[] b, String filename)
        {
            // If Open throws, nothing has been opened, so the try block begins only after it
            // succeeds.
            FileStream stream = File.Open(filename, FileMode.Create);

            try
            {
                stream.Write(b, 0, b.Length);
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }

        // Serialize the specified object to a string.
        private static string SerializeParameters(object parameters)
        {
            // The cast requires Serialize to return a string; any other result throws
            // InvalidCastException.
            string content = (string) ClassSerializer.Serialize(parameters);
            return content;
        }

        // Write the specified bytes to the specified stream.
        private static void WriteBytes(byte[] b, Stream s)
        {
            // Writes one byte per call and neither flushes nor closes the stream, which stays with
            // the caller.
            foreach (byte cur in b)
            {
                s.WriteByte(cur);
            }
        }
    }
}
