/*
 * Reads the product name from the resource manager once, when the type is first initialized.
 */
using System.Resources;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class Branding
    {
        private static readonly ResourceManager Resources = Resource.ResourceManager;
        public static readonly string ProductName = Resources.GetString("Branding_ProductName");
    }
}
