/*
 * Keeps a custom parameter set in step with parameter events, saves the set to a .cps file and
 * attaches the view model to its view. OnParameterValueChanged matches the set's browser items
 * against the event's ParameterDTO entries by node, channel, group and index. It adds the entries
 * the set lacks and removes the items the event lacks, then refreshes the view and the browser.
 * OnUpdatedParameterDataSource only adds. OnSave builds a file name from the window title, asks
 * for a path and writes SerializedState there.
 */
namespace Core.Modules.CustomParameterBrowser
{
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Modules.WorkSpace;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Input;

    public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
    {
        /// <summary>
        /// Event entries that are not ParameterDTO are skipped in both passes, so they never match
        /// and are never added.
        /// </summary>
        private void OnParameterValueChanged(object sender, ParameterEventArgs args)
        {
            List<ParameterBaseDTO> parameters = null;
            List<ParameterBaseDTO> newParameters = null;
            List<ParameterBaseDTO> unknownParameters = null;

            parameters = args.Parameters;
            newParameters = new List<ParameterBaseDTO>();
            unknownParameters = new List<ParameterBaseDTO>();
            // First pass: each browser item with no matching DTO becomes a stub DTO in
            // newParameters. That list goes to RemoveParameters, so these stubs mark the items to
            // drop.
            foreach (BrowserParameterItem tempItem in _parameters)
            {
                bool parameterExists = false;
                foreach (ParameterBaseDTO item in parameters)
                {
                    if (item is not ParameterDTO parameter)
                        continue;

                    if (parameter.Node != tempItem.DriveNode)
                        continue;

                    if (parameter.Channel != tempItem.Channel)
                        continue;

                    if (parameter.Group != tempItem.ParameterViewModel.Group)
                        continue;

                    if (parameter.Index != tempItem.ParameterViewModel.Index)
                        continue;

                    parameterExists = true;

                    break;
                }

                if (!parameterExists)
                {
                    ParameterDTO tempParameter = new()
                    {
                        Node = tempItem.DriveNode,
                        Channel = tempItem.Channel,
                        Group = tempItem.ParameterViewModel.Group,
                        Index = tempItem.ParameterViewModel.Index,
                        Type = "Custom",
                        SourceName = string.Concat("", tempItem.Channel.ToString(), "", tempItem.DriveNode.ToString(), "")
                    };

                    newParameters.Add(tempParameter);
                }
            }

            // Second pass: each DTO with no matching browser item goes to unknownParameters, the
            // entries to add.
            foreach (ParameterBaseDTO item in parameters)
            {
                if (item is not ParameterDTO parameter)
                    continue;

                bool parameterKnown = false;
                foreach (BrowserParameterItem tempItem in _parameters)
                {
                    if (tempItem.Channel != parameter.Channel)
                        continue;

                    if (tempItem.DriveNode != parameter.Node)
                        continue;

                    if (tempItem.ParameterViewModel.Group != parameter.Group)
                        continue;

                    if (tempItem.ParameterViewModel.Index != parameter.Index)
                        continue;

                    parameterKnown = true;

                    break;
                }

                if (!parameterKnown)
                {
                    unknownParameters.Add(parameter);
                }
            }

            // Adding runs before removing. The view is refreshed with true and then the browser,
            // so both show the reconciled set.
            AddParameters(unknownParameters);
            RemoveParameters(newParameters);
            _parameterSetView.RefreshView(true);
            RefreshParameterBrowser();
        }

        private void OnUpdatedParameterDataSource(object sender, ParameterEventArgs args)
        {
            // The view's cursor is captured here and put back after the refresh, whatever
            // AddParameters did to it.
            Cursor cursor = _parameterSetView.Cursor;
            List<ParameterBaseDTO> parameters = args.Parameters;

            try
            {
                AddParameters(parameters);
            }
            catch (Exception)
            {
                // The exception is not rethrown. The user sees a failure dialog, the title text is
                // logged, and the browser is still refreshed below.
                _messageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration((string)_localizationProvider.GetTranslation("UpdateParametersFailedTitle"), (string)_localizationProvider.GetTranslation("UpdateParametersFailedContent"), new Guid("B35CBA6F-A4E9-41D8-9D9C-442256413E6C")));
                _logger.Error((string)_localizationProvider.GetTranslation("UpdateParametersFailedTitle"));
            }

            RefreshParameterBrowser();
            _parameterSetView.Cursor = cursor;
        }

        private void OnSave(object sender, EventArgs e)
        {
            string wsFileName = WindowTitle;
            string invalidChars = string.Concat(new string(Path.GetInvalidFileNameChars()), new string(Path.GetInvalidPathChars()));
            string pattern = @"[\\/:*?""<>|.]";
            // The pattern has no format placeholder, so string.Format returns it as written. The
            // regex removes backslash, slash, colon, asterisk, question mark, double quote, angle
            // brackets, pipe and dot, so a title such as Set 1.2 becomes Set 12.
            wsFileName = new Regex(string.Format(pattern, Regex.Escape(invalidChars))).Replace(wsFileName, "");

            // With OverwritePrompt off, choosing an existing file asks for no confirmation.
            // AddExtension appends .cps when the typed name has no extension.
            SaveFileDialog dialog = new()
            {
                OverwritePrompt = false,
                FileName = wsFileName,
                Filter = "Custom Parameter Set (*.cps)|*.cps",
                DefaultExt = ".cps",
                AddExtension = true
            };

            bool? result = dialog.ShowDialog();

            if (result != true)
            {
                return;
            }

            string fileName = dialog.FileName;

            string bakFilename = "";
            // The title becomes the chosen path up to its last dot, so dir\set.cps gives dir\set.
            // The assignment to bakFilename happens inside the comparison.
            if (WindowTitle != (bakFilename = fileName.Substring(0, fileName.LastIndexOf('.'))))
            {
                WindowTitle = bakFilename;
            }

            WorkspaceFileReaderWriter workspaceFileReaderWriter = new();
            string pxState = SerializedState;

            workspaceFileReaderWriter.WriteToFile(pxState, dialog.FileName);
        }

        private void BindParameterDataSource()
        {
            // Binding is skipped while _parameterSetView is null.
            if (_parameterSetView?.GetType() == null)
            {
                return;
            }

            _parameterSetView.DataContext = this;
        }

        private void RefreshState()
        {
            RefreshParameterBrowser();
        }
    }
}
