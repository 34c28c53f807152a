/*
 * Serialization binder that rewrites incoming type and assembly names before resolving them. Both
 * names pass through a regex replacement loaded from resource strings. Two specific type names are
 * redirected to a fixed type and assembly. The result is resolved with Type.GetType, which returns
 * null if no type matches.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class DataItemSerialziationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Regex regex = new Regex(GetResourceString(32266));
            string mappedTypeName = regex.Replace(typeName, GetResourceString(32462));
            string mappedAssemblyName = regex.Replace(assemblyName, GetResourceString(32462));
            if (typeName == GetResourceString(32504) || typeName == GetResourceString(32770))
            {
                mappedTypeName = GetResourceString(32602);
                mappedAssemblyName = GetResourceString(32708);
            }
            return Type.GetType(string.Format(GetResourceString(32854), mappedTypeName, mappedAssemblyName));
        }

        public DataItemSerialziationBinder()
        {
        }

        /// <summary>
        /// Fetches the resource string stored under the given numeric id.
        /// </summary>
        private static string GetResourceString(int id)
        {
            return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
