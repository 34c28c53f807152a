/*
 * Loads drive support data once, in the constructor, and answers lookups against it. The data
 * file's first four bytes are skipped, and the rest is gunzipped and deserialized as XML into
 * DriveConfigItems. If the load fails, the empty DriveConfigItems created just before reading
 * stays in place. The FindItem overloads and ItemExist wrap their inputs in CompareItem objects
 * and hand them to DriveConfigItems.FindItem. They return an empty string or false on null or
 * empty input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Core.Lib.BaseClass;

namespace Core.Lib.Utils
{
    public class DriveAdapterContainer : IDriveAdapterContainer
    {
        private readonly string DriveFileLocation;
        private DriveConfigItems driveConfigItems;

        public DriveAdapterContainer()
        {
            this.DriveFileLocation = string.Empty;
            // Swaps the assembly file name for the relative data path. The match is
            // case-sensitive: the built file's name, "Core.Lib.dll".
            this.DriveFileLocation = Assembly.GetExecutingAssembly().Location.Replace("Core.Lib.dll", "Data/DriveSupport.dat");
            // The load runs only here, so later changes to the file are not seen by this instance.
            this.ReadDatFileIntoObject();
        }

        /// <summary>
        /// Inflates the whole gzip payload into memory. A corrupt stream throws, and the caller's
        /// catch absorbs it.
        /// </summary>
        private static byte[] Decompress(byte[] gzip)
        {
            using (MemoryStream memoryStream1 = new MemoryStream(gzip))
            {
                using (GZipStream gzipStream = new GZipStream((Stream) memoryStream1, CompressionMode.Decompress))
                {
                    using (MemoryStream memoryStream2 = new MemoryStream())
                    {
                        gzipStream.CopyTo((Stream) memoryStream2);
                        return memoryStream2.ToArray();
                    }
                }
            }
        }

        public string FindItem(DriveProperties driveProp, uint? version, string itemType)
        {
            if (this.driveConfigItems == null)
                return string.Empty;
            if (driveProp == null)
                return string.Empty;
            // Unlike the string overload, this always builds all three CompareItems, even when a
            // DriveProperties value is null or empty.
            return string.IsNullOrEmpty(itemType) ? string.Empty : this.driveConfigItems.FindItem(new CompareItem()
            {
                version = driveProp.ProductFamily
            }, new CompareItem()
            {
                version = driveProp.SystemSoftwareVersion
            }, new CompareItem()
            {
                version = driveProp.LoadingPackageVersion
            }, version, itemType);
        }

        public string FindItem(string prodFamily, string systemSW, string loadingPackage, uint? version,
            string itemType)
        {
            if (this.driveConfigItems == null)
                return string.Empty;
            if (string.IsNullOrEmpty(itemType))
                return string.Empty;
            // An empty system software or loading package string becomes a null CompareItem rather
            // than one wrapping an empty string. Only prodFamily and itemType are required.
            return string.IsNullOrEmpty(prodFamily) ? string.Empty : this.driveConfigItems.FindItem(new CompareItem()
            {
                version = prodFamily
            }, string.IsNullOrEmpty(systemSW) ? (CompareItem) null : new CompareItem()
            {
                version = systemSW
            }, string.IsNullOrEmpty(loadingPackage) ? (CompareItem) null : new CompareItem()
            {
                version = loadingPackage
            }, version, itemType);
        }

        public IList<string> GetAllSupportedDeviceNames()
        {
            // Returns a fresh empty list when nothing is loaded, so callers need no null check.
            return this.driveConfigItems == null ? (IList<string>) new List<string>() : (IList<string>) this.driveConfigItems.GetAllDriveFamily();
        }

        public bool IsDriveSupported(string driveFamily)
        {
            // The == true comparison turns a null family list into false instead of throwing.
            return this.driveConfigItems != null && this.driveConfigItems.GetAllDriveFamily()?.Contains(driveFamily) == true;
        }

        public bool ItemExist(DriveProperties driveProp, uint? version, string itemType)
        {
            if (this.driveConfigItems == null)
                return false;
            if (driveProp == null)
                return false;
            if (string.IsNullOrEmpty(itemType))
                return false;
            // Makes the same call as the DriveProperties FindItem overload. An item counts as
            // present when the result is a non-empty string.
            return !string.IsNullOrEmpty(this.driveConfigItems.FindItem(new CompareItem()
            {
                version = driveProp.ProductFamily
            }, new CompareItem()
            {
                version = driveProp.SystemSoftwareVersion
            }, new CompareItem()
            {
                version = driveProp.LoadingPackageVersion
            }, version, itemType));
        }

        /// <summary>
        /// Returns false on every path. Whether the load worked shows only in driveConfigItems.
        /// </summary>
        private bool ReadDatFileIntoObject()
        {
            if (this.driveConfigItems == null)
                this.driveConfigItems = new DriveConfigItems();
            if (File.Exists(this.DriveFileLocation))
            {
                byte[] buffer1 = File.ReadAllBytes(this.DriveFileLocation);
                // The file needs the four-byte header plus at least one payload byte, so a 4-byte
                // file stops here.
                if (buffer1.Length < 5)
                    return false;
                byte[] buffer2 = new byte[4];
                for (int index = 0; index < 4; ++index)
                    buffer2[index] = buffer1[index];
                // Everything after the header is the gzip payload. For example, a 100-byte file
                // gives a 96-byte src.
                byte[] src = new byte[buffer1.Length - 4];
                Array.Copy((Array) buffer1, 4, (Array) src, 0, src.Length);
                MemoryStream memoryStream = null;
                try
                {
                    byte[] gzip = DriveAdapterContainer.Decompress(src);
                    memoryStream = new MemoryStream(gzip);
                    // The empty configuration is replaced only if deserialization completes. An
                    // exception leaves the earlier object in place.
                    this.driveConfigItems = (DriveConfigItems) new XmlSerializer(typeof (DriveConfigItems)).Deserialize(XmlReader.Create((Stream) memoryStream));
                    return false;
                }
                catch
                {
                    // Decompression and XML errors are swallowed here, so a bad payload does not
                    // escape the constructor.
                    return false;
                }
                finally
                {
                    try
                    {
                        // Closing happens in finally, so it runs on both the success path and the
                        // catch path. Errors from Close itself are ignored.
                        memoryStream?.Close();
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // A missing file leaves lookups running against the empty configuration created
                // above.
                return false;
            }
        }
    }
}
