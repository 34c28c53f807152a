/*
 * Exposes the core static ClassSerializer through the external IClassSerializer interface, so
 * add-in code can serialize, deserialize or get a MemoryStream; each method forwards its arguments
 * unchanged and returns the core result.
 */
using System;
using System.IO;
using System.Windows;
using ExternalApi.Interfaces;

namespace ExternalApi.Proxies.External
{
    internal class ExternalClassSerializerProxy : IClassSerializer
    {
        // Methods from Internal Namespace
        public object Deserialize(string data, Type objectType)
        {
            return Core.Lib.Utils.ClassSerializer.Deserialize(data, objectType);
        }

        public string Serialize(object o)
        {
            return Core.Lib.Utils.ClassSerializer.Serialize(o);
        }

        public MemoryStream SerializeToMS(object o)
        {
            return Core.Lib.Utils.ClassSerializer.SerializeToMS(o);
        }

    }
}
