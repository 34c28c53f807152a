/*
 * Converts objects to and from XML with XmlSerializer, reading or writing a file, a Stream or a
 * string. Each load or save checks its inputs and logs through the injected logger. It then turns
 * any exception into a null, false, Stream.Null or empty-string result instead of throwing. File
 * access goes through the injected file system and reader/writer factories, while streams and
 * strings use in-memory readers and writers. The generic overloads forward to the Type-based ones,
 * and the non-generic methods share CreateSerializer and its static cache, which every instance
 * uses.
 */
#pragma warning disable CA1031 // Do not catch general exception types
#pragma warning disable S108
#pragma warning disable S3877

using System;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Security;
using System.Collections.Concurrent;
using Core.Lib.Interface;
using System.IO;

namespace Core.Lib.Xml
{
    /// <summary>
    /// XmlDataProviderクラスの定義
    /// </summary>
    public class XmlDataProvider : IXmlDataProvider, IDisposable
    {
        #region private変数

        /// <summary>
        /// Dispose
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// ファイルシステムのAbstractionInterface
        /// </summary>
        private IFileSystem _FileSystem;
        /// <summary>
        /// ロガー
        /// </summary>
        private ICustomLogger _Logger = null;
        /// <summary>
        /// XmlReaderのFactoryInterface
        /// </summary>
        private IXmlReaderProvider _XmlReaderProvider;
        /// <summary>
        /// XmlWriterのFactoryInterface
        /// </summary>
        private IXmlWriterProvider _XmlWriterProvider;
        /// <summary>
        /// 追加型付きシリアライザのキャッシュ
        /// </summary>
        private static readonly ConcurrentDictionary<string, System.Xml.Serialization.XmlSerializer> _SerializerCache = new ConcurrentDictionary<string, System.Xml.Serialization.XmlSerializer>();

        #endregion

        #region public関数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileSystem">ファイルシステムのAbstractionInterface</param>
        /// <param name="xmlReaderProvider">XmlReaderProvider</param>
        /// <param name="xmlWriterProvider">XmlWriterProvider</param>
        /// <param name="logger">ロガー</param>
        public XmlDataProvider(IFileSystem fileSystem, IXmlReaderProvider xmlReaderProvider, IXmlWriterProvider xmlWriterProvider, ICustomLogger logger)
        {
            // Arguments are stored without null checks. The guard and catch paths call _Logger,
            // and file access goes through the other fields, so a null argument surfaces later as
            // a NullReferenceException.
            this._Logger = logger;
            this._FileSystem = fileSystem;
            this._XmlReaderProvider = xmlReaderProvider;
            this._XmlWriterProvider = xmlWriterProvider;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Only clears the references held by this instance. After this call the fields are
            // null, so no other method may be called on the instance.
            Dispose(true);
        }

        /// <summary>
        /// XmlファイルからStructを読み込む
        /// </summary>
        /// <typeparam name="T">読み込むStructの型</typeparam>
        /// <param name="filePath">読み込むXmlファイルのフルパス</param>
        /// <returns>読み込んだStruct、読み込みに失敗したらnull</returns>
        public T LoadFromFile<T>(string filePath)
            where T : class, new()
        {
            // The cast uses 'as', so a null result or an object of another type both come back as
            // null rather than throwing.
            return (this.LoadFromFile(filePath, typeof(T))) as T;
        }

        /// <summary>
        /// XmlファイルからStructを読み込む
        /// </summary>
        /// <param name="filePath">読み込むXmlファイルのフルパス</param>
        /// <param name="objectType">読み込むStructの型</param>
        /// <param name="extraTypes">読み込むStructが参照してる型</param>
        /// <returns>読み込んだStruct、読み込みに失敗したらnull</returns>
        public object LoadFromFile(string filePath, Type objectType, params Type[] extraTypes)
        {
            // Checks run in order: type, then path, then existence. Each failure returns null
            // before any serializer is built or the file is opened.
            if (objectType == null)
            {
                this._Logger.Debug(Resources.Strings.ProvideType_Error);
                return null;
            }
            if (string.IsNullOrEmpty(filePath))
            {
                this._Logger.Debug(Resources.Strings.Filepath_Empty);
                return null;
            }
            // A path that does not exist logs the empty-path message with the path appended, so
            // the log line tells the two cases apart.
            if (this._FileSystem.File.Exists(filePath) == false)
            {
                this._Logger.Debug(Resources.Strings.Filepath_Empty + ":" + filePath);
                return null;
            }

