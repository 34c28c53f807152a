namespace Core.Lib.Xaml
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Markup;
    using System.Xml;
    using Core.Lib.Interface;

    /// <summary>
    /// Implements a loader that can parse XAML
    /// </summary>
    public class XamlLoader : IXamlLoader, IDisposable
    {
        private bool m_Disposed;
        private ICustomLogger _logger;

        /// <summary>Initializes a new instance of the <see cref="XamlLoader" /> class.</summary>
        /// <param name="logger">The logger.</param>
        public XamlLoader(ICustomLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Creates the user control context.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="xmlnsName">Name of the XML namespace.</param>
        /// <param name="xmlns">The XML namespace.</param>
        /// <returns>The context for given user control</returns>
        public ParserContext CreateContext(Type type, string xmlnsName, string xmlns)
        {
            ParserContext context = this.CreateDefaultContext();
            if (type != null) {
                if (string.IsNullOrEmpty(xmlnsName) == false) {
                    if (string.IsNullOrEmpty(xmlns) == false) {
                        // The mapping is added only when a type and both namespace strings are
                        // present; otherwise the caller gets the default context unchanged.
                        context.XamlTypeMapper = new XamlTypeMapper(new string[0]);
                        context.XamlTypeMapper.AddMappingProcessingInstruction(xmlnsName, type.Namespace, type.Assembly.FullName);
                        // Adding a prefix that is already in the dictionary throws, so the prefix
                        // must differ from the empty default and "x" added by the default context.
                        context.XmlnsDictionary.Add(xmlnsName, xmlns);
                    }
                }
            }
            return context;
        }

        /// <summary>
        /// Creates the default context.
        /// </summary>
        /// <returns>The default context</returns>
        public ParserContext CreateDefaultContext()
        {
            ParserContext context = new ParserContext();
            // The empty prefix makes the WPF presentation namespace the default, so unprefixed
            // elements resolve to WPF controls.
            context.XmlnsDictionary.Add(string.Empty, "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
            return context;
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Loads XAML.
        /// </summary>
        /// <param name="xamlDefinition">The xaml definition for Window.</param>
        /// <returns>Window instance or null if any error occurs</returns>
        public object Load(string xamlDefinition)
        {
            if (string.IsNullOrEmpty(xamlDefinition) == false) {
                StringReader stringReader = null;
                try {
                    stringReader = new StringReader(xamlDefinition);
                    using (XmlReader xmlReader = XmlReader.Create(stringReader)) {
                        // Once the XmlReader exists it owns the StringReader and disposes it, so
                        // the local is cleared to stop the finally block disposing it a second
                        // time.
                        stringReader = null;
                        return XamlReader.Load(xmlReader);
                    }
                } catch (Exception ex) {
                    // Parse errors are logged at debug level and turned into a null result, so
                    // callers must check for null rather than catch.
                    this._logger.Debug(ex.ToString());

                    return null;
                } finally {
                    if (stringReader != null) {
                        stringReader.Dispose();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loads xaml represented with XamlDefinition
        /// </summary>
        /// <param name="xamlDefinition">The xaml definition for Window.</param>
        /// <param name="context">The context.</param>
        /// <returns>Window instance or null if any error occurs</returns>
        public object Load(string xamlDefinition, ParserContext context)
        {
            // With a null context this falls back to the reader-based load, which uses no
            // namespace mapping.
            if (string.IsNullOrEmpty(xamlDefinition) == false && context != null) {
                try {
                    return XamlReader.Parse(xamlDefinition, context);
                } catch (Exception ex) {
                    this._logger.Debug(ex.ToString());

                    return null;
                }
            }
            return this.Load(xamlDefinition);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        ///
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        ///
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing">
        /// If true dispose any managed objects.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.m_Disposed == false) {
                if (disposing) {
                    // Dropping the logger means any later Load that fails throws a
                    // NullReferenceException when it tries to log.
                    this._logger = null;
                }

                this.m_Disposed = true;
            }
        }
    }
}
