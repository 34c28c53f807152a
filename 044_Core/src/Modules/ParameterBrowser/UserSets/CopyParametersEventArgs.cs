/*
 * Carries the result of the copy-parameters dialog as an immutable event payload: the kind of
 * source and target chosen and their identifiers, all fixed at construction.
 */
namespace Core.Modules.ParameterBrowser.UserSets
{
    #region Using Directives

    using System;
    using Microsoft.ApplicationInsights.DataContracts;

    #endregion

    #region COPY PARAMETERS EVENT ARGS

    public class CopyParametersEventArgs : EventArgs
    {
        #region ---    V A R I A B L E S    ---

        private readonly CopyParametersMode sourceCopyMode;
        private readonly int sourceId;
        private readonly CopyParametersMode targetCopyMode;
        private readonly int targetId;

        #endregion

        #region ---    P R O P E R T I E S    ---

        #region Public Properties

        public CopyParametersMode SourceCopyMode => this.sourceCopyMode;

        public int SourceUserSetIdentifier => this.sourceId;

        public CopyParametersMode TargetCopyMode => this.targetCopyMode;

        public int TargetUserSetIdentifier => this.targetId;

        #endregion

        #endregion

        #region ---    C O N S T R U C T O R S    ---

        /// <summary>
        /// Stores the values as given, with no checks; the view model passes -1 as an identifier,
        /// with mode None, when nothing is selected on that side.
        /// </summary>
        public CopyParametersEventArgs(CopyParametersMode sourceCopyMode, int sourceId, CopyParametersMode targetCopyMode, int targetId)
        {
            this.sourceCopyMode = sourceCopyMode;
            this.sourceId = sourceId;
            this.targetCopyMode = targetCopyMode;
            this.targetId = targetId;
        }

        #endregion
    }

    #endregion
}