            try
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = CreateSerializer(objectType, extraTypes);
                // CheckCharacters is turned off, so the reader does not reject characters outside
                // the XML character ranges. The using block disposes the reader on both the
                // success and the exception path.
                using (var xmlReader = this._XmlReaderProvider.Create(filePath, new XmlReaderSettings { CheckCharacters = false }))
                {
                    return xmlSerializer.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack, is logged at Error level. Unlike
                // the guard failures above, which are logged at Debug, this marks a real read
                // failure.
                this._Logger.Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// xmlデータを含むStreamからStructを読み込む
        /// </summary>
        /// <param name="stream">xmlデータを含むStream</param>
        /// <param name="objectType">読み込むStructの型</param>
        /// <param name="extraTypes">extraTypes 読み込むStructが参照してる型</param>
        /// <returns>読み込んだStruct、読み込みに失敗したらnull</returns>
        public object LoadFromStream(Stream stream, Type objectType, params Type[] extraTypes)
        {
            // Stream.Null is the value SaveToStream returns on failure, so feeding that result
            // back in stops here. A zero-length stream is rejected too, because it cannot hold a
            // root element.
            if (stream == null || stream == Stream.Null || stream.Length == 0 || objectType == null)
            {
                this._Logger.Debug(Resources.Strings.Stream_Empty);
                return null;
            }

            try
            {
                // Rewinds before reading, so a stream the caller has just written or partly read,
                // such as one from SaveToStream, is deserialized from its first byte.
                stream.Position = 0;
                System.Xml.Serialization.XmlSerializer xmlSerializer = CreateSerializer(objectType, extraTypes);
                return xmlSerializer.Deserialize(stream);
            }
            catch (Exception ex)
            {
                this._Logger.Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// xmlデータを含むStreamからStructを読み込む
        /// </summary>
        /// <typeparam name="T">読み込むStructの型</typeparam>
        /// <param name="stream">xmlデータを含むStream</param>
        /// <returns>読み込んだStruct、読み込みに失敗したらnull</returns>
        public T LoadFromStream<T>(Stream stream)
            where T : class, new()
        {
            // As with LoadFromFile<T>, this overload passes no extra types, so CreateSerializer
            // builds a single-type serializer.
            return (this.LoadFromStream(stream, typeof(T))) as T;
        }

        /// <summary>
        /// xml形式の文字列からStructを読み込む
        /// </summary>
        /// <typeparam name="T">読み込むStructの型</typeparam>
        /// <param name="xml">読み込むxml形式の文字列</param>
        /// <returns>読み込んだStruct、読み込みに失敗したらnull</returns>
        public T LoadFromXml<T>(string xml)
            where T : class, new()
        {
            // Forwards with no extra types, so only T and the types it references statically can
            // be read.
            return (this.LoadFromXml(xml, typeof(T))) as T;
        }

        /// <summary>
        /// xml形式の文字列からStructを読み込む
        /// </summary>
        /// <param name="xml">読み込むxml形式の文字列</param>
        /// <param name="objectType">読み込むStructの型</param>
        /// <param name="extraTypes">読み込むStructが参照してる型</param>
        /// <returns>読み込んだStruct、読み込みに失敗したらnull</returns>
        public object LoadFromXml(string xml, Type objectType, params Type[] extraTypes)
        {
            if (objectType == null)
            {
                this._Logger.Debug(Resources.Strings.ProvideType_Error);
                return null;
            }
            if (string.IsNullOrEmpty(xml))
            {
                this._Logger.Debug(Resources.Strings.Xml_Empty);
                return null;
            }

            // Declared outside the try so that the finally block can close it whether
            // deserialization succeeds or throws.
            XmlTextReader xmlReader = null;
            try
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = CreateSerializer(objectType, extraTypes);
                xmlReader = new XmlTextReader(new StringReader(xml));
                // With no resolver, external DTDs or entities named in the text are not fetched
                // while parsing.
                xmlReader.XmlResolver = null;
                return xmlSerializer.Deserialize(xmlReader);
            }
            catch (Exception ex)
            {
                this._Logger.Error(ex.ToString());
                return null;
            }
            finally
            {
                if (xmlReader != null)
                {
                    // Closing the reader also closes the StringReader it wraps.
                    xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Xmlファイルを保存する
        /// </summary>
        /// <param name="filePath">保存するファイルの完全パス</param>
        /// <param name="data">保存するStruct</param>
        /// <param name="extraTypes">extraTypes 保存するStructが参照してる型</param>
        /// <returns>成否</returns>
        public bool Save(string filePath, object data, params Type[] extraTypes)
        {
            if (data == null)
            {
                this._Logger.Debug(Resources.Strings.Save_Data_Empty);
                return false;
            }
            if (string.IsNullOrEmpty(filePath))
            {
                this._Logger.Debug(Resources.Strings.Filepath_Empty);
                return false;
            }

            // Only an existing file is touched. If the attribute change fails, the error is logged
            // and the save still goes ahead.
            if (this._FileSystem.File.Exists(filePath))
            {
                try
                {
                    // SetAttributes replaces the whole attribute set, so a read-only or hidden
                    // flag is cleared and only Archive remains before the writer opens the file.
                    this._FileSystem.File.SetAttributes(filePath, FileAttributes.Archive);
                }
                catch (Exception ex)
                {
                    this._Logger.Error(ex.ToString());
                }
            }

            try
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = CreateSerializer(data.GetType(), extraTypes);
                // The runtime type of data is used, so a derived object is written with its own
                // members and root element rather than those of a base type.
                using (var xmlWriter = this._XmlWriterProvider.Create(filePath))
                {
                    xmlSerializer.Serialize(xmlWriter, data);
                    // Flushes buffered output before the using block disposes the writer, so the
                    // file holds the complete document.
                    xmlWriter.Flush();
                }
                // True is returned only once Serialize, Flush and dispose have all finished
                // without an exception.
                return true;
            }
            catch (Exception ex)
            {
                this._Logger.Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Xmlデータを含むStreamを出力する
        /// </summary>
        /// <param name="data">出力するStruct</param>
        /// <param name="extraTypes">extraTypes 出力するStructが参照している型</param>
        /// <returns>出力したStreamNullは出力に失敗した場合</returns>
        public Stream SaveToStream(object data, params Type[] extraTypes)
        {
            if (data == null)
            {
                this._Logger.Debug(Resources.Strings.Save_Data_Empty);
                return Stream.Null;
            }

            try
            {
                // The caller owns the returned MemoryStream and must dispose it. On the failure
                // path it is dropped and Stream.Null is returned instead.
                MemoryStream stream = new MemoryStream();

                CreateSerializer(data.GetType(), extraTypes).Serialize(stream, data);

                // Rewinds after writing, so the caller can read the document, or pass it to
                // LoadFromStream, without seeking first.
                stream.Position = 0;
                return stream;
            }
            catch (Exception ex)
            {
                this._Logger.Error(ex.ToString());
                return Stream.Null;
            }
        }

        /// <summary>
        /// Xmlデータを含むXml形式文字列を出力する
        /// </summary>
        /// <param name="data">出力するStruct</param>
        /// <param name="extraTypes">extraTypes 出力するStructが参照している型</param>
        /// <returns>出力したXml形式の文字列empty文字列は出力に失敗した場合</returns>
        public string SaveToXml(object data, params Type[] extraTypes)
        {
            if (data == null)
            {
                this._Logger.Debug(Resources.Strings.Save_Data_Empty);
                return string.Empty;
            }

            XmlTextWriter xmlWriter = null;

            try
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = CreateSerializer(data.GetType(), extraTypes);
                // StringWriter reports UTF-16 as its encoding, so the XML declaration in the
                // result names utf-16 even though the text is an ordinary .NET string.
                StringWriter stringWriter = new StringWriter();
                xmlWriter = new XmlTextWriter(stringWriter);

                xmlSerializer.Serialize(xmlWriter, data);

                // The text is taken before the finally block closes the writer. The StringWriter
                // keeps its contents after being closed.
                return stringWriter.ToString();
            }
            catch (Exception ex)
            {
                this._Logger.Error(ex.ToString());
                return string.Empty;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    // Runs on both the return and the exception path, so the writer is closed once
                    // whichever way the try block ends.
                    xmlWriter.Close();
                }
            }
        }

        /// <summary>
        /// エスケープすべき特定文字をエスケープします。
        /// </summary>
        /// <param name="unEscaped">文字列</param>
        /// <returns>エスケープされた文字列</returns>
        public string XmlEscape(string unEscaped)
        {
            // Null and empty input both return an empty string, so callers never receive null from
            // this method.
            if (string.IsNullOrEmpty(unEscaped))
            {
                return string.Empty;
            }

            try
            {
                // Replaces the five XML special characters with entity references. For example,
                // a<b & "c" becomes a&lt;b &amp; &quot;c&quot;.
                return SecurityElement.Escape(unEscaped) as string;
            }
            catch (Exception ex)
            {
                this._Logger.Error(ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// XmlEscapeで変換した文字列をアンエスケープします。
        /// </summary>
        /// <param name="escaped">エスケープされた文字列</param>
        /// <returns>文字列</returns>
        public string XmlUnescape(string escaped)
        {
            if (string.IsNullOrEmpty(escaped))
            {
                return string.Empty;
            }

            string unescapedText;
            try
            {
                // Wraps the escaped text between the two resource strings and parses the result
                // with SecurityElement.FromString. The element's Text property returns the content
                // with entities replaced, so a&lt;b comes back as a<b.
                SecurityElement securityElement = SecurityElement.FromString(string.Concat(Resources.Strings.TextEscape_XmlElementStart, escaped, Resources.Strings.TextEscape_XmlElementEnd)) as SecurityElement;
                // A null parse result and a thrown exception both yield an empty string, matching
                // the empty-input case above.
                unescapedText = ((securityElement == null) ? string.Empty : securityElement.Text);
            }
            catch (Exception ex)
            {
                this._Logger.Error(ex.ToString());
                unescapedText = string.Empty;
            }
            return unescapedText;
        }
        #endregion

        #region private関数

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">true:Unityオブジェクト含めて解放, falseメモリだけ解放</param>
        protected virtual void Dispose(Boolean disposing)
        {
            // Repeated Dispose calls return here, so clearing the fields happens once.
            if (this.isDisposed)
            {
                return;
            }

            // With disposing false only the flag is set. References are cleared only on the
            // explicit Dispose path.
            if (disposing)
            {
                this._Logger = null;
                this._FileSystem = null;
                this._XmlReaderProvider = null;
                this._XmlWriterProvider = null;
            }

            this.isDisposed = true;
        }

        /// <summary>
        /// Returns a serializer, reusing a cached one for each combination of extra types; null entries in extTypes are dropped, and an
        /// empty result falls back to the single-type constructor. Passing a null extTypes array
        /// itself makes the Where call throw, which callers inside try blocks log and turn into an
        /// empty result.
        /// </summary>
        private static System.Xml.Serialization.XmlSerializer CreateSerializer(Type t, params Type[] extTypes)
        {
            var validExtraTypes = extTypes.Where(x => x != null).ToArray();

            // Serializers without extra types are created on every call and not stored in
            // _SerializerCache, so the cache holds only extra-type combinations.
            if (validExtraTypes.Length == 0)
            {
                return new System.Xml.Serialization.XmlSerializer(t);
            }

            // The key joins assembly-qualified names in the order given. For example, Root with
            // extra types A then B gives Root|A|B, while B then A gives a different key and a
            // second serializer.
            string key = t.AssemblyQualifiedName + "|" + string.Join("|", validExtraTypes.Select(x => x.AssemblyQualifiedName));
            // The cache is static, so every XmlDataProvider instance reuses a serializer once any
            // of them has built it for a key. GetOrAdd can be called from several threads at once.
            return _SerializerCache.GetOrAdd(key, _ => new System.Xml.Serialization.XmlSerializer(t, validExtraTypes));
        }
        #endregion
    }
}

#pragma warning restore CA1031 // Do not catch general exception types
#pragma warning restore S108
#pragma warning restore S3877
