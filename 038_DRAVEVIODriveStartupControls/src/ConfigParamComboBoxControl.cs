/*
 * Specialises the generic parameter-control base with ComboBox as its type argument, adding only
 * designer metadata for the toolbox icon and a localized display name.
 */
using System.ComponentModel;
using System.Drawing;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Both attributes affect only designer presentation, not runtime behaviour.
    /// </summary>
    [ToolboxBitmap(typeof(ComboBox), "Resources.DRAVEVIO.DriveStartup.Forms.ComboBox.bmp")]
    [LocalizedDisplayName("SD.Toolbox.Controls.ConfigParamComboBox.DisplayName")]
    public class ConfigParamComboBoxControl : Parameters.ParameterControl<ComboBox>
    {
        /// <summary>
        /// Adds no setup of its own.
        /// </summary>
        public ConfigParamComboBoxControl()
        {
        }
    }
}
