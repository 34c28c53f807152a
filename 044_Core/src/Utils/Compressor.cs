using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace Core.Utils
{
    public class Compressor
    {
        public void Compress(String filename, List<ZipStream> zipStreams)
        {
            // Opening by name updates an existing archive, so entries with the same name would
            // collide on AddEntry.
            using (var zipFile = new ZipFile(filename))
            {

                System.Threading.Thread.Sleep(200); //time to show the progress bar


                foreach (ZipStream ms in zipStreams)
                {
                    // Rewinds each stream so entries hold full contents even after earlier writes
                    // or reads.
                    ms.Stream.Seek(0, SeekOrigin.Begin);
                    zipFile.AddEntry(ms.FileName, ms.Stream);
                }
                // Save the zip file archive
                zipFile.Save(filename);
            }
        }

        public void Compress(String zipFileName, List<ZipStream> zipStreams, string directoryPathInArchive)
        {
            using (var zipFile = new ZipFile(zipFileName))
            {

                System.Threading.Thread.Sleep(200); //time to show the progress bar


                foreach (ZipStream ms in zipStreams)
                {
                    // Each stream is first written to disk under its FileName, overwriting any
                    // file there, then added from that path into directoryPathInArchive.
                    ms.Stream.Seek(0, SeekOrigin.Begin);
                    var sr = new BinaryReader(ms.Stream);

                    FileStream fs = new FileStream(ms.FileName, FileMode.Create);
                    byte[] bytes = new byte[ms.Stream.Length];
                    // The cast limits a stream to int range, about 2 GB.
                    bytes = sr.ReadBytes((int)ms.Stream.Length);
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Close();

                    zipFile.AddItem(ms.FileName, directoryPathInArchive);
                }
                // Save the zip file archive
                zipFile.Save(zipFileName);
            }
        }

        public List<ZipStream> Decompress(string sourceFile)
        {
            List<ZipStream> zipStreams = new List<ZipStream>();


            using (ZipFile zip = ZipFile.Read(sourceFile))
            {
                foreach (ZipEntry entry in zip)
                {

                    ZipStream ms = new ZipStream();
                    ms.FileName = entry.FileName;
                    // Extracted streams are left positioned at their end; callers must rewind
                    // before reading.
                    ms.Stream = new MemoryStream();

                    entry.Extract(ms.Stream);
                    zipStreams.Add(ms);
                }
            }

            return zipStreams;
        }
    }
}
