/*
 * Chart control that logs any exception raised while handling a window message and then rethrows
 * it.
 */
using System;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class ChartStub : Chart
    {
        private global::DRAVEVIO.DriveStartup.Utils.IDSLoggerManager m_loggerManager;

        public virtual void SetLoggerManager(global::DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
        {
            m_loggerManager = loggerManager;
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                // The logger is read once into a local, so the null check and the call use the
                // same reference. The bare throw keeps the original stack trace.
                global::DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager = m_loggerManager;
                if (loggerManager != null)
                {
                    loggerManager.LogError(ex);
                }
                throw;
            }
        }

        public ChartStub()
        {
        }
    }
}
