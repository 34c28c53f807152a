using System;

namespace Core.Modules.UpdateCheck
{
    public class Update
    {
        /// <summary>
        /// Name of the update package.
        /// </summary>
        private string name = null;

        /// <summary>
        /// Release notes regarding the update package.
        /// </summary>
        private string releaseNotes = null;

        /// <summary>
        /// Type of the update package.
        /// </summary>
        private string type = null;

        /// <summary>
        /// URL with the download link for the update package.
        /// </summary>
        private string url = null;

        /// <summary>
        /// Version of the update package.
        /// </summary>
        private string version = null;


        public Update() { }


        /// <summary>
        /// Gets or sets <see cref="name"/>.
        /// </summary>
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Gets or sets <see cref="releaseNotes"/>.
        /// </summary>
        public string ReleaseNotes { get => releaseNotes; set => releaseNotes = value; }

        /// <summary>
        /// Gets or sets <see cref="type"/>.
        /// </summary>
        public string Type { get => type; set => type = value; }

        /// <summary>
        /// Gets or sets <see cref="url"/>.
        /// </summary>
        public string Url { get => url; set => url = value; }

        /// <summary>
        /// Gets or sets <see cref="version"/>.
        /// </summary>
        public string Version { get => version; set => version = value; }


        /// <summary>
        /// Returns 0.0 for empty or unreadable version text, so such an update is never newer than
        /// the installed version.
        /// </summary>
        public Version GetUpdateVersion()
        {
            // The Version constructor throws on malformed text or on a single part: "5" throws and
            // yields 0.0, while "5.1" parses.
            try
            {
                if (string.IsNullOrEmpty(Version))
                {
                    return new Version();
                }
                else
                {
                    return new Version(Version);
                }
            }
            catch
            {
                return new Version();
            }
        }
    } // End of Update
}
