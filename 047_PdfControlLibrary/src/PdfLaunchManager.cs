using System;
using System.Windows.Forms;
using Unity;

namespace PdfControlLibrary
{
    using Core.Lib.Interface;

    public interface IPdfLaunchManager
    {
        /// <summary>
        /// Load file to the PDF Viewer and navigate to selected destination
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="destination"></param>
        void LoadFile(string fileName, string destination);

        /// <summary>
        /// Open file in Acrobat reader at specified page
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="translatedManualPage"></param>
        void OpenFileInAcrobatReaderAtPage(string filePath, int translatedManualPage);
    }

    /// <summary>
    /// Ordered from most to least capable. DowngradeStrategy goes ActiveX, RunAcrobat,
    /// ShellExecute, then Unknown, and Unknown has no strategy.
    /// </summary>
    public enum PdfLaunchStrategyEnum
    {
        Unknown = 0,
        ShellExecute = 1,
        RunAcrobat = 2,        
        ActiveX = 4,
    }

    /// <summary>
    /// Strategy based cascade. If a properly initialized AxAcroPDF object can't pass a Goto command to the acrobat reader ActiveX control, 
    /// the strategy will automatically switch to launching acrobat reader from command line arguments (if Acrobat Reader can be located using
    /// the Windows Registry).
    /// If no installation of Acrobat Reader can be found or launching acrobat from command line fails, the strategy will switch intoRunning the 
    /// shell command to automatically pick which PDF viewer to launch using command arguments
    /// </summary>
    public class PdfLaunchManager : IPdfLaunchManager
    {
        protected IUnityContainer container;
        protected PdfLaunchStrategyBase currentStrategy;
        protected PdfLaunchStrategyEnum currentStrategyId;
        protected ICustomLogger logger;
        private readonly string adobeReaderFixedInstallPathSetting;

        public PdfLaunchManager(ICustomLogger logger, IUnityContainer container, string adobeReaderFixedInstallPathSetting)
        {
            this.logger = logger;
            this.container = container;
            this.adobeReaderFixedInstallPathSetting = adobeReaderFixedInstallPathSetting;
            currentStrategyId = GetDefaultStrategyId();
            currentStrategy = GetStrategyByEnum(currentStrategyId);
        }

        /// <summary>
        /// This only reflects whether the cascade is exhausted. It turns false once RunStrategy has
        /// fallen past ShellExecute, and no registry check is involved.
        /// </summary>
        public bool HasInstalledAdobeReader
        {
            get
            {
                return currentStrategyId != PdfLaunchStrategyEnum.Unknown;
            }
        }

        /// <summary>
        /// Downgrade the strategy to the next lower one
        /// </summary>
        /// <param name="id">The strategy id</param>
        /// <returns>Returns the downgraded strategy</returns>
        public PdfLaunchStrategyEnum DowngradeStrategy(PdfLaunchStrategyEnum id)
        {
            // Unknown and ShellExecute both map to Unknown, so repeated downgrades always end
            // there.
            switch(id)
            {
                case PdfLaunchStrategyEnum.ActiveX:
                    return PdfLaunchStrategyEnum.RunAcrobat;
                case PdfLaunchStrategyEnum.RunAcrobat:
                    return PdfLaunchStrategyEnum.ShellExecute;
                default:
                    return PdfLaunchStrategyEnum.Unknown;
            }
        }

        /// <summary>
        /// Get the default strategy corresponding to the resolved behavior
        /// </summary>
        /// <returns></returns>
        public PdfLaunchStrategyBase GetDefaultStrategy()
        {
            return GetStrategyByEnum(GetDefaultStrategyId());
        }

        /// <summary>
        /// Sets currentStrategy to the next lower strategy, while currentStrategyId keeps its
        /// value.
        /// </summary>
        public PdfLaunchStrategyBase GetLowerStrategy(PdfLaunchStrategyEnum id)
        {
            currentStrategy = GetStrategyByEnum(DowngradeStrategy(id));
            return currentStrategy;
        }

