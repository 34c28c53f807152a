/*
 * Uploads a firmware package to a node over a COM port. Initialize sets the node, the port and a
 * progress callback taking an int and a string, and UploadAsync sends a package by path with its
 * package info.
 */
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Models;
using System;
using System.Threading.Tasks;

namespace FirmwareManager.FirmwareUpload
{
    public interface IFirmwareUploader : IDisposable
    {
        ComPort ConnectionPort { get; }

        string DownloadingMessageXPath { get; set; }

        int Node { get; }

        FirmwareUploadResult Initialize(int node, ComPort port, Action<int, string> progressCallback);

        Task<FirmwareUploadResult> UploadAsync(string packagePath, LpPackageInfo packageInfo);
    }
}
