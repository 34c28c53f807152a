/*
 * Declares a disposable copier that moves parameters between two user sets through one parameter
 * source. The sets are given by integer source and target identifiers, each with its own copy
 * mode. It also exposes the retry count, the current trial, a cancel flag and a list of
 * ParameterCopyResult.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets.Providers
{
    public interface IParametersCopier : IDisposable
    {
        bool Cancel { get; }
        int CurrentTrial { get; }
        List<ParameterCopyResult> DownloadResults { get; }
        bool IsLastRetry { get; }
        int MaxRetriesCount { get; }
        List<ParameterViewModel> ParametersToBeWritten { get; }

        void CopyParameters(IEnumerable<ParameterViewModel> parameters, CopyParametersMode sourceCopyMode, CopyParametersMode targetCopyMode, int sourceUserSetIdentifier, int targetUserSetIdentifier, IDriveParameterSource parameterSource, IBaseUserSetViewModel userSetViewModel);
    }
}
