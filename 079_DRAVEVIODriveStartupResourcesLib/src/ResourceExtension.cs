/*
 * Reads a typed resource object without throwing.
 */
using System.Resources;
using System.Threading;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.ResourcesLib
{
    public static class ResourceExtension
    {
        /// <summary>
        /// Returns default(T) when the key is missing, the object is not a T, or the lookup throws.
        /// A null culture means the thread's current UI culture is used.
        /// </summary>
        public static T GetIfExist<T>(this ResourceManager resourceManager, string key, CultureInfo cultureInfo = null)
        {
            try
            {
                var result = resourceManager.GetObject(key, cultureInfo ?? Thread.CurrentThread.CurrentUICulture);
                if (result is T obj)
                {
                    return obj;
                }
                return default(T);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
