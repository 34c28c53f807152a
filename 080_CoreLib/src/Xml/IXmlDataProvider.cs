namespace Core.Lib.Xml
{
    using System;
    using System.IO;

    /// <summary>
    /// Provides I/O operations on xml's based on <see cref="FileMode.OpenOrCreate"/> file operations
    /// </summary>
    public interface IXmlDataProvider
        : IDisposable
    {
        /// <summary>
        /// Loads a xml file where root element corresponds with an object.
        /// </summary>
        /// <param name="filePath">File to be loaded</param>
        /// <param name="objectType">The type of the target object.</param>
        /// <param name="extraTypes">Extra types that can be assigned to the target object.</param>
        /// <returns>The deserialized object from the Xml file.</returns>
        public object LoadFromFile(string filePath, Type objectType, params Type[] extraTypes);

        /// <summary>
        /// Loads a xml file where root element corresponds with <see cref="T"/> object.
        /// </summary>
        /// <typeparam name="T">The type of the target object.</typeparam>
        /// <param name="filePath">File to be loaded</param>
        /// <returns>The deserialized object from the Xml file.</returns>
        public T LoadFromFile<T>(string filePath)
            where T : class, new();

        /// <summary>
        /// Loads a xml file where root element corresponds with an object.
        /// </summary>
        /// <param name="objectType">The type of the target object.</param>
        /// <param name="stream">Stream of a xml file.</param>
        /// <param name="extraTypes">Extra types that can be assigned to the target object.</param>
        /// <returns>The deserialized object from the Xml file.</returns>
        public object LoadFromStream(Stream stream, Type objectType, params Type[] extraTypes);

        /// <summary>
        /// Loads a xml file where root element corresponds with <see cref="T"/> object.
        /// </summary>
        /// <typeparam name="T">The type of the target object.</typeparam>
        /// <param name="stream">Stream of a xml file.</param>
        /// <returns>The deserialized object from the Xml file.</returns>
        public T LoadFromStream<T>(Stream stream)
            where T : class, new();

        /// <summary>
        /// Loads a xml file where root element corresponds with an object.
        /// </summary>
        /// <param name="xml">Serialized object in string</param>
        /// <param name="objectType">The type of the target object.</param>
        /// <param name="extraTypes">Extra types that can be assigned to the target object.</param>
        /// <returns>The deserialized object from the Xml string.</returns>
        public object LoadFromXml(string xml, Type objectType, params Type[] extraTypes);

        /// <summary>
        /// Loads a xml file where root element corresponds with <see cref="T"/> object.
        /// </summary>
        /// <typeparam name="T">The type of the target object.</typeparam>
        /// <param name="xml">Serialized object in string</param>
        /// <returns>The deserialized object from the Xml.</returns>
        public T LoadFromXml<T>(string xml)
            where T : class, new();

        /// <summary>
        /// Saves a serializable object to file.
        /// </summary>
        /// <param name="filePath">File path that is to be saved.</param>
        /// <param name="data">The object that is to be saved.</param>
        /// <param name="extraTypes">Extra types that can be assigned to data</param>
        /// <returns>True, if save is succesful. False if otherwise.</returns>
        public bool Save(string filePath, object data, params Type[] extraTypes);

        /// <summary>
        /// Saves a serializable object to a stream.
        /// </summary>
        /// <param name="data">The object that is to be saved.</param>
        /// <param name="extraTypes">Extra types that can be assigned to data</param>
        /// <returns>A stream of that data.</returns>
        public Stream SaveToStream(object data, params Type[] extraTypes);

        /// <summary>
        /// Saves a serializable object as xml string.
        /// </summary>
        /// <param name="data">The object that is to be saved.</param>
        /// <param name="extraTypes">Extra types that can be assigned to data</param>
        /// <returns>Xml string of that data.</returns>
        public string SaveToXml(object data, params Type[] extraTypes);

        /// <summary>
        /// Escape special characters
        /// </summary>
        /// <param name="unEscaped">Unescaped xml string.</param>
        /// <returns>Escaped xml string.</returns>
        public string XmlEscape(string unEscaped);

        /// <summary>
        /// Convert parameters.
        /// </summary>
        /// <param name="escaped">Escaped xml string.</param>
        /// <returns>Unescaped xml string.</returns>
        public string XmlUnescape(string escaped);
    }
}
