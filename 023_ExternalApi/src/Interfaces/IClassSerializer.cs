using System.IO;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Converts objects to and from strings. Deserialize takes the target type because the string
    /// alone does not say which type to build.
    /// </summary>
    public interface IClassSerializer
    {
        /// <summary>
        /// Deserializes the object.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <param name="objectType">Type of the object so the serializer knows how to deserialize.</param>
        /// <returns></returns>
        object Deserialize(string o, System.Type objectType);

        /// <summary>
        /// Serializes the specified o.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <returns></returns>
        string Serialize(object o);

        /// <summary>
        /// Serializes to ms.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns>memory stream filled with serialized object</returns>
        MemoryStream SerializeToMS(object o);
    }
}
