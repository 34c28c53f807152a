namespace DRAVEVIO.DriveStartup.Controls
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.Forms;

    using System;
    
    
    /// <summary>
    /// The Drive Language Combobox
    /// </summary>
    public class DriveLanguageCombobox : ToolStripComboBox
    {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveLanguageCombobox" /> class.
        /// </summary>
        public DriveLanguageCombobox() : 
                base()
        {
        }
        
        /// <summary>
        /// Sets the data source.
        /// </summary>
        /// <param name="driveLanguageService">The drive language service.</param>
        public virtual void SetDataSource(IDriveLanguageService driveLanguageService)
        {
            // Clearing first means repeated calls replace the list rather than append to it.
            Items.Clear();
            // The placeholder always sits at index 0, so language items start at index 1.
            Items.Add("No Board");
            // Stays 0 and selects the placeholder when no language is marked as the drive default
            // or the service returns none.
            int driveLanguageIndex = 0;
            foreach (IDriveLanguageSourceItem driveLanguageSourceItem in driveLanguageService.ListAvailableDriveLanguages())
            {
                DriveLanguageComboBoxItem driveLanguageComboBoxItem = new DriveLanguageComboBoxItem(driveLanguageSourceItem);
                Items.Add(driveLanguageComboBoxItem);
                // If several items are marked default, the last one wins because each match
                // overwrites the index.
                if ((driveLanguageSourceItem.IsDriveDefault == true))
                {
                    driveLanguageIndex = Items.IndexOf(driveLanguageComboBoxItem);
                }
            }
            SelectedIndex = driveLanguageIndex;
        }
    }
}
