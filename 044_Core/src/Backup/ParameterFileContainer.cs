using System.Collections.Generic;
using Core.Lib.Files.Zip;

namespace Core.Backup
{
    /// <summary>
    /// Klasa zawierająca pliki edytorów parametrów - służy do wykorzystania
    /// przez inne elementy do pobrania i zapisu plików parametrów przez edytor parametrów.
    /// </summary>
    public sealed class ParameterFileContainer : IParameterFileContainer
    {
        /// <summary>Obiekt synchronizacji wątków.</summary>
        private static readonly object SingletonLock = new object();

        /// <summary>Instancja statyczna singletona.</summary>
        private static volatile ParameterFileContainer sInstance;

        /// <summary>Słownik z <see cref="ZipStream"/>-mami.</summary>
        private Dictionary<string, List<ZipStream>> mData;

        /// <summary>Konstruktor klasy.</summary>
        public ParameterFileContainer()
        {
            mData = new Dictionary<string, List<ZipStream>>();
        }

        /// <summary>Pobranie instancji singletona.</summary>
        public static ParameterFileContainer Instance
        {
            // Double-checked locking: the volatile field and the second null check inside the lock
            // ensure that only one instance is created when threads race.
            get
            {
                if (sInstance == null)
                {
                    lock (SingletonLock)
                    {
                        if (sInstance == null)
                            sInstance = new ParameterFileContainer();
                    }
                }

                return sInstance;
            }
        }

        /// <summary>Dodanie bądź zastąpienie wpisu w kontenerze.</summary>
        /// <param name="fileName">Nazwa pliku.</param>
        /// <param name="fileContent">Zawartość pliku.</param>
        /// <returns>Informacja, czy operacja powiodła się?</returns>
        public bool AddOrReplace(string fileName, List<ZipStream> fileContent)
        {
            // Keys are compared case-sensitively by the default string comparer.
            if (string.IsNullOrEmpty(fileName))
                return false;

            // The indexer overwrites an existing entry for the same name; a null list is stored as
            // given, and GetItem then returns null for it just as for a missing name.
            mData[fileName] = fileContent;
            return true;
        }

        /// <summary>Pobranie wpisu z kontenera.</summary>
        /// <param name="fileName">Nazwa pliku.</param>
        /// <returns>Odpowiednia lista <see cref="ZipStream"/>-ów (lub null, gdy wpis nie istnieje).</returns>
        public List<ZipStream> GetItem(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;

            // The dictionary itself is not locked, so only the creation of the instance is
            // thread-safe, not these operations.
            if (!mData.ContainsKey(fileName))
                return null;

            return mData[fileName];
        }

        /// <summary>Usunięcie wpisu w kontenerze.</summary>
        /// <param name="fileName">Nazwa pliku.</param>
        /// <returns>Informacja, czy operacja powiodła się?</returns>
        public bool RemoveItem(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;

            if (!mData.ContainsKey(fileName))
                return false;

            mData.Remove(fileName);
            return true;
        }
    }
}
