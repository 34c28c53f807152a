/*
 * Reads and writes Project objects as XML through an injected file system, using one XmlSerializer
 * built in the constructor for both directions. Loading reads the whole file as text and returns
 * an UnsupportedProject for that file, without parsing, when the text holds a "<ProjectFile "
 * marker. Unknown nodes and unreferenced objects are logged as warnings instead of failing the
 * load, and write failures are logged and rethrown.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Xml.Serialization;

using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public class ProjectSerializer : IProjectSerializer
    {
        private readonly XmlSerializer _XmlSerializer;
        private readonly IFileSystem _FileSystem;
        private readonly IDSLoggerManager _LoggerManager;

        public ProjectSerializer(IFileSystem fileSystem, IDSLoggerManager loggerManager)
        {
            _XmlSerializer = new XmlSerializer(typeof(Project));
            // The handlers are attached once here, so every later deserialization reports stray
            // XML through the logger.
            _XmlSerializer.UnreferencedObject += UnreferencedObjectEventHandler;
            _XmlSerializer.UnknownNode += UnknownNodeEventHandler;

            _FileSystem = fileSystem;
            _LoggerManager = loggerManager;
        }

        public Project Deserialize(string fileName)
        {
            using (var stream = _FileSystem.File.OpenRead(fileName))
            {
                return DeSerialize(stream, fileName);
            }
        }

        public void Serialize(Project project, string fileName)
        {
           
            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }
            try
            {
                // FileMode.Create truncates an existing file, so a shorter project does not leave
                // trailing XML from an earlier, longer one.
                using (var stream = _FileSystem.File.Open(fileName, FileMode.Create, FileAccess.Write))
                {
                    _XmlSerializer.Serialize(stream, project);
                }
            }
            catch(Exception ex)
            {
                _LoggerManager.LogErrorFormat("Issue while serializing the project {0}, {1}, {2}", project, fileName, ex);
                // A bare throw keeps the original stack trace, and the caller still sees the
                // failure after it is logged.
                throw;
            }
            
        }

        /// <remarks>Exposed as protected internal for testing</remarks>
        protected internal Project DeSerialize(Stream stream, string fileName)
        {
            using (var reader = new StreamReader(stream))
            {
                // Reading into one string lets the same content be scanned for the marker and then
                // parsed, without seeking the stream.
                var content = reader.ReadToEnd();

                if (IsFutureVersion(content))
                {
                    return MakeUnsupportedProjectFor(fileName);
                }

                return DeserializeFrom(content);
            }
        }

        private static bool IsFutureVersion(object content)
        {
            // This is a plain substring test, so the marker matches anywhere in the text, but a
            // "<ProjectFile>" tag with no attributes does not match because of the trailing space.
            return ((string) content).Contains("<ProjectFile ");
        }

        private Project DeserializeFrom(string content)
        {
            using (var sr = new StringReader(content))
            {
                return (Project) _XmlSerializer.Deserialize(sr);
            }
        }

        private Project MakeUnsupportedProjectFor(string fileName)
        {
            return new UnsupportedProject(fileName);
        }

        private void UnknownNodeEventHandler(object sender, XmlNodeEventArgs e)
        {
            _LoggerManager.LogWarning(
                string.Format("Unknown Node:{0} <{1}> {2}, {3}, {4}", e.NodeType, e.Name, e.LineNumber, e.LinePosition,
                    e.ObjectBeingDeserialized));
        }

        private void UnreferencedObjectEventHandler(object sender, UnreferencedObjectEventArgs e)
        {
            _LoggerManager.LogWarning(string.Format("{0} unreferenced {1} encountered.",
                e.UnreferencedId, e.UnreferencedObject));
        }
    }
}
