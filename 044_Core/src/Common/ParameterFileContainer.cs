/*
 * Keeps one process-wide map from a file name to a list of ZipStream objects, reached through a
 * lazily created singleton. Callers store a list under a name, read it back by name, or remove it.
 * Only creation of the instance is locked; the dictionary itself is read and changed without any
 * locking.
 */
using System;
using System.Collections.Generic;
using Core.Utils;

namespace Core.Common
{
    public sealed class ParameterFileContainer
    {
        /// <summary>
        /// Marked volatile so a thread that sees a non-null reference outside the lock also sees a
        /// fully constructed instance.
        /// </summary>
        private static volatile ParameterFileContainer instance;
        private static object syncRoot = new object();

        private Dictionary<string, List<ZipStream>> m_FileContainer;

        private ParameterFileContainer()
        {
            m_FileContainer = new Dictionary<string, List<ZipStream>>();
        }

        public static ParameterFileContainer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited.
                        if (instance == null)
                            instance = new ParameterFileContainer();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns false for a null or empty name and true once the pair is stored. A name already
        /// present throws ArgumentException instead of returning false. A null content list is
        /// stored as given.
        /// </summary>
        public bool addItem(string fileName, List<ZipStream> fileContent)
        {
            bool success = false;
            if (String.IsNullOrEmpty(fileName))
                return success;

            if (!m_FileContainer.ContainsKey(fileName))
            {
                try
                {
                    m_FileContainer.Add(fileName, fileContent);
                    success = true;
                }
                catch
                {
                    success = false;
                }
            }
            else
            {
                throw new ArgumentException("A pair (file name, content) is already existed.");
            }
            return success;
        }

        /// <summary>
        /// Returns true only when the name was present and removed; an empty name or an unknown
        /// name gives false.
        /// </summary>
        public bool removeItem(String fileName)
        {
            if (true == String.IsNullOrEmpty(fileName))
                return false;

            if (m_FileContainer.ContainsKey(fileName))
            {
                try
                {
                    m_FileContainer.Remove(fileName);
                }
                catch
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public List<ZipStream> getItem(String fileName)
        {
            List<ZipStream> content;
            // An unknown name yields a new empty list that is not stored, so changes to it are not
            // kept. A null name makes TryGetValue throw ArgumentNullException.
            if (m_FileContainer.TryGetValue(fileName, out content) == false)
            {
                content = new List<ZipStream>();
            }
            return content;
        }
    }
}
