/*
 * Shows a static information panel with a translated title and body text. Its value is always
 * empty and ignores writes. The constructor maps the control's Title and Text to the configured
 * translated strings, and RefreshTranslatedTexts pushes the tooltip, title and text again after a
 * language change.
 */
namespace DRAVEVIO.DriveStartup.Components
{
    using System.Linq.Expressions;
    using DRAVEVIO.DriveStartup.Components.Configurators;
    using DRAVEVIO.DriveStartup.Components.Configs;
    using DRAVEVIO.DriveStartup.Controls;
    using DRAVEVIO.DriveStartup.Services;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;

    /// <summary>
    /// Information panel drive startup component.
    /// </summary>
    [ComponentConfigurator(typeof(DsInfoPanelConfigurator))]
    public class DsInfoPanel : DsGenericComponent<InformationPanel, DsInfoPanelConfig>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DsInfoPanel" /> class.
        /// </summary>
        public DsInfoPanel()
        {
            Config.Mode = ControlMode.Static;

            // Register mapping
            Mapper.RegisterMapping(() => Control.Title, () => Config.TranslatedDisplayName, "mapping-placeholder");

            // Register mapping
            Mapper.RegisterMapping(() => Control.Text, () => Config.TranslatedText);
        }

        /// <inheritdoc/>
        public override string Value
        {
            // The panel holds no data, so reads return an empty string and writes are discarded.
            get => string.Empty;

            set { }
        }

        /// <inheritdoc/>
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            // Only a null check guards here, so all three texts are updated whenever a control
            // instance exists.
            if (Control != null)
            {
                Control.Tooltip = TranslatedDescription;
                Control.Title = Config.TranslatedDisplayName;
                Control.Text = Config.TranslatedText;
            }
        }
    }
}
