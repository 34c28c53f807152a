using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DRAVEVIO.DS.DriveStartup.Core.Api
{
    /// <summary>
    /// Interface for file decryption service.
    /// </summary>
    public interface IFileDecryptionService : IDisposable
    {
		/// <summary>
		/// Decrypts the file.
		/// </summary>
		/// <param name="file">The file path.</param>
		/// <returns>Path to decrypted file.</returns>
		string Decrypt(string file);

		/// <summary>
		/// Attempts to decrypt content based on content.
		/// </summary>
		/// <param name="content">Textual content of file.</param>
		/// <returns>Decrypted content or the original one if file was not encrypted.</returns>
		string DecryptContentIfRequired(string content);

		/// <summary>
		/// Decrypts content of file and returns it as array of bytes.
		/// </summary>
		/// <param name="filename">Input file.</param>
		/// <returns>Byte array of decrypted content.</returns>
		byte[] DecryptContentFromEncryptedFile(string filename);

		/// <summary>
		/// Decrypts the content from the encrypted file.
		/// </summary>
		/// <param name="filename">Input file path.</param>
		/// <param name="encoding">Expected encoding.</param>
		/// <returns>File content as string.</returns>
		string DecryptContentFromEncryptedFile(string filename, Encoding encoding = null);

		/// <summary>
		/// Attempts to decrypt file to stream.
		/// </summary>
		/// <param name="files">Array of input file names.</param>
		/// <returns>
		/// Returns enumerable collection of streams.
		/// If given file is not encrypted, regular <see cref="FileStream"/> object will be returned instead.
		/// Keep in mid that calling enumerator MoveNext() function could throw an exception if stream can't
		/// be instantiated.
		/// </returns>
		IEnumerable<Stream> DecryptToStreamIfRequired(params string[] files);

		/// <summary>
		/// Attempts to decrypt file to stream.
		/// </summary>
		/// <param name="fileName">Input file name.</param>
		/// <returns>
		/// Returns stream that either decrypts the content or just passes it if the given file is not encrypted.
		/// </returns>
		Stream DecryptToStreamIfRequired(string fileName);

		/// <summary>
		/// Checks if the file is encrypted.
		/// </summary>
		/// <param name="filePath">the file path to be checked.</param>
		/// <returns>flag which represents if the file is encrypted.</returns>
		bool IsFileEncrypted(string filePath);

		/// <summary>
		/// Cleanups created temp files.
		/// </summary>
		void Cleanup();
	}
}
