/*
 * Narrows the shell's comparison results to rows whose parameter address or step id starts with
 * the given text, ignoring case. It then pushes the narrowed set to the results table and the
 * marker bar, and refreshes the status counts. Execute(object) accepts only a
 * FilterParametersCommandArgument whose Value is a string. GetFilteredResults walks
 * Workspace.Shell.ComparisonResults and tests the source before the target, and parameter items
 * before steps items.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class FilterParametersCommand : BaseCommand
    {
        /// <summary>
        /// Any other argument type is rejected with an ArgumentException before any view is
        /// touched.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (parameter is FilterParametersCommandArgument parameters)
            {
                Execute(parameters);
            }
            else
            {
                throw new ArgumentException("InvalidCommandParameter", "parameter");
            }
        }

        protected void Execute(FilterParametersCommandArgument parameters)
        {
            // A non-string Value makes this cast throw. A null Value reaches the check below. An
            // empty string passes and matches every parameter and steps item, because
            // StartsWith("") is true.
            string filterText = (string)parameters.Value;
            if (filterText == null)
            {
                throw new InvalidCommandParameterException();
            }
            List<ComparisonResult> filteredResults = GetFilteredResults(filterText);
            // Each view gets its own array from a separate ToArray call, so the table and the
            // marker bar do not share one array instance.
            Workspace.Shell.ComparisonResultsTable.ComparisonResults = filteredResults.ToArray();
            Workspace.Shell.MarkerBar.ComparisonResults = filteredResults.ToArray();
            // The status is the number of filtered rows that have a source, followed by the
            // translated suffix. For example, 12 rows with a source gives "12" plus the resource
            // text. The reference status below counts rows that have a target in the same way.
            Workspace.Shell.ComparisonResultsTable.SourceStatus = filteredResults.Count(cr => cr.Source != null).ToString() + CoreResources.TranslatedResourceManager.GetString("_OfParameters", CultureInfo.CurrentCulture);
            Workspace.Shell.ComparisonResultsTable.ReferenceStatus = filteredResults.Count(cr => cr.Target != null).ToString() + CoreResources.TranslatedResourceManager.GetString("_OfParameters", CultureInfo.CurrentCulture);
            // Runs after the data is replaced, so the marker bar highlights the rows the table is
            // now showing.
            Workspace.Shell.MarkerBar.Select(Workspace.Shell.ComparisonResultsTable.FirstDisplayedScrollingRowIndex, Workspace.Shell.ComparisonResultsTable.LastDisplayedScrollingRowIndex);
        }

        private List<ComparisonResult> GetFilteredResults(string filterText)
        {
            List<ComparisonResult> filteredResults = new List<ComparisonResult>();
            // The else-if chain adds each result at most once, even when both source and target
            // match. A row whose items are neither of the two item types is never added.
            foreach (ComparisonResult cr in Workspace.Shell.ComparisonResults)
            {
            if (cr.Source is ParameterSourceItem parameter && CheckIfParameterMatchesFilter(parameter, filterText))
            {
                filteredResults.Add(cr);
            }
            else if (cr.Target is ParameterSourceItem targetParameter && CheckIfParameterMatchesFilter(targetParameter, filterText))
            {
                filteredResults.Add(cr);
            }
            else if (cr.Source is StepsDefinitionParameterSourceItem stepParameter && CheckIfStepsMatchesFilter(stepParameter, filterText))
            {
                filteredResults.Add(cr);
            }
            else if (cr.Target is StepsDefinitionParameterSourceItem targetStepParameter && CheckIfStepsMatchesFilter(targetStepParameter, filterText))
            {
                filteredResults.Add(cr);
            }
        }
            return filteredResults;
        }

        private bool CheckIfParameterMatchesFilter(IParameterSourceItem parameterSource, string filterText)
        {
            // Checks for null before reading Address. The match is case-insensitive with invariant
            // culture, so "p1" matches an address such as "P1.05".
            return parameterSource != null && 
                parameterSource.Address.StartsWith(filterText, true, CultureInfo.InvariantCulture);
        }

        private bool CheckIfStepsMatchesFilter(StepsDefinitionParameterSourceItem stepsDefinitionParameterSource, string filterText)
        {
            // Same prefix rule as above, applied to StepId instead of Address.
            return stepsDefinitionParameterSource != null && 
                stepsDefinitionParameterSource.StepId.StartsWith(filterText, true, CultureInfo.InvariantCulture);
        }
    }
}
