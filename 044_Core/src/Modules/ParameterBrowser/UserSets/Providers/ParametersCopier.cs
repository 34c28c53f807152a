/*
 * Copies a set of drive parameters from a source (the live drive or a stored user set) to a target
 * (the live drive or another user set), and retries the ones that fail. CopyParameters stores the
 * request under a lock and runs a first write pass in WriteParametersToDrive. Each pass writes
 * every parameter through WriteParameterToTarget and puts the failures back in
 * ParametersToBeWritten. If failures remain, a 10-second timer and connection-change handlers are
 * armed. Either of them goes through TryEnterWriteToDrive and CheckResultAndWriteToDrive to start
 * the next pass. The IsSyncing flag and _SyncLock keep passes from overlapping, and CurrentTrial
 * caps the number of passes.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Core.Modules.ParameterBrowser.UserSets.Providers
{
    /// <summary>
    /// Holds one copy request at a time: each CopyParameters call overwrites the stored modes, set
    /// ids, source, view model and pending list that later retry passes read.
    /// </summary>
    public class ParametersCopier : IParametersCopier, IDisposable
    {
        /// <summary>
        /// Guards request setup, the IsSyncing flag and each retry pass; C# lock is reentrant, so
        /// nested acquisition from the same thread (for example the IsSyncing setter inside
        /// CopyParameters) does not block.
        /// </summary>
        private readonly object _SyncLock = new object();
        /// <summary>
        /// Identity of the one timer whose Elapsed events are honoured; it is nulled whenever the
        /// timer is torn down, so late ticks from a stopped timer are ignored.
        /// </summary>
        private Timer _CheckTimer;
        /// <summary>
        /// True while a write pass is claimed or running; TryEnterWriteToDrive uses it to drop
        /// retry triggers that arrive during a pass.
        /// </summary>
        private bool _IsSyncing;
        private Timer _LocalTimer;
        private bool _NeedCancel;
        /// <summary>
        /// Upper bound on write passes per request; with 5, CurrentTrial runs 1..5 and failures
        /// from pass 5 are not queued again.
        /// </summary>
        private readonly int _MaxRetriesCount = 5;
        private ICustomLogger _Logger;
        private IDriveParameterSource _ParameterSource;
        private CopyParametersMode _SourceCopyMode;
        private int _SourceParameterSetId;
        private CopyParametersMode _TargetCopyMode;
        private int _TargetParameterSetId;

        private IBaseUserSetViewModel _UserSetViewModel;
        private IVirtualUserSetsManager _virtualUserSetsManager;
        private bool _Disposed;

        public ParametersCopier(ICustomLogger logger, IVirtualUserSetsManager virtualUserSetsManager)
        {
            this._Logger = logger;
            this._virtualUserSetsManager = virtualUserSetsManager;
            this.ParametersToBeWritten = new List<ParameterViewModel>();
            this._IsSyncing = false;
            this.CurrentTrial = 0;
            this.DownloadResults = new List<ParameterCopyResult>();
        }

        #region public properties
        /// <summary>
        /// Checked only before a pass starts and before a retry is scheduled, so setting it does
        /// not stop a pass that is already writing parameters.
        /// </summary>
        public bool Cancel
        {
            get => this._NeedCancel;
            set => this._NeedCancel = value;
        }

        public int CurrentTrial { get; private set; }

        public List<ParameterCopyResult> DownloadResults { get; private set; }

        /// <summary>
        /// Reads as true once the pass that brings CurrentTrial up to MaxRetriesCount has started,
        /// so failures from that pass are final.
        /// </summary>
        public bool IsLastRetry => this.CurrentTrial >= this.MaxRetriesCount;

        public int MaxRetriesCount => this._MaxRetriesCount;

        public List<ParameterViewModel> ParametersToBeWritten { get; private set; }
        #endregion

        #region properties
        /// <summary>
        /// The getter reads without the lock; TryEnterWriteToDrive does a second read under the
        /// lock before claiming the flag.
        /// </summary>
        private bool IsSyncing
        {
            get => this._IsSyncing;
            set
            {
                lock (this._SyncLock)
                {
                    this._IsSyncing = value;
                }
            }
        }

        private ICustomLogger Logger
        {
            get => this._Logger;
            set => this._Logger = value;
        }

        private IDriveParameterSource ParameterSource
        {
            get => this._ParameterSource;
            set => this._ParameterSource = value;
        }

        private CopyParametersMode SourceCopyMode
        {
            get => this._SourceCopyMode;
            set => this._SourceCopyMode = value;
        }

        private int SourceParameterSetId
        {
            get => this._SourceParameterSetId;
            set => this._SourceParameterSetId = value;
        }

        private CopyParametersMode TargetCopyMode
        {
            get => this._TargetCopyMode;
            set => this._TargetCopyMode = value;
        }

        private int TargetParameterSetId
        {
            get => this._TargetParameterSetId;
            set => this._TargetParameterSetId = value;
        }

        private IBaseUserSetViewModel UserSetViewModel
        {
            get => this._UserSetViewModel;
            set => this._UserSetViewModel = value;
        }

        private IVirtualUserSetsManager virtualUserSetsManager
        {
            get => _virtualUserSetsManager;
            set => _virtualUserSetsManager = value;
        }
        #endregion

        #region public method

        /// <summary>
        /// Invalid inputs (a null view model, a null inner user-set view model or a null source)
        /// produce an Undefined result for every parameter and write nothing. Otherwise the
        /// previous results and trial count are reset and the first pass runs synchronously inside
        /// the lock.
        /// </summary>
        public void CopyParameters(IEnumerable<ParameterViewModel> parameters, CopyParametersMode sourceCopyMode, CopyParametersMode targetCopyMode,
                                    int sourceUserSetIdentifier, int targetUserSetIdentifier, IDriveParameterSource parameterSource, IBaseUserSetViewModel userSetViewModel)
        {
            if (this._Disposed)
            {
                return;
            }

            //lock operation
            lock (this._SyncLock)
            {
                if ((userSetViewModel == null) || (null == parameterSource) || (null == userSetViewModel.UserSetViewModel))
                {
                    this.Logger.Warn("Invalid parameter view models or source or target.");
                    // The results are set but IsSyncing and the other request fields are left
                    // unchanged on this path.
                    this.DownloadResults = parameters.Select(q => new ParameterCopyResult(q, ParameterWriteStatus.Undefined, true)).ToList();
                    return;
                }

                this.UserSetViewModel = userSetViewModel;

                this.DownloadResults = new List<ParameterCopyResult>();
                this.CurrentTrial = 0;
                this.ParametersToBeWritten = parameters.ToList();
                this.SourceCopyMode = sourceCopyMode;
                this.TargetCopyMode = targetCopyMode;
                this.SourceParameterSetId = sourceUserSetIdentifier;
                this.TargetParameterSetId = targetUserSetIdentifier;
                this.ParameterSource = parameterSource;
                // Claimed before the first pass so timer or connection events that arrive
                // meanwhile are rejected by TryEnterWriteToDrive.
                this.IsSyncing = true;

                this.WriteParametersToDrive();
            }
        }

        /// <summary>
        /// Swallows and logs any teardown exception. Both timer fields are cleared in finally, so
        /// OnTimerEvent rejects any tick still queued from the old timer.
        /// </summary>
        protected void DisableLocalTimer()
        {
            try
            {
                if (this._LocalTimer != null)
                {
                    this._LocalTimer.Stop();
                    this._LocalTimer.Elapsed -= this.OnTimerEvent;
                    this._LocalTimer.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.Logger.Error("Failed to clean local timer" + ex.Message);
            }
            finally
            {
                this._LocalTimer = null;
                this._CheckTimer = null;
            }
        }

        protected void EnableLocalTimer()
        {
            // System.Timers.Timer auto-resets by default, so this fires every 10 000 ms until
            // DisableLocalTimer runs; CheckResultAndWriteToDrive disables it before each retry
            // pass.
            this._LocalTimer = new Timer { Interval = 1000 * 10 };
            this._LocalTimer.Elapsed += this.OnTimerEvent;

            try
            {
                this._LocalTimer.Start();
            }
            catch (Exception ex)
            {
                this.Logger.Error("Failed to start local timer" + ex.Message);
            }

            // Assigned after Start so that OnTimerEvent accepts ticks from this instance only.
            this._CheckTimer = this._LocalTimer;
        }

        /// <summary>
        /// Writes the parameters one at a time in enumeration order and returns one result per
        /// parameter; failures are reported as statuses, not exceptions.
        /// </summary>
        private List<ParameterCopyResult> CopyParameterToTarget(IEnumerable<ParameterViewModel> source)
        {
            var results = new List<ParameterCopyResult>();
            foreach (var parameter in source)
            {
                this.Logger.Debug(
                    $"Writing parameter from drive,group={parameter.Group},index={parameter.Index},value={parameter.Value},try={this.CurrentTrial}");
                var currentResult = this.WriteParameterToTarget(parameter);
                results.Add(currentResult);
            }

            return results;
        }

        /// <summary>
        /// Runs one write pass. The guard skips the pass when nothing is pending, the trial limit
        /// is reached or Cancel is set. Example with a limit of 5: pass 1 raises CurrentTrial to 1
        /// and re-queues failures; on pass 5 CurrentTrial becomes 5, IsLastRetry is true, so
        /// nothing is re-queued and no retry is scheduled.
        /// </summary>
        private void WriteParametersToDrive()
        {
            try
            {
                //validate states
                //change polling state
                if (this.ParametersToBeWritten.Count > 0 && !this.IsLastRetry && !this.Cancel)
                {
                    this.Logger.Info("Write parameters to target with mode: " +
                                this.ParametersToBeWritten.Select(q => $"Group ={q.Parameter.Group},Index = {q.Parameter.Index}").Aggregate((p, q) => p + ";" + q));

                    // For a user-set target this suppresses reload messages and stops polling
                    // while the values change; ResetWriteMode in finally undoes it.
                    this.SetWriteMode();

                    this.CurrentTrial++;
                    //copy normal parameter first,and then hardware settings;
                    var currentOperation = this.CopyParameterToTarget(this.ParametersToBeWritten.Where(q => q.IsSignal || q.IsSource));
                    currentOperation.AddRange(this.CopyParameterToTarget(this.ParametersToBeWritten.Where(q => !q.IsSignal && !q.IsSource)));

                    // The pending list is rebuilt from this pass's results, so it holds only
                    // parameters that still need another attempt.
                    this.ParametersToBeWritten.Clear();
                    foreach (var result in currentOperation)
                    {
                        // An equal earlier result is removed first, so DownloadResults keeps one
                        // entry per result rather than one per attempt.
                        if (this.DownloadResults.Contains(result))
                        {
                            this.DownloadResults.Remove(result);
                        }

                        //retry a failed parameter unless it is disabled or this was the last try;
                        if (result.Result != ParameterWriteStatus.Ok && result.Result != ParameterWriteStatus.ParameterDisabled && !this.IsLastRetry)
                        {
                            this.ParametersToBeWritten.Add(result.Parameter);
                        }

                        this.DownloadResults.Add(result);
                    }

                    //if there are failed parameters, retry not reaching max and not canceled,
                    //wait for a connection change or the local timer to write them again
                    if (this.ParametersToBeWritten.Count > 0 && !this.IsLastRetry && !this.Cancel)
                    {
                        // Removing before adding keeps each handler registered once, however many
                        // retry passes have armed it.
                        this.UserSetViewModel.UserSetViewModel.SourceConnectionChanged -= this.ChangeCopyParametersConnectionChanged;
                        this.UserSetViewModel.UserSetViewModel.SourceConnectionChanged += this.ChangeCopyParametersConnectionChanged;
                        this.ParameterSource.ConnectionChanged -= this.ChangeCopyParametersConnectionChanged;
                        this.ParameterSource.ConnectionChanged += this.ChangeCopyParametersConnectionChanged;

                        // Replacing the timer restarts the 10-second wait from the end of this
                        // pass.
                        this.DisableLocalTimer();
                        this.EnableLocalTimer();
                    }

                }
            }
            finally
            {
                // Runs even when the guard skipped the pass, so a user-set target is always
                // resumed and marked modified after each call. Clearing IsSyncing here lets the
                // armed timer or a connection event start the next pass.
                this.IsSyncing = false;
                this.ResetWriteMode();
                if (CopyParametersMode.UserSet == this.TargetCopyMode)
                {
                    this.UserSetViewModel.UserSetViewModel.SetModified(this.TargetParameterSetId);
                }
            }
        }

        /// <summary>
        /// Reads the value from the source chosen by SourceCopyMode: the drive through
        /// ParameterSource, or user set SourceParameterSetId. Then it writes the value to the
        /// target chosen by TargetCopyMode. A null model or an InvalidParameterViewModel on either
        /// side ends with a failure status. An unset (default) mode on either side gives Undefined
        /// without touching the source or the target.
        /// </summary>
        private ParameterCopyResult WriteParameterToTarget(ParameterViewModel parameter)
        {
            if (default(CopyParametersMode) == this.SourceCopyMode || default(CopyParametersMode) == this.TargetCopyMode)
            {
                this.Logger.Warn($"Copy mode {this.SourceCopyMode} to Copy mode {this.TargetCopyMode}");
                return new ParameterCopyResult(parameter, ParameterWriteStatus.Undefined, true);
            }

            try
            {
                ParameterViewModel resultModel = null;
                //get result from source
                if (CopyParametersMode.ActiveValue == this.SourceCopyMode)
                {
                    resultModel = (ParameterViewModel)this.ParameterSource.GetParameterViewModel(parameter.Group, parameter.Index);
                    if (resultModel == null || resultModel is InvalidParameterViewModel)
                    {
                        // The ternary tells apart a model that exists but is invalid
                        // (InvalidParameter) from no model at all (SourceNotFound).
                        var result = resultModel is InvalidParameterViewModel ? ParameterWriteStatus.InvalidParameter : ParameterWriteStatus.SourceNotFound;
                        var msg = string.Concat(this.ParameterSource.DriveProperties.Name, "(", this.ParameterSource.DriveProperties.Address);
                        this.Logger.Warn($"invalid parameter group={parameter.Group},index={parameter.Index} on drive {msg}");

                        return new ParameterCopyResult(parameter, result, true);
                    }
                }
                else
                {
                    resultModel = (ParameterViewModel)this.UserSetViewModel.UserSetViewModel.GetUserSetParameterViewModel(parameter.Group, parameter.Index, this.SourceParameterSetId);
                    if (resultModel == null || resultModel is InvalidParameterViewModel)
                    {
                        var result = resultModel is InvalidParameterViewModel ? ParameterWriteStatus.InvalidParameter : ParameterWriteStatus.SourceNotFound;
                        this.Logger.Warn($"invalid parameter group={parameter.Group},index={parameter.Index} on userset{this.SourceParameterSetId}");

                        return new ParameterCopyResult(parameter, result, true);
                    }
                }

                ParameterViewModel tempTargetModel = null;
                // For a drive target, the value is written by assigning ValueAsObject on the model
                // fetched from the same ParameterSource.
                if (CopyParametersMode.ActiveValue == this.TargetCopyMode)
                {
                    tempTargetModel =
                        (ParameterViewModel)this.ParameterSource.GetParameterViewModel(parameter.Group, parameter.Index);
                    if (tempTargetModel == null || tempTargetModel is InvalidParameterViewModel)
                    {
                        var msg = string.Concat(this.ParameterSource.DriveProperties.Name, "(", this.ParameterSource.DriveProperties.Address);
                        this.Logger.Warn($"Failed to write parameter group:{parameter.Group} index:{parameter.Index} to drive {msg}");
                        return new ParameterCopyResult(parameter, ParameterWriteStatus.WriteFailed, true);
                    }

                    tempTargetModel.ValueAsObject = resultModel.ValueAsObject;
                }
                else
                {
                    //copy parameter to userset
                    tempTargetModel =
                        (ParameterViewModel)this.UserSetViewModel.UserSetViewModel.GetUserSetParameterViewModel(parameter.Group, parameter.Index, this.TargetParameterSetId);
                    if (tempTargetModel == null || tempTargetModel is InvalidParameterViewModel)
                    {
                        var result = tempTargetModel is InvalidParameterViewModel ? ParameterWriteStatus.InvalidParameter : ParameterWriteStatus.TargetNotFound;
                        this.Logger.Warn($"Failed to write parameter to userset group:{parameter.Group} " +
                                           $"index:{parameter.Index},usersetId:{this.TargetParameterSetId}");
                        return new ParameterCopyResult(parameter, result, true);
                    }

                    // A false return from the user-set setter is reported as WriteFailed, which
                    // makes the parameter eligible for retry.
                    if (!this.UserSetViewModel.UserSetViewModel.SetUserSetParameterViewModel(parameter.Group, parameter.Index,
                        this.TargetParameterSetId, resultModel))
                    {
                        this.Logger.Warn($"Failed to write parameter to userset group:{parameter.Group} " +
                                           $"index:{parameter.Index},usersetId:{this.TargetParameterSetId}");
                        return new ParameterCopyResult(parameter, ParameterWriteStatus.WriteFailed, true);
                    }
                }

                //write parameter to target successfully
                return new ParameterCopyResult(parameter, ParameterWriteStatus.Ok, false);
            }
            catch (Exception ex)
            {
                this.Logger.Warn($"Failed to write parameter group:{parameter.Group} " +
                                   $"index:{parameter.Index} usersetId:{this.SourceParameterSetId},message:{ex.Message}");
                //return it to main,
                return new ParameterCopyResult(parameter, ParameterWriteStatus.Undefined, true);
            }
        }

        /// <summary>
        /// Runs before a retry pass into a user set. For each distinct Group value among the
        /// pending parameters, skipping negative ones, it clears that group in the target set and
        /// loads it again.
        /// </summary>
        private void Write(int targetParameterSetId)
        {
            var parameterIndexes = this.ParametersToBeWritten.Select(q => q.Group).Distinct();
            foreach (var parameterIndex in parameterIndexes)
            {
                if (parameterIndex >= 0)
                {
                    this.UserSetViewModel.UserSetViewModel.ClearParameters(parameterIndex, targetParameterSetId);
                    this.UserSetViewModel.UserSetViewModel.LoadParameters(parameterIndex, targetParameterSetId);
                }
            }
        }

        private void OnTimerEvent(object sender, ElapsedEventArgs e)
        {
            // Rejects ticks from any timer other than the current one, including ticks that were
            // already queued when DisableLocalTimer replaced or cleared it.
            if ((sender as Timer) != this._CheckTimer)
            {
                return;
            }

            if (this._Disposed || !this.TryEnterWriteToDrive())
            {
                return;
            }

            this.CheckResultAndWriteToDrive();
        }

        /// <summary>
        /// Subscribed to both the user-set view model's SourceConnectionChanged and the drive
        /// source's ConnectionChanged. Events of any other type, and null args, are ignored, so
        /// only a change in connected status triggers an early retry.
        /// </summary>
        private void ChangeCopyParametersConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            if (this._Disposed)
            {
                return;
            }

            //only retry when a connection has been established
            if (e == null || e.EventType != ConnectionEventType.ConnectedStatusChanged)
            {
                return;
            }

            if (!this.TryEnterWriteToDrive())
            {
                return;
            }

            this.CheckResultAndWriteToDrive();
        }

        /// <summary>
        /// Called only after TryEnterWriteToDrive has set IsSyncing. The timer and both event
        /// subscriptions are torn down first, so a pass that still has failures re-arms them from
        /// scratch.
        /// </summary>
        private void CheckResultAndWriteToDrive()
        {
            lock (this._SyncLock)
            {
                // Clean up, the next write registers again if it is still needed
                this.DisableLocalTimer();
                this.UserSetViewModel.UserSetViewModel.SourceConnectionChanged -= this.ChangeCopyParametersConnectionChanged;
                this.ParameterSource.ConnectionChanged -= this.ChangeCopyParametersConnectionChanged;

                if (this.ParametersToBeWritten.Count > 0 && !this.IsLastRetry && !this.Cancel)
                {
                    if (CopyParametersMode.UserSet == this.TargetCopyMode)
                    {
                        this.Write(this.TargetParameterSetId);
                    }

                    this.WriteParametersToDrive();
                }
            }
        }

        /// <summary>
        /// Only user-set targets need edit mode; drive targets leave the reload flags and polling
        /// unchanged.
        /// </summary>
        private void SetWriteMode()
        {
            if (CopyParametersMode.UserSet == this.TargetCopyMode)
            {
                // Put user set into edit mode
                this.UserSetViewModel.UserSetViewModel.SupressReloadMessage(true, this.TargetParameterSetId);
                this.virtualUserSetsManager.UserSetServer.StopPollingItems();
            }
        }

        private void ResetWriteMode()
        {
            if (CopyParametersMode.UserSet == this.TargetCopyMode)
            {
                // Leave edit mode of the user set
                this.UserSetViewModel.UserSetViewModel.SupressReloadMessage(false, this.TargetParameterSetId);
                this.virtualUserSetsManager.UserSetServer.ResumePollingItems();
            }
        }

        /// <summary>
        /// The unlocked check is a cheap early exit; the locked re-check keeps two threads (the
        /// timer and a connection event) from both claiming the flag.
        /// </summary>
        private bool TryEnterWriteToDrive()
        {
            if (this.IsSyncing)
            {
                Logger.Debug("Upload on local timer");
                return false;
            }

            lock (this._SyncLock)
            {
                // MainMCU2 is triggering this multiple times.
                if (this.IsSyncing)
                {
                    Logger.Debug("Upload on local timer");
                    return false;
                }

                this.IsSyncing = true;
            }

            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Sets Cancel before cleanup so that a pass that has not yet checked its guard stops, and
        /// sets _Disposed last. After that, CopyParameters and both retry triggers return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._Disposed)
            {
                return;
            }

            // indicates that subtasks should be aborted
            this.Cancel = true;
            if (disposing)
            {
                // clean up generic timer
                this.DisableLocalTimer();

                // dispose managed resources
                if (this.ParameterSource != null)
                {
                    // Unsubscribing drops the handler from the drive source, so after disposal
                    // connection changes no longer reach this instance.
                    this.ParameterSource.ConnectionChanged -= this.ChangeCopyParametersConnectionChanged;
                }

                this.ParameterSource = null;

                if (this.UserSetViewModel?.UserSetViewModel != null)
                {
                    this.UserSetViewModel.UserSetViewModel.SourceConnectionChanged -= this.ChangeCopyParametersConnectionChanged;
                }

                this.UserSetViewModel = null;
            }

            this._Disposed = true;
        }
        #endregion
    }
}
