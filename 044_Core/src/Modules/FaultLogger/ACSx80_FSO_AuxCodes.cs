/*
 * Loads an XML table of auxiliary fault code descriptions once per process and answers lookups
 * from it. The single instance is built lazily under a lock, and its constructor runs InitMapper.
 * InitMapper works out the XML path from the executing assembly's location, deserializes the file
 * into a mapper and stores the result in _mapper. Both GetDescription overloads pass the call on
 * to that mapper, and they return null when loading left it null, so callers must handle a null
 * description.
 */
using Core.Lib.BaseClass;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml;

using static Core.Lib.BaseClass.Logger;
using System.Runtime.CompilerServices;

namespace Core.Modules.FaultLogger
{
    // Singleton
    public sealed class ACSx80_FSO_AuxCodes : IFSOAuxCodesParser
    {
        /// <summary>
        /// Stays null when no path can be worked out, the file is missing or deserialization fails;
        /// a file that exists but cannot be opened leaves an empty mapper instead.
        /// </summary>
        private ACSx80_FSO_AuxCodeMapper _mapper = null;

        private static readonly object _syncRoot = new object();
        /// <summary>
        /// Volatile so that a thread which sees a non-null value at the unlocked first check also
        /// sees a fully constructed object.
        /// </summary>
        private static volatile IFSOAuxCodesParser _instance;
        public static IFSOAuxCodesParser Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // This second check inside the lock stops two threads that both passed the
                        // first check from building two instances.
                        if (_instance == null)
                            _instance = new ACSx80_FSO_AuxCodes();
                    }
                }

                return _instance;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ACSx80_FSO_AuxCodes()
        {
            InitMapper();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The FileStream is disposed of when the InitMapper finishes")]
        private void InitMapper()
        {
            var assemblyPath = string.Empty;

            try
            {
                var assemblyFile = Assembly.GetExecutingAssembly().Location;
                // The path is everything before the last dash in the full location, so
                // C:\x\a.xml-b.dll gives C:\x\a.xml; with no dash, or a dash at position 0, the
                // path stays empty and no mapper is stored.
                var index = assemblyFile.LastIndexOf("-", StringComparison.Ordinal);
                if (index > 0)
                {
                    assemblyPath = assemblyFile.Substring(0, index);
                    if (!File.Exists(assemblyPath))
                        return;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Issue in constructing path " + e);
            }

            // This mapper is kept only when opening the file fails, because an empty path returns
            // before it is assigned.
            ACSx80_FSO_AuxCodeMapper mapper = new ACSx80_FSO_AuxCodeMapper();

            if (string.IsNullOrEmpty(assemblyPath))
                return;

            FileStream stream = null;
            try
            {
                stream = File.OpenRead(assemblyPath);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Issue in opening XML file: " + ex.Message);
                stream = null;
            }

            if (stream != null)
            {
                try
                {
                    System.Xml.Serialization.XmlSerializer serializer =
                        new System.Xml.Serialization.XmlSerializer(typeof(ACSx80_FSO_AuxCodeMapper));
                    var reader = XmlReader.Create(stream);
                    mapper = serializer.Deserialize(reader) as ACSx80_FSO_AuxCodeMapper;
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("Issue in deserializing data from XML file: " + ex.Message);
                    mapper = null;
                }
                finally
                {
                    // Closes the file whether or not deserialization succeeded.
                    stream.Close();
                }
            }

            _mapper = mapper;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FSO_AuxCodeDescription GetDescription(DriveProperties props, string FaultCode,
                                                     string AuxCode)
        {
            if (_mapper == null)
                return null;

            return _mapper.GetDescription(props, FaultCode, AuxCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FSO_AuxCodeDescription GetDescription(DriveProperties props, int FaultCode, uint AuxCode)
        {
            if (_mapper == null)
                return null;

            return _mapper.GetDescription(props, FaultCode, AuxCode);
        }
    }
}
