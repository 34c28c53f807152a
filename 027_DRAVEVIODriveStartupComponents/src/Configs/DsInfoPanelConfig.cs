using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsInfoPanelConfig : ComponentConfig
    {
        private string _text;

        #region Common

        /// <summary>
        /// Gets or sets the panel's text.
        /// </summary>
        [PropertyOrder(DsInfoPanelConfigOrdering._12_Text)]
        [Category("Configuration")]
        [DefaultValue(DsInfoPanelConfigDefaults.Text)]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public virtual string Text
        {
            get { return _text; }
            set
            {
                // Ordinal comparison, so a value that differs only in case still counts as a
                // change.
                if (string.Equals(_text, value, StringComparison.Ordinal))
                {
                    return;
                }

                _text = value;
                // TranslatedText is derived from _text, so its change is raised first, before
                // Text, for listeners that read it on either event.
                OnPropertyChanged(nameof(TranslatedText));
                OnPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// Gets the string that is to be displayed on the panel in a language that user chosen.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual string TranslatedText => (string)FetchTranslatedText();

        #endregion

        #region Diagram design

        /// <inheritdoc />
        protected internal override bool ShouldSerializeMode() => Mode != DsInfoPanelConfigDefaults.Mode;

        #endregion

        #region Translations

        /// <summary>
        /// Fetches the <see cref="TranslatedText"/> from localization file using <see cref="ComponentConfig.FetchTranslatedText(string,string,string)"/> method.
        /// </summary>
        public virtual string FetchTranslatedText()
        {
            // Null is passed as the second argument. The hex text box passes the drive parameter's
            // unit there instead.
            return (string)base.FetchTranslatedText(_text, null, nameof(Text));
        }

        /// <summary>
        /// Updates the <see cref="TranslatedText"/> in <see cref="ComponentConfig.StringTranslations"/> using <see cref="ComponentConfig.UpdateTranslatedText(string,string,System.Func{string,string},DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent)"/> method.
        /// </summary>
        /// <param name="translatedText">New settable text.</param>
        /// <param name="owner">Component associated with settable text.</param>
        public virtual void UpdateTranslatedText(string translatedText, IWizardComponent owner)
        {
            // _text goes by ref, so the base can write the field directly. Such a write skips the
            // Text setter and the change events it raises.
            UpdateTranslatedText(translatedText, ref _text, nameof(Text), owner);
        }

        #endregion

        #region DsInfoPanelConfigDefaults

        protected static class DsInfoPanelConfigDefaults
        {
            public const ControlMode Mode = ControlMode.Read;
            public const string Text = "";
        }

        #endregion

        #region DsInfoPanelConfigOrdering

        protected class DsInfoPanelConfigOrdering : ComponentOrdering
        {
            #region Common

            /// <summary>
            /// Sets where Text appears in the property grid relative to the inherited
            /// ComponentOrdering positions.
            /// </summary>
            public const int _12_Text = 12;
            #endregion
        }

        #endregion
    }
}
