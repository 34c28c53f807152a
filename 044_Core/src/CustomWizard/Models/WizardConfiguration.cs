using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Core.CustomWizard.Models {

    /// <summary>
    /// This object is used to save
    /// the Wizard configuration file.
    /// </summary>
    public class WizardConfiguration : ICloneable, IEquatable<WizardConfiguration> {

        /// <summary>
        /// Empty wizard configuration.
        /// </summary>
        private static readonly WizardConfiguration empty = new WizardConfiguration();

        /// <summary>
        /// Gets an empty wizard configuration.
        /// </summary>
        public static WizardConfiguration Empty {
            // Callers share this one instance, so a change made through Empty shows up for every
            // user of Empty.
            get { return empty; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WizardConfiguration() {
            // Strings start empty rather than null so the case-insensitive comparisons and hashing
            // see "" on a fresh instance.
            FileName = String.Empty;
            LangIdentifier = String.Empty;
            Pages = new List<WizardPageConfiguration>();
            PrintTemplate = String.Empty;
        }

        #region Properties

        #region Attributes

        /// <summary>
        /// Saved by XmlSerializer as a public read/write property, like every setter-backed
        /// property below.
        /// </summary>
        private string m_fileName;

        /// <summary>
        /// File name of this wizard configuration.
        /// </summary>
        public string FileName {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        private uint m_height;

        /// <summary>
        /// Height of the wizard window.
        /// </summary>
        public uint Height {
            get { return m_height; }
            set { m_height = value; }
        }

        private string m_langIdentifier;

        /// <summary>
        /// Language identifier.
        /// </summary>
        public string LangIdentifier {
            get { return m_langIdentifier; }
            set { m_langIdentifier = value; }
        }

        private List<WizardPageConfiguration> m_pages;

        /// <summary>
        /// List of wizard pages configuration of this wizard configuration.
        /// </summary>
        public List<WizardPageConfiguration> Pages {
            get { return m_pages; }
            set { m_pages = value; }
        }

        private string m_printTemplate;

        /// <summary>
        /// Print template.
        /// </summary>
        [XmlIgnore]
        public string PrintTemplate {
            get { return m_printTemplate; }
            set { m_printTemplate = value; }
        }

        /// <summary>
        /// Template "cdata"
        /// </summary>
        public XmlCDataSection PrintTemplateCData {
            // A throwaway document is created only because an XmlCDataSection needs an owner
            // document to be built; any failure yields null instead of an exception.
            get {
                try {
                    XmlDocument doc = new XmlDocument();

                    return doc.CreateCDataSection(PrintTemplate);
                } catch {
                    return null;
                }
            }
            // A null section gives a null template; otherwise the loaded text is trimmed, so
            // leading and trailing whitespace never survives a load.
            set { PrintTemplate = value == null ? null : value.Value?.Trim(); }
        }

        private uint m_version;

        /// <summary>
        /// Wizard version number.
        /// </summary>
        public uint Version {
            get { return m_version; }
            set { m_version = value; }
        }

        private uint m_width;

        /// <summary>
        /// Width of the wizard.
        /// </summary>
        public uint Width {
            get { return m_width; }
            set { m_width = value; }
        }
        #endregion
        #endregion
        #region Class Methods

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>
        /// An exact clone of this object.
        /// </returns>
        public object Clone() {
            
            // Empty is a shared singleton and is handed back as is rather than copied, keeping
            // reference checks against Empty true for its clone.
            if (this == empty)
            {
                return empty;
            }
            List<WizardPageConfiguration> pages = new List<WizardPageConfiguration>();

            // Each page is cloned, so the copy never shares page objects with the original; a null
            // entry in Pages would throw here.
            foreach (var page in Pages) {
                pages.Add(page.Clone() as WizardPageConfiguration);
            }
               
            WizardConfiguration config = new WizardConfiguration {
                LangIdentifier = LangIdentifier,
                FileName = FileName,
                Height = Height,
                Width = Width,
                Version = Version,
                PrintTemplate = PrintTemplate,
                Pages = pages
            };



            return config;
        }

        /// <summary>
        /// Vergleicht mit dem übergebenen Objekt.
        /// </summary>
        /// <param name="obj">Das Objekt, mit dem der Vergleich ausgeführt werden soll.</param>
        /// <returns>
        /// Wahr, wenn die Objekte gleich sind, andernfalls falsch.
        /// </returns>
        public override bool Equals(object obj) {
            return Equals(obj as WizardConfiguration);
        }

        /// <summary>
        /// Vergleicht mit dem übergebenen Objekt.
        /// </summary>
        /// <param name="other">Das Objekt, mit dem der Vergleich ausgeführt werden soll.</param>
        /// <returns>
        /// Wahr, wenn die Objekte gleich sind, andernfalls falsch.
        /// </returns>
        public bool Equals(WizardConfiguration other) {

            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // An instance of a derived type never equals a base instance, even with identical
            // values.
            if (GetType() != other.GetType())
            {
                return false;
            }

            // Language, file name and template compare without regard to case.
            if (String.Compare(LangIdentifier, other.LangIdentifier, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            if (String.Compare(FileName, other.FileName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            if (Height != other.Height)
            {
                return false;
            }

            if (Width != other.Width)
            {
                return false;
            }

            if (Version != other.Version)
            {
                return false;
            }

            if (String.Compare(PrintTemplate, other.PrintTemplate, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            // Two null page lists count as equal; otherwise pages must match one by one, in order,
            // through their own Equals.
            if (Pages == null && other.Pages == null)
            {
                return true;
            }

            if (Pages == null || other.Pages == null)
            {
                return false;
            }

            return Pages.SequenceEqual(other.Pages);
        }

        /// <summary>
        /// Liefert den Hash-Wert für diese Instanz.
        /// </summary>
        /// <returns>
        /// Ein 32-Bit-Zeichenfolgen-Hash-Code.
        /// </returns>
        public override int GetHashCode() {
            // Overflow wraps instead of throwing. With Version 1, Width 0, Height 0 the value runs
            // 17*23+1 = 392, then 392*23 = 9016, then 9016*23 = 207368.
            unchecked
            {
                int hash = 17;

                hash = hash * 23 + Version.GetHashCode();
                hash = hash * 23 + Width.GetHashCode();
                hash = hash * 23 + Height.GetHashCode();

                // Null and empty strings add nothing, so both hash the same.
                if (String.IsNullOrEmpty(PrintTemplate) == false)
                {
                    hash = hash * 23 + PrintTemplate.GetHashCode();
                }

                if (String.IsNullOrEmpty(FileName) == false)
                {
                    hash = hash * 23 + FileName.GetHashCode();
                }

                if (String.IsNullOrEmpty(LangIdentifier) == false)
                {
                    hash = hash * 23 + LangIdentifier.GetHashCode();
                }

                if (Pages != null)
                {
                    hash = hash * 23 + Pages.Count;
                }

                return hash;
            }
        }

        #endregion
    }
}
