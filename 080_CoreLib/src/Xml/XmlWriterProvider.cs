/*
 * Hands out System.Xml writers through an instance instead of the static factory: each Create
 * overload passes its arguments to the XmlWriter.Create overload of the same shape and returns
 * that writer as is. The output can be a StringBuilder, TextWriter, Stream, file path or another
 * XmlWriter, each with or without XmlWriterSettings. The class holds no state, so one instance can
 * serve any number of calls in any order.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;

namespace Core.Lib.Xml
{
    /// <inheritdoc cref="IXmlWriterProvider"/>
    public class XmlWriterProvider : IXmlWriterProvider
    {
        /// <inheritdoc cref="XmlWriter.Create(StringBuilder, XmlWriterSettings?)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(StringBuilder output, XmlWriterSettings settings)
        {
            // Text reaches the builder only as the returned writer flushes, so read it after
            // flushing or disposing the writer.
            return XmlWriter.Create(output, settings);
        }

        /// <inheritdoc cref="XmlWriter.Create(StringBuilder)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(StringBuilder output)
        {
            return XmlWriter.Create(output);
        }

        /// <inheritdoc cref="XmlWriter.Create(TextWriter, XmlWriterSettings?)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(TextWriter output, XmlWriterSettings settings)
        {
            // The caller owns the returned writer and should dispose it; the text writer stays
            // open unless the settings set CloseOutput.
            return XmlWriter.Create(output, settings);
        }

        /// <inheritdoc cref="XmlWriter.Create(TextWriter)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(TextWriter output)
        {
            return XmlWriter.Create(output);
        }

        /// <inheritdoc cref="XmlWriter.Create(Stream, XmlWriterSettings?)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(Stream output, XmlWriterSettings settings)
        {
            return XmlWriter.Create(output, settings);
        }

        /// <inheritdoc cref="XmlWriter.Create(Stream)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(Stream output)
        {
            // With no settings, defaults apply, so disposing the writer leaves the stream open for
            // the caller to close.
            return XmlWriter.Create(output);
        }

        /// <inheritdoc cref="XmlWriter.Create(string, XmlWriterSettings?)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(string outputFileName, XmlWriterSettings settings)
        {
            return XmlWriter.Create(outputFileName, settings);
        }

        /// <inheritdoc cref="XmlWriter.Create(string)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(string outputFileName)
        {
            return XmlWriter.Create(outputFileName);
        }

        /// <inheritdoc cref="XmlWriter.Create(XmlWriter)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(XmlWriter output)
        {
            return XmlWriter.Create(output);
        }

        /// <inheritdoc cref="XmlWriter.Create(XmlWriter, XmlWriterSettings?)"/>
        [ExcludeFromCodeCoverage] // Simple Wrapper
        public XmlWriter Create(XmlWriter output, XmlWriterSettings settings)
        {
            // The new writer wraps output and passes what it writes on to it, following the given
            // settings.
            return XmlWriter.Create(output, settings);
        }
    }
}
