/*
 * Decrypts an AES-encrypted license file into license.zip under Xml2UffTool.LicenseHandlePath,
 * unpacks that package into a folder, and removes the leftovers. Decrypt returns a success flag
 * with either the zip path or an error message, and that path is what UnZip takes next. CleanUp
 * deletes license.zip, LICENSE_FILE and the DSoftLicense folder from the same base path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.IO.Packaging;
using System.Runtime.CompilerServices;

namespace Xml2UffTool
{
    public class LicenseDecryptor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyValuePair<bool, String> Decrypt(String encfile)
        {
            try
            {
                // Any earlier license.zip is deleted before a new one is written.
                if (File.Exists(Xml2UffTool.LicenseHandlePath + @"\license.zip"))
                    File.Delete(Xml2UffTool.LicenseHandlePath + @"\license.zip");

                UnicodeEncoding UE = new UnicodeEncoding();

                //2. value of keybytes   
                byte[] key = UE.GetBytes(@"%1&fd34(*4wqIUFJR4h3w2390rudf");

                using (FileStream filestream = new System.IO.FileStream(encfile, System.IO.FileMode.Open))
                {
                    using (Aes aesAlg = Aes.Create())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(filestream, aesAlg.CreateDecryptor(key, key), CryptoStreamMode.Read))
                        {
                            using (FileStream fsOutput = File.Create(Xml2UffTool.LicenseHandlePath + @"\license.zip"))
                            {
                                // Decrypted bytes flow through the CryptoStream, so a wrong key or
                                // bad padding throws here and ends in the catch.
                                CopyStream(cryptoStream, fsOutput);
                            }
                        }
                    }
                }

                // Key tells success; Value is the zip path on success but the exception message on
                // failure, so callers must check Key before using Value as a path.
                return new KeyValuePair<Boolean, string>(true, Xml2UffTool.LicenseHandlePath + @"\license.zip");
            }
            catch (Exception ex)
            {
                return new KeyValuePair<Boolean, string>(false, ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[65536];
            int read;
            // Read returns 0 only at end of stream, so chunks of up to 65536 bytes are copied
            // until then.
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnZip(String zipFilePath, string location)
        {
            try
            {
                // The zip is read as an OPC package through GetParts, and it is deleted after
                // extraction, so a second call on the same path fails.
                Package zipFile = Package.Open(zipFilePath, FileMode.Open, FileAccess.ReadWrite);

                foreach (var part in zipFile.GetParts())
                {
                    extractZipContent(location, part);
                }
                zipFile.Close();
                File.Delete(zipFilePath);
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception.
                throw new Exception(ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CleanUp()
        {
            if (File.Exists(Xml2UffTool.LicenseHandlePath + @"\license.zip"))
                File.Delete(Xml2UffTool.LicenseHandlePath + @"\license.zip");

            if (File.Exists(Xml2UffTool.LicenseHandlePath + @"\LICENSE_FILE"))
                File.Delete(Xml2UffTool.LicenseHandlePath + @"\LICENSE_FILE");

            if (Directory.Exists(Xml2UffTool.LicenseHandlePath + @"\DSoftLicense"))
            {
                DirectoryInfo dir = new DirectoryInfo(Xml2UffTool.LicenseHandlePath + @"\DSoftLicense");
                dir.Delete(true);
            }
            
            return;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void extractZipContent(string location, PackagePart packagePart)
        {

            // A part URI such as "/dir/a.xml" becomes "dir\a.xml" on Windows, so Path.Combine
            // keeps it under location.
            string path = packagePart.Uri.OriginalString.Replace('/', Path.DirectorySeparatorChar);
            if (path.StartsWith(Path.DirectorySeparatorChar.ToString())) { path = path.TrimStart(new char[] { Path.DirectorySeparatorChar }); }
            
            path = Path.Combine(location, path);
            var dir = string.Empty;

            dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }

            var fileStream = File.Create(path);
            fileStream.Close();
            var stream = packagePart.GetStream();
            // The buffer holds the whole part; the loop repeats because Read may return fewer
            // bytes than asked.
            var buffer = new byte[stream.Length];
            int offset = 0;
            int read;
            while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
            {
                offset += read;
            }
            File.WriteAllBytes(path, buffer);
        }
    }
}
