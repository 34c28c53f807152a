/*
 * Stores the configuration for a bit-display component: a collection of bit descriptions, a bit
 * count and the number of bits per column, with change notification on the two counts. Translation
 * registration sends the BitDescriptions property down its own path, adding one entry per bit
 * under a per-bit id. Other properties go to the base handling. Text lookup for a bit first takes
 * a stored translation for that bit's id and falls back to a resource-derived id. Cloning replaces
 * the base copy's description list with new clones of each item.
 */
using DRAVEVIO.DriveStartup.Controls.Editors;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;
using System.ComponentModel;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class BitComponentConfig : ComponentConfig
    {
        #region Default Values

        protected static class BitComponentDefaults
        {
            public const int DefaultBitCount = 16;
            public const int DefaultBitsInColumn = 8;
        }

        #endregion

        #region IComponentConfig Members

        /// <summary>
        /// Has no change notification, unlike the counts below, so assigning a new collection
        /// raises no PropertyChanged.
        /// </summary>
        [Category("Configuration")]
        [Editor(typeof(BitDescriptionCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        public virtual System.Collections.ObjectModel.ObservableCollection<BitDescription> BitDescriptions
        {
            get { return _bitDescriptions; }
            set { _bitDescriptions = value; }
        }

        [Category("Configuration")]
        [DefaultValue(BitComponentDefaults.DefaultBitCount)]
        public virtual int BitCount
        {
            get { return _bitCount; }
            set
            {
                // Only a real change raises PropertyChanged, so setting the same value again
                // notifies no listeners.
                if (_bitCount != value)
                {
                    _bitCount = value;
                    OnPropertyChanged("BitCount");
                }
            }
        }

        [Category("Configuration")]
        [DefaultValue(BitComponentDefaults.DefaultBitsInColumn)]
        public virtual int BitsInColumn
        {
            get { return _bitsInColumn; }
            set
            {
                if (_bitsInColumn != value)
                {
                    _bitsInColumn = value;
                    OnPropertyChanged("BitsInColumn");
                }
            }
        }

        public override bool AddOrUpdateTranslation(IWizardComponent component, string translationId, string languageId, bool ifTranslated)
        {
            // Resolves translationId as a property name on this instance, ignoring case, so the id
            // must match a public property.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this);
            PropertyDescriptor bitsProp = props.Find(translationId, true);
            if (bitsProp == null)
                return false;
            object value = bitsProp.GetValue(this);
            if (value == null)
                return false;
            // A reference comparison: only the BitDescriptions collection itself takes the per-bit
            // path, and every other property is left to the base.
            if (value != this.BitDescriptions)
                return base.AddOrUpdateTranslation(component, translationId, languageId, ifTranslated);

            foreach (BitDescription bitDesc in this.BitDescriptions)
            {
                string name;
                // Each description is keyed by its BitNumber through the shared format, so two
                // descriptions with the same BitNumber produce the same id.
                name = this.GetBitTranslationId(bitDesc.BitNumber);
                // Calls the five-argument overload with the description's Name, rather than
                // recursing into this override.
                AddOrUpdateTranslation(component, bitDesc.Name, name, languageId, ifTranslated);
            }
            return true;
        }

        public override object Clone()
        {
            // The base copy would otherwise share this collection, so it is swapped for a new one
            // and filled with clones of each description.
            BitComponentConfig config = (BitComponentConfig)base.Clone();
            config._bitDescriptions = new System.Collections.ObjectModel.ObservableCollection<BitDescription>();
            config.BitDescriptions.AddRange(this.BitDescriptions.Select(bitDescription => (BitDescription)bitDescription.Clone()));
            return config;
        }

        private System.Collections.ObjectModel.ObservableCollection<BitDescription> _bitDescriptions = new System.Collections.ObjectModel.ObservableCollection<BitDescription>();
        private int _bitCount = BitComponentDefaults.DefaultBitCount;
        private int _bitsInColumn = BitComponentDefaults.DefaultBitsInColumn;

        #endregion
        #region IBitComponentConfig Members

        public virtual string FetchTranslatedBitDescription(int bit)
        {
            string propertyName = GetBitTranslationId(bit);
            // The default text passed to FetchTranslatedText is a stored translation for this bit
            // if one is non-blank, otherwise the formatted resource id.
            return FetchTranslatedText(ResolveBitNText(GetBitResourceId(bit), propertyName), null, propertyName);
        }

        private string ResolveBitNText(string defaultText, string propertyName)
        {
            // Takes the first stored translation whose id matches exactly and whose LanguageEnum
            // is 1; a null, empty or whitespace value counts as missing.
            string translatedText = ConfigpkgTranslations
                .Where(q => string.Equals(q.TranslationId, propertyName) && q.LanguageEnum == 1)
                .Select(q => q.Value)
                .FirstOrDefault();
            return string.IsNullOrWhiteSpace(translatedText) ? defaultText : translatedText;
        }

        private string GetBitTranslationId(int bit)
        {
            return string.Format(DeviceConfigurationResourcesLib.BitNTranslationIdformat, bit);
        }

        private string GetBitResourceId(int bit)
        {
            return string.Format(DeviceConfigurationResourcesLib.BitIdFormat, bit);
        }
        #endregion
    }
}
