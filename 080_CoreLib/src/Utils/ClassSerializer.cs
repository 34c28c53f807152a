/*
 * Converts objects to and from XML text using an XmlSerializer built for the requested or runtime
 * type. Deserialize parses the string as an in-memory XML document with external resolution turned
 * off, and wraps any failure in ClassSerializationException. Serialize writes into a MemoryStream
 * and decodes the bytes as UTF-8. SerializeToMS does the same but returns a new stream of the
 * re-encoded bytes, and it logs failures and returns null instead of throwing. Null input gives
 * string.Empty from Serialize and null from SerializeToMS, not an exception.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Core.Lib.Utils
{
    [Serializable]
    public class ClassSerializationException : Exception
    {
        public ClassSerializationException() : base()
        {

        }

        public ClassSerializationException(string message) : base(message)
        {

        }

        public ClassSerializationException(string message, Exception Ex) : base(message, Ex)
        {

        }

        protected ClassSerializationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext con) : base(info, con)
        {

        }
    }

    public static class ClassSerializer
    {
        public static object Deserialize(string o, Type objectType)
        {
            XmlTextReader xReader = null;
            try
            {
                XmlSerializer s = new XmlSerializer(objectType);
                // The XmlNodeType.Document overload treats the string as XML content, not as a URL
                // to load.
                xReader = new XmlTextReader(o, System.Xml.XmlNodeType.Document, null);
                // With no resolver, the reader does not fetch external DTDs or entities that the
                // document refers to.
                xReader.XmlResolver = null;
                object result = s.Deserialize(xReader);
                xReader.Close();
                return result;
            }
            catch (Exception)
            {
                if (xReader != null)
                    xReader.Close();
                // A null objectType makes the XmlSerializer constructor throw, which lands here,
                // so the message shows ": null" in place of a type name.
                if (objectType != null)
                    throw new ClassSerializationException("Error Parsing: " + "\r\n" + objectType.FullName);
                else
                    throw new ClassSerializationException("Error Parsing: " + "\r\n : null");
            }
        }

        public static string Serialize(object o)
        {
            MemoryStream ms = null;
            string sret = null;

            if (o == null)
            {
                return string.Empty;
            }

            try
            {
                XmlSerializer s = new XmlSerializer(o.GetType());
                ms = new MemoryStream();
                s.Serialize(ms, o);
                byte[] ret = ms.ToArray();
                // XmlSerializer writes UTF-8 to a stream by default, so the bytes are decoded with
                // the same encoding.
                sret = System.Text.Encoding.UTF8.GetString(ret);
                ms.Close();
                if (sret.Length > 0)
                {
                    return sret;
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                if (ms != null)
                    ms.Close();
                throw new ClassSerializationException("Serialization error: " + e.Message);
            }
        }

        public static MemoryStream SerializeToMS(object o)
        {
            MemoryStream ms = null;
            string sret = null;

            if (o == null)
            {
                return null;
            }

            try
            {
                XmlSerializer s = new XmlSerializer(o.GetType());
                ms = new MemoryStream();
                s.Serialize(ms, o);
                byte[] ret = ms.ToArray();
                sret = System.Text.Encoding.UTF8.GetString(ret);
                // The decoded text is encoded again, and its bytes go into a separate stream from
                // the one the serializer filled.
                byte[] newret = System.Text.Encoding.UTF8.GetBytes(sret);
                MemoryStream mStream = new MemoryStream();
                mStream.Write(newret, 0, newret.Length);
                // After the write, the stream's position is at its end, so a reader has to seek
                // back to 0 first.
                return mStream;
            }
            catch (Exception e)
            {
                if (ms != null)
                    ms.Close();
                // Callers get null both here and for null input, so the two cases look the same to
                // them.
                Core.Lib.BaseClass.Logger.Instance.Error("[SerializeToMS error]" + o.GetType()?.ToString() + "|Serialization error: " + e.Message);
                return null;
            }
        }
    }
}
