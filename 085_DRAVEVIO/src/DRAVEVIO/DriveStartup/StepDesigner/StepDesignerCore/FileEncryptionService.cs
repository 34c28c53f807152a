/*
 * Encrypts and decrypts files on disk with a symmetric algorithm, writing each result next to the
 * source and returning the new path. The public EncryptFile and DecryptFile log the call, get an
 * algorithm from getCryptographyObject and hand it to private overloads that do the stream work.
 * Configuration supplies the extension appended on encryption and the list of extensions stripped
 * on decryption. EncryptFiles runs EncryptFile over several paths and reports access failures to
 * the user.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using Autofac;

public partial class FileEncryptionService
{
    /// <summary>
    /// Normal logger of this class.
    /// </summary>
    protected readonly IDSLoggerManager m_loggerManager;

    /// <summary>
    /// Supplies the extension appended to encrypted output and the extensions recognised when
    /// naming decrypted output.
    /// </summary>
    private readonly IApplicationConfigurationProvider applicationConfigurationProvider;
    /// <summary>
    /// Used only to read the plaintext in EncryptFile; the other file access goes through
    /// FileStream directly.
    /// </summary>
    private readonly System.IO.Abstractions.IFileSystem fileSystem;

    public FileEncryptionService(IApplicationConfigurationProvider applicationConfigurationProvider, System.IO.Abstractions.IFileSystem fileSystem, IDSLoggerManager loggerManager)
    {
        m_loggerManager = loggerManager; this.fileSystem = fileSystem;
        this.applicationConfigurationProvider = applicationConfigurationProvider;
    }

    /// <summary>
    /// Returns the path of the decrypted copy, not its contents.
    /// </summary>
    public string DecryptFile(string filename)
    {
        string decryptedFile = string.Empty;

        m_loggerManager.DebugLog("Decrypting File - " + filename);
        decryptedFile = DecryptFile(filename, getCryptographyObject());

        m_loggerManager.LogInformation("FilePath: " + decryptedFile);
        return decryptedFile;
    }

    public string EncryptFile(string filename)
    {
        string newFile = string.Empty;
        m_loggerManager.DebugLog("Encrypting File - " + filename);
        newFile = EncryptFile(filename, getCryptographyObject());

        m_loggerManager.LogInformation("FilePath: " + newFile);

        return newFile;
    }

    /// <summary>
    /// Helper method: encrypts a list of files.
    /// </summary>
    /// <param name="filenames">List of files.</param>
    public virtual void EncryptFiles(params string[] filenames)
    {
        // The loop sits inside the try, so the first UnauthorizedAccessException stops the
        // remaining files. Other exceptions reach the caller.
        try
        {
            foreach (string filename in filenames)
            {
                EncryptFile(filename);
            }
        }
        catch (UnauthorizedAccessException ex)
        {
            m_loggerManager.LogError(ex);
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Decrypt a file.
    /// </summary>
    /// <param name="fileName">File to decrypt.</param>
    /// <param name="cryproAlg">Used algorithm.</param>
    /// <returns>Decrypted file path.</returns>
    private string DecryptFile(string fileName, SymmetricAlgorithm cryproAlg)
    {
        string decryptedFile;
        using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            // The output name comes from stripping a recognised extension; if none matches, the
            // name is returned unchanged.
            decryptedFile = getDecryptedFileName(fileName);

            using (CryptoStream cryptoStream = new CryptoStream(fileStream, cryproAlg.CreateDecryptor(), CryptoStreamMode.Read))
            {
                using (BinaryReader binaryReader = new BinaryReader(cryptoStream))
                {
                    using (FileStream outputWrite = new FileStream(decryptedFile, FileMode.Create, FileAccess.Write))
                    {
                        int length = 0;
                        // Reads in chunks as large as the encrypted file, capped at int.MaxValue
                        // so Convert.ToInt32 cannot overflow.
                        int bufferedItems = Convert.ToInt32((fileStream.Length < int.MaxValue) ? fileStream.Length : int.MaxValue);
                        byte[] buffer;

                        // Repeats until ReadBytes returns an empty array, so the last pass writes
                        // zero bytes. For a 48-byte input, the first read asks for up to 48
                        // decrypted bytes and a later read returns none.
                        do
                        {
                            buffer = binaryReader.ReadBytes(bufferedItems);
                            length = buffer.Length;
                            outputWrite.Write(buffer, 0, length);
                        }
                        while (length > 0);
                    }
                }
            }
        }

        return decryptedFile;
    }

    /// <summary>
    /// Encrypt file.
    /// </summary>
    /// <param name="fileName">Name of file to encrypt.</param>
    /// <param name="cryproAlg">Used algorithm.</param>
    /// <returns>Encrypted file path.</returns>
    private string EncryptFile(string fileName, SymmetricAlgorithm cryproAlg)
    {
        string encryptedFile;

        byte[] fileBytes = this.fileSystem.File.ReadAllBytes(fileName);

        // Appends rather than replaces: if the configured extension were ".enc", "steps.xml" would
        // become "steps.xml.enc". FileMode.Create overwrites any existing file of that name.
        encryptedFile = fileName + applicationConfigurationProvider.EncryptedOutputExtension;

        using (FileStream fileStream = new FileStream(encryptedFile, FileMode.Create))
        {
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, cryproAlg.CreateEncryptor(), CryptoStreamMode.Write))
            {
                // Disposing the writer closes the CryptoStream, which writes the final block
                // before the file closes.
                using (BinaryWriter binaryWriter = new BinaryWriter(cryptoStream))
                {
                    // Write bytes to encrypted file.
                    binaryWriter.Write(fileBytes);
                }
            }
        }

        return encryptedFile;
    }

    /// <summary>
    /// Compute the MD5 hash of a text.
    /// </summary>
    /// <param name="text">Text to hash.</param>
    /// <returns>Hash bytes.</returns>
    private byte[] computeHash(string text)
    {
        // Returns the 16-byte MD5 digest of the UTF-8 bytes of the text.
        using (MD5 md5Alg = new MD5CryptoServiceProvider())
        {
            return md5Alg.ComputeHash(Encoding.UTF8.GetBytes(text));
        }
    }

    /// <summary>
    /// Get decrypted file name.
    /// </summary>
    /// <param name="fileName">Encrypted file.</param>
    /// <returns>Decrypted file name.</returns>
    private string getDecryptedFileName(string fileName)
    {
        // The first configured extension that ends the name wins, and the loop stops there.
        foreach (string extension in applicationConfigurationProvider.EncryptedSupportedExtensions)
        {
            string fileExtension = string.Format(CoreStrings.FMT_FILE_EXTENTION, extension);
            if (fileName.EndsWith(fileExtension))
            {
                // Replace removes every occurrence of the formatted extension in the name, not
                // only the trailing one.
                fileName = fileName.Replace(fileExtension, string.Empty);
                break;
            }
        }

        return fileName;
    }
}
