/*
 * Runs a supplied setup action on the control created by a toolbox item, then detaches itself from
 * that item so the action runs for one creation only.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAVEVIO.DriveStartup.Utils;


namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls
{
    public class ControlInitializer
    {
        private readonly Action<Control> m_Initializer;
        private readonly IDSLoggerManager m_Manager;

        public ControlInitializer(Action<Control> initializer, IDSLoggerManager loggerManager)
        {
            m_Manager = loggerManager;
            m_Initializer = initializer;
        }

        public void ComponentsCreated(object sender, ToolboxComponentsCreatedEventArgs e)
        {
            try
            {
                m_Manager.LogImportantInfo("sender = {sender}");
                // Only the first created component is passed on. If it is not a Control the cast
                // throws, but the finally block still removes the handler.
                m_Initializer((Control)e.Components[0]);
            }
            finally
            {
                m_Manager.LogImportantInfo($"Removing Handler");
                ((ToolboxItem)sender).ComponentsCreated -= ComponentsCreated;
            }
        }
    }
}
