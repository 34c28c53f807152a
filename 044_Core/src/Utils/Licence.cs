using System;
using System.IO;
using System.Xml.Serialization;

namespace Core.Utils
{
    /// <summary>
    /// The licence data kept between runs: the key entered, the trial's install time and whether the
    /// activation dialog is still due. Read gives a first-run licence when nothing is stored.
    /// </summary>
    public class Licence
    {
        private static readonly string DefaultPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Core", "Licence.lic");

        public bool FirstTime { get; set; } = true;

        public string HardDiskSignature { get; set; }

        public long InstallTime { get; set; }

        public string Key { get; set; } = string.Empty;

        public void Read()
        {
            if (File.Exists(DefaultPath))
            {
                Read(DefaultPath);
            }
        }

        /// <summary>
        /// Loads the licence stored in the file; a missing or unreadable file throws.
        /// </summary>
        public void Read(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                var stored = (Licence)new XmlSerializer(typeof(Licence)).Deserialize(stream);
                FirstTime = stored.FirstTime;
                HardDiskSignature = stored.HardDiskSignature;
                InstallTime = stored.InstallTime;
                Key = stored.Key;
            }
        }

        /// <summary>
        /// Stores the licence; false when it cannot be written.
        /// </summary>
        public bool Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(DefaultPath));
                using (var stream = File.Create(DefaultPath))
                {
                    new XmlSerializer(typeof(Licence)).Serialize(stream, this);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
