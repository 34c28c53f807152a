/*
 * Provides two commands for the DriveStartup command system. One shows a text message through the
 * UI service. The other builds a plain-text report about the navigation service's current wizard
 * step and shows it in a modal dialog. The report lists the step's identifier, state and enabled
 * flag, then the messages held by the context's step message logger, then the configuration items
 * that the configuration manager returns for that step. Every label comes from the string table.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.Api;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System;
using ResourceAccess;

namespace DRAVEVIO.DriveStartup.Commands
{
    public class ShowMessageCommand : Command
    {
        private readonly IUIService UIService;

        public ShowMessageCommand(IUIService uiService, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.ShowMessage, loggerManager)
        {
            UIService = uiService;
        }

        public override void Execute(object parameter)
        {
            string message = parameter as string;
            // Any parameter that is not a string, including null, is rejected with an
            // ArgumentException before the UI service is reached.
            if (message == null)
                throw new ArgumentException();

            ((IUIService)UIService).ShowMessage(message);
        }
    }

    public class ShowStepInfoCommand : Command
    {
        private readonly INavigationService NavigationService;

        public ShowStepInfoCommand(INavigationService navigationService, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.ShowStepInfo, loggerManager)
        {
            NavigationService = navigationService;
        }

        public override void Execute(object parameter)
        {
            IWizardStep currentStep = ((INavigationService)NavigationService).CurrentStep;
            // With no current step, or one already destroyed, there is nothing to report, so the
            // command returns without opening a dialog.
            if (currentStep == null || currentStep.IsDestroyed)
                return;

            // ShowDialog blocks the caller until the user closes the form.
            CreateInfoForm(BuildStepInfo(currentStep)).ShowDialog();
        }

        private static string GetString(int id)
        {
            return (string)StringTable.Get(id);
        }

        private static Form CreateInfoForm(string text)
        {
            Form form = new Form();
            form.Size = new Size(400, 400);
            form.StartPosition = FormStartPosition.CenterParent;
            form.Text = GetString(18110);

            TextBox infoTextBox = new TextBox();
            infoTextBox.Dock = DockStyle.Fill;
            infoTextBox.Multiline = true;
            infoTextBox.ReadOnly = true;
            infoTextBox.TabIndex = 1;
            infoTextBox.ScrollBars = ScrollBars.Vertical;
            infoTextBox.Text = text;

            // This undocked box is first in the tab order (TabIndex 0), ahead of the read-only
            // report box, which has TabIndex 1.
            TextBox focusTextBox = new TextBox();
            focusTextBox.TabIndex = 0;

            form.Controls.AddRange(new Control[] { infoTextBox, focusTextBox });
            return form;
        }

        private static string BuildStepInfo(IWizardStep step)
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine(GetString(18132));
            info.AppendLine(GetString(18158) + step.Identyfier);
            info.AppendLine(GetString(18176) + step.State.ToString());
            info.AppendLine(GetString(18200) + step.Enabled.ToString());
            info.AppendLine(GetString(18228));
            info.AppendLine(GetString(18296));
            // Messages come from the logger resolved from the step's context and are not filtered
            // by step, unlike the configuration section below.
            AppendMessages(info, step);
            info.AppendLine(GetString(18228));
            info.AppendLine(GetString(18330));
            AppendConfiguration(info, step);
            return info.ToString();
        }

        private static void AppendConfiguration(StringBuilder info, IWizardStep step)
        {
            // Both the logger and the configuration manager are resolved from the step's own
            // context, so the report reflects the services registered there.
            IWizardContext context = (IWizardContext)step.Context;
            IEnumerable<ConfigurationItem> items =
                (IEnumerable<ConfigurationItem>)context.Resolve<IConfigurationManager>().GetConfiguration(step);

            // Only items whose Owner is this exact step instance are listed, since the cast to
            // object makes this a reference comparison. Items owned by other steps are skipped.
            foreach (ConfigurationItem item in items.Where(configurationItem => (object)configurationItem.Owner == step))
            {
                // A null item still adds a line, holding only the label, because concatenating
                // null with a string yields the label alone.
                info.AppendLine(GetString(18362) + (item == null ? null : item.ToString()));
            }
        }

        private static void AppendMessages(StringBuilder info, IWizardStep step)
        {
            IWizardContext context = (IWizardContext)step.Context;

            foreach (IMessageInfo message in context.Resolve<IStepMessageLogger>().Messages)
            {
                info.AppendLine(GetString(18362) + (message == null ? null : message.ToString()));
            }
        }
    }
}
