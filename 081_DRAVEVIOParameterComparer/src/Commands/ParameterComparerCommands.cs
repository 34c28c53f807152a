/*
 * Holds the command identifiers of the parameter comparer as string constants, one per command,
 * each written as a category and an action joined by a dot.
 */
using System;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Each member is a const, so assemblies that use it copy the text in when they build, and
    /// changing a value means rebuilding them.
    /// </summary>
    public class ParameterComparerCommands
    {
        public const string Accept = "Edit.Accept";
        /// <summary>
        /// This single identifier covers both the by-address and the by-name comparison, with the
        /// two joined by a slash.
        /// </summary>
        public const string Comparison = "Comparison.ByAddress/ByName";
        public const string EditParameterValue = "Edit.ParameterValue";
        public const string EditSettings = " Edit.Settings";
        public const string FilterParameters = "Navigate.Filter";
        public const string LanguageSettings = "View.LanguageSettings";
        public const string LoadAndCompare = "File.Compare";
        public const string MakeRelease = "StepDefinition.MakeRelease";
        public const string NextDifference = "Navigate.NextDifference";
        public const string OpenManual = "Help.Manual";
        public const string PreviousDifference = "Navigate.PreviousDifference";
        public const string ReadWriteParameter = "Drive.ReadWriteParameter";
        public const string Redo = "Edit.Redo";
        public const string SaveChanges = "Edit.SaveChanges";
        public const string SignFile = "StepDefinition.SignFile";
        public const string Undo = "Edit.Undo";
        public const string Update = "Edit.Update";
        public const string UpdateGroup = "Dirve.UpdateGroup";
    }
}
