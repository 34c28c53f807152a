/*
 * Opens PDFs by starting the Acrobat Reader executable, passing /A open parameters on the command
 * line for a named destination or a page. The install folder is looked up once, at construction:
 * first in the registry, then in a configured fallback folder. When no folder is found, every
 * launch method returns false, which lets PdfLaunchManager fall back to the shell strategy. Page
 * navigation on its own goes through an IPdfViewer resolved lazily from the Unity container.
 * Launch exceptions are caught and reported as false.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Unity;

namespace PdfControlLibrary
{
    using Core.Lib.Interface;
    using Core.Lib.Utils;

    /// <summary>
    /// Adobe Reader Installed Version Detection class
    /// Detects the version by analysing the windows registry
    /// </summary>
    public class PdfLaunchRunAcrobatStrategy : PdfLaunchStrategyBase
    {
        /// <summary>
        /// Fallback folder, used when the registry gives no usable path; it is still validated by
        /// evaluateReaderPath before use.
        /// </summary>
        protected string adobeReaderFixedInstallPathSetting;

        protected ICustomLogger logger;

        private const string AcrobatExeName = "AcroRd32.exe";

        private readonly IUnityContainer container;

        /// <summary>
        /// Acrobad reader installation path
        /// </summary>
        private string acrobadReaderInstalationPath;

        /// <summary>
        /// Cached viewer, used only by GoToAcrobatReaderPage; GetPdfViewer replaces it when it is
        /// null or closed.
        /// </summary>
        private IPdfViewer pdfViewer;

        /// <summary>
        /// Holds the detected version.
        /// </summary>
        private int detectedVersion =  -1;

        public PdfLaunchRunAcrobatStrategy(ICustomLogger logger, string adobeReaderFixedInstallPathSetting, IUnityContainer container)
        {
            this.logger = logger;
            this.adobeReaderFixedInstallPathSetting = adobeReaderFixedInstallPathSetting;
            this.container = container;
            // The path is detected only once, here, so a Reader installed after construction is
            // not seen by this instance.
            initializeReaderPath(adobeReaderFixedInstallPathSetting);
        }

        public bool HasInstalledAdobeReader
        {
            get
            {
                // The path is empty when neither the registry nor the fixed setting pointed to a
                // folder that contains AcroRd32.exe.
                return !string.IsNullOrWhiteSpace(acrobadReaderInstalationPath);
            }
        }

        public override bool GoToAcrobatReaderPage(int pageNumber)
        {
            logger.Info("PdfLaunchRunAcrobatStrategy::GoToAcrobatReaderPage called.");
            if (!GetPdfViewer())
            {
                return false;
            }
            try
            {
                // A negative page number is reported as failure and never reaches the viewer.
                if (pageNumber < 0)
                {
                    return false;
                }
                return pdfViewer.GoToAcrobatReaderPage(pageNumber);
            }
            catch (Exception exception)
            {
                logger.Error("PdfLaunchRunAcrobatStrategy::GoToAcrobatReaderPage : " + exception.Message);
                logger.Error("PdfLaunchRunAcrobatStrategy::GoToAcrobatReaderPage StackTrace :" + exception.StackTrace);
                return false;
            }
        }

        public override bool LoadFile(string fileName)
        {
            return OpenFileInAcrobatReader(fileName);
        }

        public override bool LoadFile(string fileName, string destination)
        {
            try
            {
                if (!HasInstalledAdobeReader)
                {
                    return false;
                }
                // Double quotes are stripped so the destination cannot close the quoted /A
                // argument early, and null becomes empty. Example: destination ch"1 with file
                // manual.pdf gives /A "namedest=ch1" "manual.pdf".
                var safeDestination = (destination ?? string.Empty).Replace("\"", string.Empty);
                var acrobatParameters = "/A \"namedest=" + safeDestination + "\" \"" + fileName + "\"";
                OpenFileWithArguments(acrobatParameters);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool OpenFileInAcrobatReader(string fileName)
        {
            try
            {
                if (!HasInstalledAdobeReader)
                {
                    return false;
                }
                // The file name is wrapped in quotes so that a path containing spaces reaches
                // Reader as a single argument.
                var psi = new ProcessStartInfo
                              {
                                  WorkingDirectory = acrobadReaderInstalationPath,
                                  FileName = AcrobatExeName,
                                  Arguments = "\"" + fileName + "\""
                              };
                Process.Start(psi);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool OpenFileInAcrobatReaderAtPage(string fileName, int pageNumber)
        {
            try
            {
                if (!HasInstalledAdobeReader)
                {
                    return false;
                }
                // Example: page 5 with manual.pdf gives /A "page=5" "manual.pdf". After the
                // launch, the viewer is also asked to go to the page, but its result is ignored,
                // so success depends only on the launch.
                var acrobatParameters = "/A \"page=" + pageNumber + "\" \""+ fileName + "\"";
                OpenFileWithArguments(acrobatParameters);
                GoToAcrobatReaderPage(pageNumber);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string GetPathFromInstallerKey(RegistryKey adobeKey, string versionStr)
        {
            // Reads the Path value under <version>\Installer. A missing subkey gives empty and a
            // non-string value gives null; evaluateReaderPath rejects both.
            var installerKey = adobeKey.OpenSubKey(versionStr + @"\Installer");
            if (installerKey == null)
            {
                return string.Empty;
            }
            return installerKey.GetValue("Path") as string;
        }

        private static string GetPathFromInstallPathKey(RegistryKey adobeKey, string versionStr)
        {
            var installPathKey = adobeKey.OpenSubKey(versionStr + @"\InstallPath");
            if (installPathKey == null)
            {
                return string.Empty;
            }
            // The empty name reads the key's default value.
            return installPathKey.GetValue("") as string;
        }


        private bool evaluateReaderPath(string readerPath)
        {
            // A folder counts as valid only if it exists and directly contains AcroRd32.exe.
            if (string.IsNullOrWhiteSpace(readerPath))
            {
                return false;
            }
            if (!Directory.Exists(readerPath))
            {
                return false;
            }
            var absoluteFilePath = Path.Combine(readerPath, AcrobatExeName);
            if (!File.Exists(absoluteFilePath))
            {
                return false;
            }
            return true;
        }

        private string GetAcrobatReaderInstalationPath()
        {
            var adobeKey = GetAcrobatReaderInstalationPathFromHKLM();
            var path = GetPathFromRegistryKey(adobeKey);
            // HKCU is read only when the machine-wide key gives no valid folder;
            // initializeReaderPath then validates the HKCU result.
            if (!evaluateReaderPath(path))
            {
                adobeKey = GetAcrobatReaderInstalationPathFromHKCU();
                path = GetPathFromRegistryKey(adobeKey);
            }
            return path;
        }

        private RegistryKey GetAcrobatReaderInstalationPathFromHKCU()
        {
            return Registry.CurrentUser
                                      .OpenSubKey(@"Software\Adobe\Acrobat Reader", false);
        }

        private RegistryKey GetAcrobatReaderInstalationPathFromHKLM()
        {
            return Registry.LocalMachine
                                      .OpenSubKey(@"Software\Adobe\Acrobat Reader", false);
        }

        private string GetPathFromRegistryKey(RegistryKey adobeKey)
        {
            if (adobeKey == null)
            {
                return string.Empty;
            }
            var maxVersion = 0;
            var strMaxVersion = "";
            // Picks the subkey with the highest version name. Numeric names are compared against
            // an int, so with 10.5 then 10.7 the subkey 10.7 is chosen (10.7 > 10) while
            // maxVersion stays 10. DC is treated as newest by setting int.MaxValue, which no later
            // numeric name can exceed.
            var subKeyArr = adobeKey.GetSubKeyNames();
            foreach (var subKey in subKeyArr)
            {
                double subKeyVersion = 0;
                if (StringUtils.TryParseDouble(subKey, out subKeyVersion))
                {
                    if (subKeyVersion > maxVersion)
                    {
                        maxVersion = (int)subKeyVersion;
                        strMaxVersion = subKey;
                    }
                }
                else if (string.Equals("DC", subKey))
                {
                    maxVersion = int.MaxValue;
                    strMaxVersion = subKey;
                }
            }
            detectedVersion = maxVersion;
            // No subkey name parsed as a version and none was DC.
            if (detectedVersion == 0)
            {
                return string.Empty;
            }

            var resultPath = string.Empty;
            // Installer\Path is tried before the InstallPath default value, and only for the
            // chosen version; older versions are not searched.
            resultPath = GetPathFromInstallerKey(adobeKey, strMaxVersion);
            if (evaluateReaderPath(resultPath))
            {
                return resultPath;
            }
            resultPath = GetPathFromInstallPathKey(adobeKey, strMaxVersion);
            if (evaluateReaderPath(resultPath))
            {
                return resultPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Ensure that a PDF viewer instance is available
        /// </summary>
        /// <returns></returns>
        private bool GetPdfViewer()
        {
            try
            {
                if (pdfViewer == null || pdfViewer.IsClosed)
                {
                    if (pdfViewer != null)
                    {
                        pdfViewer.Dispose();    
                    }
                    // A closed viewer is disposed before a new one is resolved, and a failed
                    // resolve returns false.
                    pdfViewer = container.Resolve<IPdfViewer>();
                }
            }
            catch
            {
                return false;
            }

            if (pdfViewer == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Initialize the adobe reader path
        /// </summary>
        /// <param name="adobeReaderFixedInstallPathSetting"></param>
        private void initializeReaderPath(string adobeReaderFixedInstallPathSetting)
        {
            // Lookup order is the registry, then the fixed setting, then empty.
            acrobadReaderInstalationPath = GetAcrobatReaderInstalationPath();
            if (!evaluateReaderPath(acrobadReaderInstalationPath))
            {
                acrobadReaderInstalationPath = adobeReaderFixedInstallPathSetting;
            }
            if (!evaluateReaderPath(acrobadReaderInstalationPath))
            {
                acrobadReaderInstalationPath = string.Empty;
            }
        }

        /// <summary>
        /// Open the file in the preferred installed pdf viewer
        /// </summary>
        /// <param name="parameters"></param>
        private void OpenFileWithArguments(string parameters)
        {
            // Shared by the namedest and page launches; Process.Start exceptions are left to those
            // callers, which catch them and return false.
            var psi = new ProcessStartInfo
                          {
                              WorkingDirectory = acrobadReaderInstalationPath,
                              FileName = AcrobatExeName,
                              Arguments = parameters
                          };
            Process.Start(psi);
        }
    }
}
