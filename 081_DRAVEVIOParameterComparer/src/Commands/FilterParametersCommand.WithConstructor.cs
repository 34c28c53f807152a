/*
 * Narrows the shell's comparison results to the entries whose source or target parameter address,
 * or step ID, starts with a typed prefix, ignoring case. Execute(object) checks the argument type
 * and passes it to the typed overload. That overload rejects a null filter and builds the list
 * with GetMatchingResults. It then sends the list to the results table and the marker bar, writes
 * a count status for each side, and finally matches the marker bar selection to the rows now
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using Core.Lib;
using Microsoft.Practices.Prism.Modularity;

using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.ParameterComparer.Properties;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class FilterParametersCommand : BaseCommand
    {
        public FilterParametersCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.FilterParameters, workspace, loggerManager)
        {
        }

        
        #region Command implementation

        public override void Execute(object parameter)
        {
            // The cast gives null both for a null parameter and for any other type, so both cases
            // end in the ArgumentException.
            var filterParameters = parameter as FilterParametersCommandArgument;

            if (filterParameters == null)
            {
                throw new ArgumentException("Incorrect arguments.", "parameter");
            }

            Execute(filterParameters);
        }

        protected void Execute(FilterParametersCommandArgument parameters)
        {
            string filter = parameters.Value;

            // An empty filter passes this check, and since every string starts with "", it keeps
            // every result whose item has a non-null address or step ID.
            if (filter == null)
            {
                throw new InvalidCommandParameterException();
            }

            List<ComparisonResult> tempList = GetMatchingResults(filter);

            // Each ToArray call builds its own array, so the table and the marker bar do not share
            // one array instance.
            Workspace.Shell.ComparisonResultsTable.ComparisonResults = tempList.ToArray();

            Workspace.Shell.MarkerBar.ComparisonResults = tempList.ToArray();

            // Example: results (S,T), (S,null) and (null,T) give 2 source and 2 reference entries;
            // each count is prefixed to the resource text.
            int sourceFilterCount = tempList.Count(cr => cr.Source != null);
            int referenceFilterCount = tempList.Count(cr => cr.Target != null);
            Workspace.Shell.ComparisonResultsTable.SourceStatus = sourceFilterCount + Resources.AutomationFilteredParamsb5b3b6b5;
            Workspace.Shell.ComparisonResultsTable.ReferenceStatus = referenceFilterCount + Resources.AutomationFilteredParamsb5b3b6b5;

            // The visible row range is read only after the table has received the filtered
            // results.
            int topRow = Workspace.Shell.ComparisonResultsTable.FirstDisplayedScrollingRowIndex;
            int bottomRow = Workspace.Shell.ComparisonResultsTable.LastDisplayedScrollingRowIndex;

            Workspace.Shell.MarkerBar.Select(topRow, bottomRow);
        }
        #endregion

        #region Helper methods

        private List<ComparisonResult> GetMatchingResults(string filter)
        {
            List<ComparisonResult> tempList = new List<ComparisonResult>();
         
            // The continue statements add each result at most once and keep the shell's original
            // order.
            foreach (ComparisonResult cr in Workspace.Shell.ComparisonResults)
            {
                // For any other item type the cast yields null, which MatchParameterName treats as
                // no match, so checking moves on to the next item.
                ParameterSourceItem pItem = cr.Source as ParameterSourceItem;
                if (MatchParameterName(pItem, filter))
                {
                    tempList.Add(cr);
                    continue;
                }

                ParameterSourceItem pItemRef = cr.Target as ParameterSourceItem;
                if (MatchParameterName(pItemRef, filter))
                {
                    tempList.Add(cr);
                    continue;
                }

                // Because this variable's static type is StepsDefinitionParameterSourceItem, the
                // StepId overload is chosen instead of the Address one.
                StepsDefinitionParameterSourceItem pStepItem= cr.Source as StepsDefinitionParameterSourceItem;
                if (MatchParameterName(pStepItem, filter))
                {
                    tempList.Add(cr);
                    continue;
                }

                StepsDefinitionParameterSourceItem pStepRefItem = cr.Target as StepsDefinitionParameterSourceItem;
                if (MatchParameterName(pStepRefItem, filter))
                {
                    tempList.Add(cr);
                }
               
            }

            return tempList;
        }

        private bool MatchParameterName(IParameterSourceItem parameter, string filter)
        {
            // The match is a case-insensitive prefix test using invariant culture, so the filter
            // "p1" matches "P1.05".
            if (parameter != null && parameter.Address.StartsWith(filter,true,System.Globalization.CultureInfo.InvariantCulture))
            {
                return true;
            }
            return false;
        }

        private bool MatchParameterName(StepsDefinitionParameterSourceItem parameter, string filter)
        {
            if (parameter != null && parameter.StepId.StartsWith(filter, true, System.Globalization.CultureInfo.InvariantCulture))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
