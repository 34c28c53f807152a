/*
 * Provides a PropertyGrid for data logger settings whose IUIService requests can be answered by a
 * wrapper around the application's own IUIService. OverrideUIService builds that wrapper, and the
 * GetService override returns it once it exists, so the grid's dialogs and errors pass through the
 * application service. Until OverrideUIService is called, the base PropertyGrid service is used.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    /// <summary>
    /// Maps the WinForms designer IUIService onto the application IUIService, and needs the owning
    /// grid to label the value-error prompt.
    /// </summary>
    class DataLoggerPropertyGridUIService : System.Windows.Forms.Design.IUIService
    {
        private readonly DataLoggerSettingsPropertiesGrid m_propertyGrid;
        private readonly IUIService m_uiService;

        public DataLoggerPropertyGridUIService(DataLoggerSettingsPropertiesGrid propertyGrid, IUIService uiService)
        {
            m_propertyGrid = propertyGrid;
            m_uiService = uiService;
        }

        /// <summary>
        /// Any caller that reads Styles gets NotImplementedException.
        /// </summary>
        public IDictionary Styles
        {
            get { throw new NotImplementedException("Styles"); }
        }

        public bool CanShowComponentEditor(object component)
        {
            return false;
        }

        public IWin32Window GetDialogOwnerWindow()
        {
            return m_uiService.BaseControl;
        }

        public void SetUIDirty() { }

        public bool ShowComponentEditor(object component, IWin32Window parent)
        {
            return false;
        }

        /// <summary>
        /// Rather than showing the given form, this builds an OK/Cancel warning and returns that
        /// warning's result.
        /// </summary>
        public DialogResult ShowDialog(Form form)
        {
            TextBox textBox = null;
            // Reflection reads the form's private textBoxTypeConverterEditor field; if the field
            // is absent, the rejected text is left empty.
            FieldInfo f = form.GetType().GetField("textBoxTypeConverterEditor", BindingFlags.Instance | BindingFlags.NonPublic);
            if (f != null)
                textBox = f.GetValue(form) as TextBox;

            PropertyDescriptor descriptor = m_propertyGrid.SelectedGridItem.PropertyDescriptor;
            // The message is the entered text, a blank line, then the translated warning. For
            // example, "70000" gives "70000", an empty line, and the warning text.
            string message = string.Format(CultureInfo.InvariantCulture, "{0}{1}{1}{2}",
              textBox != null ? textBox.Text : string.Empty, Environment.NewLine, Translator.Translate("VALUE TOO BIG OR TOO SMALL"));
            
            // The caption is the display name of the property currently selected in the grid.
            return m_uiService.ShowMessage(message, descriptor.DisplayName, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }

        public void ShowError(Exception ex, string message)
        {
            // Only the exception's Message is passed on, with the given message as the second
            // argument.
            m_uiService.ShowError(ex.Message, message);
        }

        public void ShowError(Exception ex)
        {
            m_uiService.ShowError(ex);
        }

        public void ShowError(string message)
        {
            m_uiService.ShowError(message);
        }

        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
        {
            // MessageBoxIcon.None is added because the application service's overload also takes
            // an icon.
            return m_uiService.ShowMessage(message, caption, buttons, MessageBoxIcon.None);
        }

        public void ShowMessage(string message, string caption)
        {
            m_uiService.ShowMessage(message, caption);
        }

        public void ShowMessage(string message)
        {
            m_uiService.ShowMessage(message);
        }

        public bool ShowToolWindow(Guid toolWindow)
        {
            // Any caller that asks for a tool window gets NotImplementedException.
            throw new NotImplementedException("ShowToolWindow");
        }
    }

    public partial class DataLoggerSettingsPropertiesGrid : PropertyGrid, IComponentTextInitialization, IServiceProvider
    {
        private DataLoggerPropertyGridUIService m_dataLoggerPropertyGridUIService;

        public DataLoggerSettingsPropertiesGrid()
        {
            InitializeComponent();

            // The help pane is hidden, and the text is set to the translated "Settings" at
            // construction.
            HelpVisible = false;
            InitializeComponentText();
            HideToolStripPanel();
        }

        #region Component Text Initialiation

        public virtual void InitializeComponentText()
        {
            if (IsDisposed)
                return;

            Text = Translator.Translate("Settings");
        }

        #endregion

        public virtual void OverrideUIService(IUIService uiService)
        {
            // Every call replaces the earlier wrapper, so the service given last is the one
            // GetService returns.
            m_dataLoggerPropertyGridUIService = new DataLoggerPropertyGridUIService(this, uiService);
        }

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        #endregion

        /// <summary>
        /// Scans the child controls for one whose type's full name matches "PropertyGridToolStrip"
        /// ignoring case, and sets that control's private "test" field to this grid by reflection.
        /// </summary>
        private void HideToolStripPanel()
        {
            try
            {
                foreach (Control c in Controls)
                {
                    if (string.Compare(c.GetType().FullName, "PropertyGridToolStrip", true, CultureInfo.InvariantCulture) == 0)
                        c.GetType().GetField("test", BindingFlags.Instance | BindingFlags.NonPublic)
                            .SetValue(c, this);
                }
            }
            catch
            {
            }
        }

        protected override object GetService(Type service)
        {
            // The ?? falls back to the base service when OverrideUIService has not been called.
            if (service == typeof(System.Windows.Forms.Design.IUIService))
                return m_dataLoggerPropertyGridUIService ?? base.GetService(service);
            return base.GetService(service);
        }
    }
}
