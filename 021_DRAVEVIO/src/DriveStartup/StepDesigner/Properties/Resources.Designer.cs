namespace DRAVEVIO.DriveStartup.StepDesigner.Properties
{
    // The designer's resources: the texts are in Resources.resx; its toolbar and menu images are not in
    // the tree, so they read as null (the items show their text alone).
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Application_Exit => ResourceManager.GetString("Application_Exit", Culture);

        internal static string ENCRYPT_SCRIPTS => ResourceManager.GetString("ENCRYPT_SCRIPTS", Culture);

        internal static string ERR_ENCRYPT => ResourceManager.GetString("ERR_ENCRYPT", Culture);

        internal static string ERR_SCRIPTSDIR_NOT_FOUND => ResourceManager.GetString("ERR_SCRIPTSDIR_NOT_FOUND", Culture);

        internal static string InformationalMessage_Save_Project => ResourceManager.GetString("InformationalMessage_Save_Project", Culture);

        internal static string NO_COMPARE_BINARIES_FOUND => ResourceManager.GetString("NO_COMPARE_BINARIES_FOUND", Culture);

        internal static string SCRIPTSDIRNAME => ResourceManager.GetString("SCRIPTSDIRNAME", Culture);

        internal static string SCRIPTSENCRPYTIONMASK => ResourceManager.GetString("SCRIPTSENCRPYTIONMASK", Culture);

        internal static global::System.Drawing.Bitmap Compare => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Compare", Culture);

        internal static global::System.Drawing.Bitmap DRAVEVIOLogo => (global::System.Drawing.Bitmap)ResourceManager.GetObject("DRAVEVIOLogo", Culture);

        internal static global::System.Drawing.Bitmap DocumentHS => (global::System.Drawing.Bitmap)ResourceManager.GetObject("DocumentHS", Culture);

        internal static global::System.Drawing.Bitmap PropertiesHS => (global::System.Drawing.Bitmap)ResourceManager.GetObject("PropertiesHS", Culture);

        internal static global::System.Drawing.Bitmap ProtectFormHH => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ProtectFormHH", Culture);

        internal static global::System.Drawing.Bitmap openHS => (global::System.Drawing.Bitmap)ResourceManager.GetObject("openHS", Culture);

        internal static global::System.Drawing.Bitmap saveHS => (global::System.Drawing.Bitmap)ResourceManager.GetObject("saveHS", Culture);
    }
}
