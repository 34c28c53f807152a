/*
 * Extends DcRollingFileAppender with a private step that fills in the ProgramVersion property of
 * the log4net thread context.
 */
using DRAVEVIO.DriveStartup.Utils;
using log4net;
using Core.Utils;

namespace DRAVEVIO.Configuration.Logging
{
    public class DsRollingFileAppender : DcRollingFileAppender
    {
        #region Methods

        /// <summary>
        /// An existing non-empty value is kept. A null or empty one is replaced by
        /// DirectoryUtils.GetProgramVersion(). Any exception stores the literal placeholder
        /// "{ProgramVersion}" instead, so the property is set either way.
        /// </summary>
        private void SetProgramVersionProperty()
        {
            try
            {
                object oProgramVersion = ThreadContext.Properties["ProgramVersion"];

                string programVersion = null;

                if (oProgramVersion != null)
                {
                    programVersion = oProgramVersion.ToString();
                }

                if (string.IsNullOrEmpty(programVersion))
                {
                    ThreadContext.Properties["ProgramVersion"] = DirectoryUtils.GetProgramVersion();
                }
            }
            catch
            {
                ThreadContext.Properties["ProgramVersion"] = "{ProgramVersion}";
            }
        }

        #endregion Methods
    }
}
