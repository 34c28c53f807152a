using System;

namespace DRAVEVIO.DriveStartup.Reporting
{
    /// <summary>
    /// Starting the word processor and following its Quit event.
    /// </summary>
    public partial class WordInteropExporter
    {
        /// <summary>
        /// Keeps an instance that is still usable; otherwise starts one and listens for its Quit.
        /// </summary>
        private bool InitializeWordApp()
        {
            TestIsWordAppInitialized();
            if (IsInitialized)
            {
                return true;
            }

            try
            {
                m_wordApp = CreateInstance();
                m_applicationEvents4 = m_wordApp;
                m_applicationEvents4.Quit += OnWordApplicationQuit;
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
                m_wordApp = null;
            }

            TestIsWordAppInitialized();
            return IsInitialized;
        }

        private void DetachAppEvents()
        {
            if (m_applicationEvents4 != null)
            {
                m_applicationEvents4.Quit -= OnWordApplicationQuit;
                m_applicationEvents4 = null;
            }
        }
    }
}
