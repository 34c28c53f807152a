namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    partial class DataLoggerSettingsPropertiesGrid
    {
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "DataLoggerSettingsPropertiesGrid";
            this.ResumeLayout(false);
        }
    }
}
