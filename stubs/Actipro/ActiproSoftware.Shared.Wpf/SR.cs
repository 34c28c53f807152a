// Stand-in for the Actipro WPF controls: written from the suite's callers; plain controls that let the code run.
using System.Collections.Generic;

namespace ActiproSoftware.Products.Docking
{
    public enum SRName
    {
        Docking_DockContentExplorer,
        Docking_DockTabFlipper,
        Docking_NavigationList,
    }

    /// <summary>Holds the strings the application puts in place of the docking controls' own texts.</summary>
    public static class SR
    {
        private static readonly Dictionary<string, string> CustomStrings = new Dictionary<string, string>();

        public static void SetCustomString(string name, string value) => CustomStrings[name] = value;
    }
}
