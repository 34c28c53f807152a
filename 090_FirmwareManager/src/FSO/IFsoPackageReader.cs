/*
 * Initialize opens a firmware package by path, and GetContent then returns named files from it as
 * streams.
 */
using System;
using System.IO;

namespace FirmwareManager.FSO
{
    public interface IFsoPackageReader : IDisposable
    {
        bool IsInitialized { get; }

        Stream GetContent(string fsoFileName);

        void Initialize(string firmwarePath);
    }
}
