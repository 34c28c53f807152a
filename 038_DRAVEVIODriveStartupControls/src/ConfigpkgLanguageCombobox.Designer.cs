namespace DRAVEVIO.DriveStartup.Controls
{
    partial class ConfigpkgLanguageCombobox
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
