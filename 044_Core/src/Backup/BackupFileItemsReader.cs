using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Collections.Generic;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;

namespace Core.Backup
{
    // klasa do odczytu plików backupu z przekazanego strumienia
    internal class BackupFileItemsReader : IBackupFileItemsReader
    {
        /// <summary>Interfejs do konwersji elementów danych do zapisu/odczytu z pliku do listy obiektów (wykorzystywane w trakcie logowania/backupu).</summary>
        private readonly IBackupDataConverter mBackupDataConverter;

        /// <summary>Interfejs kompresji i dekompresji danych.</summary>
        private readonly ICompressor mCompressor;

        /// <summary>Interfejs do obsługi plików.</summary>
        private readonly IFileSystem mFileSystem;

        /// <summary>Interfejs logowania.</summary>
        private readonly ICustomLogger mLogger;

        public BackupFileItemsReader(IBackupDataConverter backupDataConverter, IFileSystem fileSystem, ICompressor compressor, ICustomLogger logger)
        {
            mBackupDataConverter = backupDataConverter;
            mFileSystem = fileSystem;
            mCompressor = compressor;
            mLogger = logger;
        }

        /// <summary>Metoda odczytuje przekazany strumień binarny z danymi do odzyskania i zwraca go w postaci listy z elementami klasy BackupFileItem.</summary>
        /// <param name="stream">Strumień z binarnym plikiem do odzyskania.</param>
        /// <returns>Lista elementów do odzyskania (null, jeśli nie udało się zdekompresować strumienia).</returns>
        public List<BackupFileItem> ReadFromBinaryStream(Stream stream)
        {
            // Stream.Null is treated like null, and both give null rather than an empty list.
            if (stream == null || stream == Stream.Null)
                return null;

            // Reading starts from the beginning regardless of where the caller left the position.
            stream.Position = 0;
            var binaryReader = new BinaryReader(stream);
            // The cast to int limits this to streams shorter than 2 GB; a longer length overflows
            // the cast.
            var data = binaryReader.ReadBytes((int)stream.Length);
            var result = mBackupDataConverter.Decode(data);

            // The position is reset so the caller can read the same stream again; the reader is
            // not disposed so the stream stays open.
            stream.Position = 0;
            return result;
        }

        /// <summary>Metoda odczytuje skompresowany plik do odzyskania i zwraca go w postaci listy z elementami klasy BackupFileItem.
        /// Alias dla metody <see cref="ReadFromCompressedFile(string, out string)"/> - ignoruje zwrócony parametr out.</summary>
        /// <param name="compressedFileName">Nazwa skompresowanego pliku z backupem.</param>
        /// <returns>Lista elementów do odzyskania (null, jeśli nie udało się zdekompresować pliku).</returns>
        public List<BackupFileItem> ReadFromCompressedFile(string compressedFileName)
        {
            return ReadFromCompressedFile(compressedFileName, out _);
        }

        /// <summary>Metoda odczytuje skompresowany plik i zwraca go w postaci listy z elementami klasy BackupFileItem.</summary>
        /// <param name="compressedFileName">Nazwa skompresowanego pliku z backupem.</param>
        /// <param name="binaryFileName">Zmienna, w której przekazywana jest nazwa pliku zawartego w backupie.</param>
        /// <returns>Lista elementów do odzyskania (null, jeśli nie udało się zdekompresować pliku).</returns>
        public List<BackupFileItem> ReadFromCompressedFile(string compressedFileName, out string binaryFileName)
        {
            // Cleared first so every early return leaves binaryFileName null.
            binaryFileName = null;

            if (string.IsNullOrEmpty(compressedFileName))
                return null;

            if (!mFileSystem.File.Exists(compressedFileName))
                return null;

            // Both a missing file and an empty name give null, without logging.
            var data = mCompressor.Decompress(compressedFileName);
            return CreateCommandsCollection(data, out binaryFileName);
        }

        /// <summary>Metoda odczytuje skompresowany strumień z danymi binarnymi.
        /// Alias dla metody <see cref="ReadFromCompressedStream(MemoryStream, out string)"/> - ignoruje zwrócony parametr out.</summary>
        /// <param name="compressedStream">Skompresowany strumień zawierający plik backupu.</param>
        /// <returns>Lista elementów do odzyskania (null, jeśli nie udało się zdekompresować strumienia).</returns>
        public List<BackupFileItem> ReadFromCompressedStream(MemoryStream compressedStream)
        {
            return ReadFromCompressedStream(compressedStream, out _);
        }

        /// <summary>Metoda odczytuje skompresowany strumień z danymi binarnymi.</summary>
        /// <param name="compressedStream">Skompresowany strumień zawierający plik backupu.</param>
        /// <param name="binaryFileName">Zmienna, w której przekazywana jest nazwa pliku zawartego w backupie.</param>
        /// <returns>Lista elementów do odzyskania (null, jeśli nie udało się zdekompresować strumienia).</returns>
        public List<BackupFileItem> ReadFromCompressedStream(MemoryStream compressedStream, out string binaryFileName)
        {
            binaryFileName = null;

            if (compressedStream == null || compressedStream == Stream.Null)
                return null;

            // The true argument is passed through to the compressor as is; its meaning depends on
            // ICompressor.
            var data = mCompressor.Decompress(compressedStream, true);
            return CreateCommandsCollection(data, out binaryFileName);
        }

        /// <summary>Metoda odczytuje skompresowany strumień z danymi binarnymi i zwraca elementy do odzyskania w formie listy elementów klasy <see cref="BackupFileItem"/>.</summary>
        /// <param name="data">Lista skompresowanych danych do odczytu.</param>
        /// <param name="binaryFileName">Zmienna, w której przekazywana jest nazwa pliku zawartego w backupie.</param>
        /// <returns>Lista elementów do odzyskania.</returns>
        private List<BackupFileItem> CreateCommandsCollection(List<ZipStream> data, out string binaryFileName)
        {
            // 1. parsowanie danych i stworzenie kopii zapasowej w pamięci
            // 1.1 szukanie powiązanego pliku do odzyskania
            binaryFileName = null;
            // Any exception from decoding or reading is logged and turned into null, so callers
            // see failure only as a null result.
            try
            {
                if (data == null)
                    return null;

                // poszukiwanie pliku do odzyskania po rozszerzeniu 
                var backupFileItem = data.FirstOrDefault(d =>
                    mFileSystem.Path.GetExtension(d?.FileName) == Resources.ExecutionResources.FileExtension_BinaryFile);
                // Only the first entry with the binary extension is used; other entries in the
                // archive are ignored.
                if (backupFileItem == null || string.IsNullOrEmpty(backupFileItem.FileName) || backupFileItem.Stream == null || backupFileItem.Stream == Stream.Null)
                    return null;

                // 1.1.2 parsowanie zawartości pliku
                backupFileItem.Stream.Position = 0;
                // The name is set before decoding, so it may already be filled in even when the
                // method then returns null from the catch block.
                binaryFileName = backupFileItem.FileName;
                // Disposing the reader also closes the entry's stream, so that ZipStream cannot be
                // read again after this call.
                using (var binaryReader = new BinaryReader(backupFileItem.Stream))
                {
                    // The same int cast as above limits the entry to below 2 GB.
                    var byteData = binaryReader.ReadBytes((int)backupFileItem.Stream.Length);
                    return mBackupDataConverter.Decode(byteData);
                }
            }
            catch (System.Exception ex)
            {
                mLogger.Error(string.Format(Resources.ErrorMessages.BackupParsingErrorFileMessage, ex));
                return null;
            }
        }
    }
}