        /// <summary>
        /// Create a strategy by enum name
        /// </summary>
        /// <param name="id">The strategy id</param>
        /// <returns></returns>
        public PdfLaunchStrategyBase GetStrategyByEnum(PdfLaunchStrategyEnum id)
        {
            // Every call creates a new instance. Unknown yields null, which RunStrategy treats as
            // the end of the cascade.
            switch(id)
            {
                case PdfLaunchStrategyEnum.ActiveX:
                    return new PdfLaunchActiveXAcrobatStrategy(logger, container);
                case PdfLaunchStrategyEnum.RunAcrobat:
                    return new PdfLaunchRunAcrobatStrategy(logger, adobeReaderFixedInstallPathSetting, container);
                case PdfLaunchStrategyEnum.ShellExecute:
                    return new PdfLaunchRunShellCommandStrategy(logger);                    
                default:
                    return null; 
            }
        }

        public void GoToAcrobatReaderPage(int pageNumber)
        {
            RunStrategy(strategy => strategy.GoToAcrobatReaderPage(pageNumber));
        }

        /// <summary>
        /// Load file into PDF viewer
        /// </summary>
        /// <param name="fileName"></param>
        public void LoadFile(string fileName)
        {
            OpenFileInAcrobatReader(fileName);
        }

        public void LoadFile(string fileName, string destination)
        {
            RunStrategy(strategy => strategy.LoadFile(fileName, destination));
        }

        /// <summary>
        /// Open the selected PDF with default application 
        /// </summary>
        /// <param name="filePath">The path to the PDF</param>
        /// <returns></returns>
        public void OpenFileInAcrobatReader(string filePath)
        {
            RunStrategy(strategy => strategy.OpenFileInAcrobatReader(filePath));
        }

        public void OpenFileInAcrobatReaderAtPage(string filePath, int translatedManualPage)
        {
            RunStrategy(strategy => strategy.OpenFileInAcrobatReaderAtPage(filePath, translatedManualPage));
        }

        /// <summary>
        /// Retries the action on ever lower strategies until one reports success. Each failure
        /// disposes the current strategy before the next is created, so only one instance is held.
        /// Example: ActiveX fails, RunAcrobat fails, ShellExecute succeeds, and later calls start
        /// at ShellExecute.
        /// </summary>
        protected void RunStrategy(Func<PdfLaunchStrategyBase, bool> action)
        {
            // Once every strategy has failed, later calls return at once and the message is not
            // shown again.
            if (currentStrategy == null)
            {
                return;
            }

            var success = false;
            while (!success)
            {
                success = action.Invoke(currentStrategy);
                if (!success)
                {
                    // Built before the downgrade so that the log names the strategy that failed.
                    var logMessage = string.Format("Downgrading PDF launch strategy from {0}", currentStrategyId);
                    currentStrategy.Dispose();
                    currentStrategy = null;
                    currentStrategyId = DowngradeStrategy(currentStrategyId);
                    currentStrategy = GetStrategyByEnum(currentStrategyId);
                    // Null means the cascade fell past ShellExecute. The user is told once, and
                    // currentStrategyId stays Unknown.
                    if (currentStrategy == null)
                    {
                        logger.Warn(logMessage + " - no more strategies available");
                        logger.Error("Unable to launch PDF file in any way");
                        MessageBox.Show("In order to use help, install the latest Adobe reader from www.adobe.com",
                                        "Adobe reader not installed or version too old",
                                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    logger.Warn(string.Format("{0} to {1}", logMessage, currentStrategyId));
                }
            }
        }

        /// <summary>
        /// Get the default strategy id
        /// </summary>
        /// <returns></returns>
        private PdfLaunchStrategyEnum GetDefaultStrategyId()
        {
            return PdfLaunchStrategyEnum.ActiveX;
        }
    }
}
