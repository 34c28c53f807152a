// The texts the drive control toolbar module logs (Properties.Resources), in the form of the resource designer; the texts stand in Resources.resx.
namespace Core.Modules.DriveControlToolbar.Properties
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Core.Modules.DriveControlToolbar.Properties.Resources", typeof(Resources).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string INITIALIZE => ResourceManager.GetString(nameof(INITIALIZE), Culture);
        public static string START_LOADING => ResourceManager.GetString(nameof(START_LOADING), Culture);
    }
}
