/*
 * Lets a property grid edit a data-binding string through a modal dialog. EditValue looks up the
 * step designer context from the service provider. If that context offers an accessible parameter
 * browser, the browsing dialog opens with the context's logger. Otherwise the user is asked
 * whether to type the binding by hand, and on Yes a manual entry dialog opens. Either dialog
 * replaces the value only when it closes with OK; every other path returns the incoming value
 * untouched.
 */
using DRAVEVIO.DriveStartup.Controls.Common;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAVEVIO.DriveStartup.StepDesigner.Api;

namespace DRAVEVIO.DriveStartup.Controls.Editors
{
    public class DataBindingEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that calls EditValue, rather
            // than a drop-down.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// A non-string existing value reaches the dialog as null because of the as-cast; on Cancel
        /// the original object is returned unchanged.
        /// </summary>
        private static object EditManually(ITypeDescriptorContext i_Sender, IWindowsFormsEditorService i_WindowsFormsEditorService, object i_ExistingResponseAddress)
        {
            using (var dataBindingManualEditorDialog = new DataBindingManualEditorDialog(i_ExistingResponseAddress as string))
            {
                if (i_WindowsFormsEditorService.ShowDialog(dataBindingManualEditorDialog) == DialogResult.OK)
                {
                    i_ExistingResponseAddress = dataBindingManualEditorDialog.SelectedDatabinding;
                    // Tells the context the component changed; skipped on Cancel, so dismissing
                    // the dialog leaves the component unmarked.
                    i_Sender.OnComponentChanged();
                }
            }

            return i_ExistingResponseAddress;
        }

        private static object EditWithParameterBrowser(ITypeDescriptorContext i_Sender, IWindowsFormsEditorService i_WindowsFormsEditorService, IGroupBrowser i_ParameterBrowser, object i_ExistingResponseAddress, object i_LoggerManager)
        {
            // The logger arrives as object and is cast here; a null from a missing step designer
            // context stays null.
            using (var dataBindingEditorDialog = new DataBindingEditorDialog(i_ParameterBrowser, i_ExistingResponseAddress as string, (IDSLoggerManager)i_LoggerManager))
            {
                if (i_WindowsFormsEditorService.ShowDialog(dataBindingEditorDialog) == DialogResult.OK)
                {
                    i_ExistingResponseAddress = dataBindingEditorDialog.SelectedDatabinding;
                    i_Sender.OnComponentChanged();
                }
            }

            return i_ExistingResponseAddress;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a design-time instance or provider there is nowhere to show a dialog, so the
            // value passes through.
            if (context == null || context.Instance == null || provider == null)
            {
                return value;
            }

            var windowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (windowsFormsEditorService == null)
            {
                return value;
            }

            var parameterBrowser = GetParameterBrowser(provider);
            // A browser that exists but is not accessible falls through to the manual-entry prompt
            // below.
            if (parameterBrowser != null && parameterBrowser.IsAccessible)
            {
                var stepDesignerContext = (StepDesignerContext)provider.GetService(typeof(StepDesignerContext));
                value = EditWithParameterBrowser(context, windowsFormsEditorService, parameterBrowser, value, (stepDesignerContext != null) ? stepDesignerContext.LoggerManager : null);
                return value;
            }

            // Answering No to the translated prompt returns the value unchanged.
            if (MessageBox.Show(Translator.Translate(41522), Translator.Translate(41584), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                value = EditManually(context, windowsFormsEditorService, value);
            }

            return value;
        }

        private static IGroupBrowser GetParameterBrowser(IServiceProvider i_Provider)
        {
            // Returns null when the provider has no step designer context, which EditValue treats
            // as having no browser.
            var stepDesignerContext = (StepDesignerContext)i_Provider.GetService(typeof(StepDesignerContext));
            return (stepDesignerContext != null) ? stepDesignerContext.ParameterBrowser : null;
        }
    }
}
