/*
 * Declares an asynchronous read of a file's content as a string, addressed either by a URL string
 * or by a Uri.
 */
using System;
using System.Threading.Tasks;

namespace Core.Modules.UpdateCheck
{
    public interface IHttpReader
    {
        Task<string> GetFileContentAsync(string url);
        Task<string> GetFileContentAsync(Uri uri);
    }
}
