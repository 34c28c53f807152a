/*
 * Loads a template file's whole text from the folder holding the executing assembly, so templates
 * must sit beside it; a missing file throws FileNotFoundException whose message is the full path
 * it looked for.
 */
using System.IO;
using System.Reflection;

namespace EDSExporter
{
    public class TemplateFileReader
    {
        public static string ReadTemplateFile(string fileName)
        {
            string result = null;

            FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);

            var filePath = Path.Combine(fi.DirectoryName, fileName);

            if (File.Exists(filePath))
            {
                using (StreamReader streamReader = new StreamReader(filePath))
                {
                    result = streamReader.ReadToEnd();
                }
            }
            else
            {
                throw new FileNotFoundException(filePath);
            }

            return result;
        }
    }
}
