/*
 * Holds the configuration of an image component: a translatable Path string, plus the inherited
 * Mode, which is written out only when it differs from Static. TranslatedPath is never stored;
 * each read goes through FetchTranslatedPath, which looks up translated text for the stored path
 * under the key "Path".
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class ImageComponentConfig : ComponentConfig
    {
        protected class ImageComponentConfigOrdering : ComponentOrdering
        {
            public const int _12_Path = 12;
        }

        protected static class ImageComponentConfigDefaults
        {
            public const string Path = "";
            public const ControlMode Mode = ControlMode.Static;
        }

        private string _path;

        [PropertyOrder(ImageComponentConfigOrdering._12_Path)]
        [Category("Configuration")]
        [DefaultValue(ImageComponentConfigDefaults.Path)]
        public virtual string Path
        {
            get { return _path; }
            set
            {
                // Ordinal comparison means a change in letter case alone still counts as a new
                // value and notifies, while an identical value raises nothing.
                if (string.Equals(_path, value, StringComparison.Ordinal)) return;

                _path = value;
                // TranslatedPath is notified first so listeners bound to it refresh whenever Path
                // changes.
                OnPropertyChanged("TranslatedPath");
                OnPropertyChanged("Path");
            }
        }

        /// <summary>
        /// Derived from _path on every read, so it is kept out of XML output and hidden from the
        /// property grid.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual string TranslatedPath
        {
            get { return FetchTranslatedPath(); }
        }

        public virtual string FetchTranslatedPath()
        {
            return FetchTranslatedText(_path, null, "Path");
        }


        /// <summary>
        /// Writes the translated text straight into _path by reference, bypassing the Path setter
        /// and its equality check.
        /// </summary>
        public virtual void UpdateTranslatedUnit(string translatedText, IWizardComponent owner)
        {
            UpdateTranslatedText(translatedText, ref _path, "Path", owner);
        }

        protected internal override bool ShouldSerializeMode()
        {
            return Mode != ImageComponentConfigDefaults.Mode;
        }
    }
}
