/*
 * Uploads a software package or a numbered software set to a device over a serial port through a
 * native loader library, and forwards the library's progress, ticker and debug callbacks to
 * managed Action properties. NativeRegisterCallbacks looks up the native exports by name and
 * stores them in delegate fields, and the load and node-selection methods call through those
 * fields, so it has to run first. Each load sets the message level, opens a log if a log file name
 * is available, and holds the port in the shared resource counter during the native call. It then
 * closes the log and turns a nonzero native return code into a failed OperationResult.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Managers;
using Core.Lib.UnicosLoader.Models;

namespace Core.Lib.UnicosLoader.NativeWrappers
{
    /// <summary>
    /// Unicos loading package upload wrapper.
    /// </summary>
    public class UnicosLoadingPackageUploader : BaseUnicosLoadingPackageWorker, IUnicosLoadingPackageUploader
    {
        /// <summary>
        /// These delegate instances are held in fields so they stay reachable for as long as the
        /// native library may still call back through them.
        /// </summary>
        private readonly HANDLE_DOWNLOAD_PROGRESS_CHANGED _delegateNativeDownloadProgressChanged;
        private readonly HANDLE_DOWNLOAD_TICKER _delegateNativeDownloadTicker;
        private readonly DownloadDebug _delegateNativeDownloadDebug;

        public Action<string> DownloadDebugCallback { get; set; }

        public Action<int> DownloadProgressChanged { get; set; }

        public Action<string> DownloadTickerCallback { get; set; }

        /// <summary>
        /// Cast to ushort and sent to the native library at the start of each load.
        /// </summary>
        public ProgressMessageLevel ProgressMessageLevel { get; set; }

        /// <summary>
        /// Keyed by the port number, so two loads on the same port wait for each other while loads
        /// on other ports can run at the same time.
        /// </summary>
        private IResourceCounter _deviceResourceCounter;
        /// <summary>
        /// Each of these fields stays null until NativeRegisterCallbacks has resolved the matching
        /// export.
        /// </summary>
        private LoadSoftwareSetFromSerialPort _loadSoftwareSetFromSerialPort;
        private LoadSoftwareSetFromComPort _loadSoftwareSetFromComPort;
        private SetUploadNodeNumber _setUploadNodeNumber;
        private SetProgressMessageLevel _setProgressMessageLevel;
        private ActivateDownloadProgressChanged _activateDownloadProgressChanged;
        private ActivateDownloadTicker _activateDownloadTicker;
        private ActivateDownloadDebug _activateDownloadDebug;

        /// <summary>
        /// Upload process using serial port
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public OperationResult Load(ComPort serialPort)
        {
            // A null port fails before any native call is made, so no log is opened and no port is
            // taken.
            if (serialPort == null)
            {
                return OperationResult.Failed;
            }

            this._setProgressMessageLevel(LoadingToolInstance, (ushort)ProgressMessageLevel);

            LogFileNamePath = (string)UnicosLoaderFileProvider.GetLogFileName("UploaderLog");

            if (!string.IsNullOrEmpty(LogFileNamePath))
            {
                this.ActivateLogDelegate(this.LoadingToolInstance, LogFileNamePath);
            }

            // The port is held only for the native call and released before the log is closed.
            this._deviceResourceCounter.TakeOrWait(serialPort.Number);
            var response = this._loadSoftwareSetFromSerialPort(this.LoadingToolInstance, this.PackageFileName, serialPort.Name);
            this._deviceResourceCounter.Release(serialPort.Number);
            this.CloseLogDelegate(this.LoadingToolInstance);

            // Zero from the native call means success; any other value is an error code. For
            // example, 7 gives OperationResult("7", GetErrorCodeText(7)).
            var result = response == 0;
            if (!result)
            {
                return new OperationResult(response.ToString(), this.GetErrorCodeText(response));
            }

            return OperationResult.SuccessResult;
        }

        /// <summary>
        /// Upload process using serial port
        /// </summary>
        /// <param name="softwareSetNumber">Software Set number</param>
        /// <param name="serialPort">Serial port</param>
        /// <returns>Operation result</returns>
        public OperationResult LoadSoftwareSet(UInt16 softwareSetNumber, ComPort serialPort)
        {
            if (serialPort == null)
            {
                return OperationResult.Failed;
            }

            this._setProgressMessageLevel(LoadingToolInstance, (ushort)ProgressMessageLevel);

            LogFileNamePath = (string)UnicosLoaderFileProvider.GetLogFileName("UploaderLog");

            if (!string.IsNullOrEmpty(LogFileNamePath))
            {
                this.ActivateLogDelegate(this.LoadingToolInstance, LogFileNamePath);
            }

            // Unlike Load, this passes the port's DisplayName rather than its Name, and it sends a
            // software set number instead of the package file.
            this._deviceResourceCounter.TakeOrWait(serialPort.Number);
            // The one-second pause happens while the port is held, so other callers waiting on the
            // same port are delayed by it too.
            Thread.Sleep(1000);
            UInt16 result = this._loadSoftwareSetFromComPort(this.LoadingToolInstance, softwareSetNumber, serialPort.DisplayName);
            this._deviceResourceCounter.Release(serialPort.Number);
            this.CloseLogDelegate(this.LoadingToolInstance);

            if (result != 0)
            {
                return new OperationResult(result.ToString(), this.GetErrorCodeText(result));
            }

            return OperationResult.SuccessResult;
        }

        /// <summary>
        /// Select node number to which RS485 interface the upload process will start
        /// </summary>
        /// <param name="node">Node must be in range [0..255]</param>
        public bool SelectNode(int node)
        {
            // The range check keeps the byte cast from wrapping. Without it, 256 would become node
            // 0 and -1 would become node 255.
            if (node < 0 || node > 255)
            {
                return false;
            }

            this._setUploadNodeNumber(this.LoadingToolInstance, (byte)node);
            return true;
        }

        /// <summary>
        /// Resolves the native functions used by the uploader.
        /// </summary>
        private void NativeRegisterCallbacks()
        {
            // The three Activate exports return functions that register the callback delegates
            // with the native library.
            _activateDownloadProgressChanged = GetDelegateForFunctionPointer<ActivateDownloadProgressChanged>("ActivateDownloadProgressChanged");
            _activateDownloadDebug = GetDelegateForFunctionPointer<ActivateDownloadDebug>("ActivateDownloadDebug");
            _activateDownloadTicker = GetDelegateForFunctionPointer<ActivateDownloadTicker>("ActivateDownloadTicker");

            _loadSoftwareSetFromComPort = GetDelegateForFunctionPointer<LoadSoftwareSetFromComPort>("LoadSoftwareSetFromComPort");
            _loadSoftwareSetFromSerialPort = GetDelegateForFunctionPointer<LoadSoftwareSetFromSerialPort>("LoadSoftwareSetFromSerialPort");
            _setProgressMessageLevel = GetDelegateForFunctionPointer<SetProgressMessageLevel>("SetProgressMessageLevel");
            _setUploadNodeNumber = GetDelegateForFunctionPointer<SetUploadNodeNumber>("SetUploadNodeNumber");
        }

        /// <summary>
        /// Download debug callback.
        /// </summary>
        /// <param name="tickerText">
        /// The ticker text.
        /// </param>
        private void DownloadDebugCallback___(nint tickerText)
        {
            // The native side passes a pointer to an ANSI string. Marshal.PtrToStringAnsi returns
            // null for a zero pointer, so the handler may receive null.
            this.DownloadDebugCallback?.Invoke(Marshal.PtrToStringAnsi(tickerText));
        }

        /// <summary>
        /// Download progress changed callback.
        /// </summary>
        /// <param name="progress">The progress.</param>
        private void DownloadProgressChangedCallback(byte progress)
        {
            // The byte is widened to int for the public event, so values stay in the range 0 to
            // 255.
            DownloadProgressChanged?.Invoke(progress);
        }

        /// <summary>
        /// Download ticker callback.
        /// </summary>
        /// <param name="c">
        /// The ticker character.
        /// </param>
        private void DownloadTickerCharCallback(char c)
        {
            // The ticker arrives one character at a time, and each character is passed on as a
            // one-character string.
            DownloadTickerCallback?.Invoke(c.ToString());
        }

        /// <summary>
        /// This delegate has no UnmanagedFunctionPointer attribute, so it is marshaled with the
        /// platform's default calling convention.
        /// </summary>
        private delegate void HANDLE_DOWNLOAD_PROGRESS_CHANGED(byte u8progress);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate uint ActivateDownloadProgressChanged(nint pvInstance, HANDLE_DOWNLOAD_PROGRESS_CHANGED pvCallback);

        private delegate void HANDLE_DOWNLOAD_TICKER(char msg);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate uint ActivateDownloadTicker(nint pvInstance, HANDLE_DOWNLOAD_TICKER pvCallback);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate uint ActivateDownloadDebug(nint pvInstance, DownloadDebug pvCallback);

        /// <summary>
        /// Returns the same zero-means-success code that LoadSoftwareSet checks. The port name is
        /// marshaled as an ANSI string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate ushort LoadSoftwareSetFromComPort(nint pvInstance, ushort u16SWSetNumber, string pu8ComPort);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate void SetUploadNodeNumber(nint pvInstance, byte u8Node);

        private delegate void DownloadDebug(nint msg);

        /// <summary>
        /// The returned code is ignored by both load methods.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate ushort SetProgressMessageLevel(nint pvInstance, ushort u16LogLevel);

        /// <summary>
        /// szLp receives PackageFileName and pu8ComPort receives the port Name, both marshaled as
        /// ANSI strings.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate ushort LoadSoftwareSetFromSerialPort(nint pvInstance, string szLp, string pu8ComPort);
    }
}
