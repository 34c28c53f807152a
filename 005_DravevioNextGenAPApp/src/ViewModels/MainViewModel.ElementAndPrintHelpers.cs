/*
 * Gives the rest of MainViewModel static access, through parameters typed as object, to WPF
 * elements, drive settings, messages, undo/redo managers, background workers and file-system
 * calls. Most helpers cast their arguments to one concrete type and then do one thing: read a
 * property, set a property, subscribe an event or call a method. The result comes back boxed as
 * object or as a primitive. No helper keeps state of its own; any state lives in the objects
 * passed in. A wrong runtime type raises InvalidCastException at the cast, and a null instance
 * passes a reference cast but then fails with NullReferenceException on the member access.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Dravevio.NextGenAP.App.Models;
using Dravevio.NextGenAP.App.ViewModels.Printing;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Elements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Messages;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Messages.Parameters;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Controls.Printing;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Controls.Utils;
using Dravevio.NextGenAP.Controls.Views;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.BlockLibrary;
using Dravevio.NextGenAP.Core.Commands;
using Dravevio.NextGenAP.Core.DialogAbstractions;
using Dravevio.NextGenAP.Core.Dialogs;
using Dravevio.NextGenAP.Core.DialogServices;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.Menu;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Resources;
using Dravevio.NextGenAP.Core.Settings;
using Core.Lib;
using Core.Lib.Interface;
using Core.Out;
using Core.Out.IO;
using Core.Utils;
using global::Resources;
using Microsoft.Practices.Prism.Mvvm;
using CancelEventArgs = System.ComponentModel.CancelEventArgs;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Helpers
        /// <summary>
        /// Casts the boxed result to BlockFileImportResult before assigning, so a result of any
        /// other type throws InvalidCastException and the flag is left unset.
        /// </summary>
        internal static void SetImportResultSequenceProgrammingSupported(object result, bool value)
        {
            ((BlockFileImportResult)result).SequenceProgrammingSupported = value;
        }

        /// <summary>
        /// Reads BlocksLoaded straight off the settings object; a null settings argument throws
        /// NullReferenceException rather than returning false.
        /// </summary>
        internal static bool GetBlocksLoaded(object settings)
        {
            return ((DriveSettings)settings).BlocksLoaded;
        }

        /// <summary>
        /// Returns the element that the GroupedElementViewModel wraps, not the view model itself.
        /// </summary>
        internal static object GetGroupedElement(object groupedElement)
        {
            return ((GroupedElementViewModel)groupedElement).Element;
        }

        /// <summary>
        /// Both casts run before the call, so an io object of the wrong type throws before the
        /// output element is asked. The validity decision itself rests entirely with the output
        /// element.
        /// </summary>
        internal static bool IsValidForBlockOutput(object outputElement, object ioElement)
        {
            return ((BaseDiagramOutputElement)outputElement).IsValidForBlockOutput((BaseIoElement)ioElement);
        }

        /// <summary>
        /// VisualTreeHelper.HitTest returns the topmost hit at a point given in the visual's own
        /// coordinate space, or null when nothing is hit. That null must be handled before calling
        /// GetVisualHit, which would throw on it.
        /// </summary>
        internal static object HitTest(object visual, System.Windows.Point point)
        {
            return VisualTreeHelper.HitTest((Visual)visual, point);
        }

        internal static object GetVisualHit(object hitTestResult)
        {
            return ((HitTestResult)hitTestResult).VisualHit;
        }

        /// <summary>
        /// DataContext is inherited down the element tree, so this returns the nearest value that
        /// was set, which may come from an ancestor rather than from the element itself.
        /// </summary>
        internal static object GetDataContext(object element)
        {
            return ((FrameworkElement)element).DataContext;
        }

        /// <summary>
        /// GetEnumeratorOf, MoveNext and GetCurrent together walk a sequence. MoveNext must return
        /// true before GetCurrent is read, and once it returns false the current value is no longer
        /// valid. Changing the underlying collection during the walk makes many collection
        /// enumerators throw on the next MoveNext.
        /// </summary>
        internal static object GetEnumeratorOf(object enumerable)
        {
            return ((System.Collections.IEnumerable)enumerable).GetEnumerator();
        }

        internal static object GetCurrent(object enumerator)
        {
            return ((System.Collections.IEnumerator)enumerator).Current;
        }

        /// <summary>
        /// object.Equals returns true when both arguments are null and false when exactly one is.
        /// Otherwise it defers to first.Equals(second), so separately boxed values compare by
        /// value: two boxed 5s give true although they are different objects.
        /// </summary>
        internal static bool AreEqual(object first, object second)
        {
            return object.Equals(first, second);
        }

        internal static bool MoveNext(object enumerator)
        {
            return ((System.Collections.IEnumerator)enumerator).MoveNext();
        }

        /// <summary>
        /// The state is cast to string, so only a string snapshot is accepted. The order and
        /// channel are passed through unchanged alongside it.
        /// </summary>
        internal static void SaveStateToUndoStack(object undoRedoManager, object state, int sequenceStateOrder, int channel)
        {
            ((IUndoRedoManager)undoRedoManager).SaveStateToUndoStack((string)state, sequenceStateOrder, channel);
        }

        internal static bool GetMessageIsMaximized(object message)
        {
            return ((IsMaximizedChangedMessage)message).IsMaximized;
        }

        internal static object GetActiveSequenceState(object sequenceHost)
        {
            return ((SequenceHost)sequenceHost).ActiveSequenceState;
        }

        internal static bool GetHostIsMaximized(object host)
        {
            return ((BaseHost)host).IsMaximized;
        }

        internal static void SetHostIsMaximized(object host, bool value)
        {
            ((BaseHost)host).IsMaximized = value;
        }

        internal static object GetSelectedSequenceStateToDelete(object message)
        {
            return ((DeleteSequenceStateRequestMessage)message).SelectedSequenceState;
        }

        internal static object GetPrintHostCopy(object diagramHost)
        {
            return ((DiagramHost)diagramHost).GetPrintHostCopy();
        }

        internal static object GetChildren(object panel)
        {
            return ((Panel)panel).Children;
        }

        /// <summary>
        /// UIElementCollection.Add returns the index of the new child, for example 3 when the panel
        /// already held three children. Adding an element that already has a parent throws
        /// InvalidOperationException.
        /// </summary>
        internal static int AddChild(object children, object element)
        {
            return ((UIElementCollection)children).Add((UIElement)element);
        }

        /// <summary>
        /// The action must be a plain Action; a delegate of another type, such as
        /// Action&lt;object&gt;, throws InvalidCastException, while a null action passes the cast
        /// and is stored as null.
        /// </summary>
        internal static void SetRefreshPrintPreviewAction(object printSettings, object action)
        {
            ((PrintSettingsViewModel)printSettings).RefreshPrintPreviewAction = (Action)action;
        }

        internal static void SetDataContext(object element, object dataContext)
        {
            ((FrameworkElement)element).DataContext = dataContext;
        }

        internal static PrintingScale GetSelectedScale(object printSettings)
        {
            return ((PrintSettingsViewModel)printSettings).SelectedScale;
        }

        /// <summary>
        /// AutomationPeer.GetPattern returns null when the peer does not support the requested
        /// pattern. Check the result before handing it to InvokeProvider, whose Invoke call would
        /// otherwise throw NullReferenceException.
        /// </summary>
        internal static object GetPattern(object peer, PatternInterface patternInterface)
        {
            return ((AutomationPeer)peer).GetPattern(patternInterface);
        }

        /// <summary>
        /// IInvokeProvider.Invoke triggers the control's default action through UI Automation, for
        /// a button its click, without any simulated mouse input.
        /// </summary>
        internal static void InvokeProvider(object provider)
        {
            ((IInvokeProvider)provider).Invoke();
        }

        internal static void SetStateSequenceHost(object sequenceState, object sequenceHost)
        {
            ((SequenceStateElement)sequenceState).SequenceHost = (SequenceHost)sequenceHost;
        }

        internal static void SetOrder(object element, int order)
        {
            ((BaseElement)element).Order = order;
        }

        /// <summary>
        /// Obtains the helper from DiagramHostHelper's static Resolve; SetHelperHost then binds
        /// that helper to a particular DiagramHost.
        /// </summary>
        internal static object ResolveDiagramHostHelper()
        {
            return DiagramHostHelper.Resolve();
        }

        internal static void SetHelperHost(object helper, object diagramHost)
        {
            ((DiagramHostHelper)helper).SetHost((DiagramHost)diagramHost);
        }

        internal static void UpdateElementInspector(object diagramHost)
        {
            ((DiagramHost)diagramHost).UpdateElementInspector();
        }

        internal static void SetBaseProgramSequenceState(object sequenceHost, object sequenceState)
        {
            ((SequenceHost)sequenceHost).BaseProgramSequenceState = (SequenceStateElement)sequenceState;
        }

        /// <summary>
        /// FrameworkElement.FindResource searches the element, then its ancestors, then application
        /// and theme resources. It throws ResourceReferenceKeyNotFoundException when the key is
        /// absent instead of returning null.
        /// </summary>
        internal static object FindResource(object element, object resourceKey)
        {
            return ((FrameworkElement)element).FindResource(resourceKey);
        }

        /// <summary>
        /// The brush must be a SolidColorBrush; a gradient or image brush throws
        /// InvalidCastException even though it is a Brush.
        /// </summary>
        internal static void SetOnlineModeBackgroundBrush(object host, object brush)
        {
            ((BaseHost)host).OnlineModeBackgroundBrush = (SolidColorBrush)brush;
        }

        internal static void SetActiveSequenceState(object sequenceHost, object sequenceState)
        {
            ((SequenceHost)sequenceHost).ActiveSequenceState = (SequenceStateElement)sequenceState;
        }

        internal static void ClearInputGesturesFromDeleteCommand(object host)
        {
            ((BaseHost)host).ClearInputGesturesFromDeleteCommand();
        }

        internal static void AddInputGesturesToDeleteCommand(object host)
        {
            ((BaseHost)host).AddInputGesturesToDeleteCommand();
        }

        /// <summary>
        /// Each call adds one more subscription and none of these helpers removes any. Calling it
        /// twice with the same handler makes that handler run twice per event; the same holds for
        /// the Undone and Redone helpers below.
        /// </summary>
        internal static void AddUndoStateSavedHandler(object undoRedoManager, object handler)
        {
            ((IUndoRedoManager)undoRedoManager).UndoStateSaved += (EventHandler)handler;
        }

        internal static void AddUndoneHandler(object undoRedoManager, object handler)
        {
            ((IUndoRedoManager)undoRedoManager).Undone += (EventHandler)handler;
        }

        internal static void AddRedoneHandler(object undoRedoManager, object handler)
        {
            ((IUndoRedoManager)undoRedoManager).Redone += (EventHandler)handler;
        }

        /// <summary>
        /// Forwards to the manager's peek and returns its int as-is, with no range check here.
        /// </summary>
        internal static int PeekSequenceStateOrderFromRedoStack(object undoRedoManager)
        {
            return ((IUndoRedoManager)undoRedoManager).PeekSequenceStateOrderFromRedoStack();
        }

        /// <summary>
        /// The cast requires exactly List&lt;SequenceStateElement&gt;; an array or another IList
        /// holding the same elements throws InvalidCastException.
        /// </summary>
        internal static int GetSequenceStateCount(object sequenceStates)
        {
            return ((List<SequenceStateElement>)sequenceStates).Count;
        }

        internal static void RedoState(object undoRedoManager)
        {
            ((IUndoRedoManager)undoRedoManager).RedoState();
        }

        internal static int GetHostChannel(object host)
        {
            return ((BaseHost)host).Channel;
        }

        internal static int GetHostDriveNode(object host)
        {
            return ((BaseHost)host).DriveNode;
        }

        internal static int PeekSequenceStateOrderFromUndoStack(object undoRedoManager)
        {
            return ((IUndoRedoManager)undoRedoManager).PeekSequenceStateOrderFromUndoStack();
        }

        internal static void UndoState(object undoRedoManager)
        {
            ((IUndoRedoManager)undoRedoManager).UndoState();
        }

        internal static object GetAccessibility(object message)
        {
            return ((DriveWritingLockMessage)message).Accessibility;
        }

        /// <summary>
        /// The action is cast to a plain Action, then handed to ThreadUtil together with the
        /// caller's dispatcher priority.
        /// </summary>
        internal static void ExecuteInUiThread(object action, DispatcherPriority priority)
        {
            global::Core.Utils.ThreadUtil.ExecuteInUiThread((Action)action, priority);
        }

        internal static object GetConnectedDriveName(object message)
        {
            return ((DriveConnectedMessage)message).DriveName;
        }

        /// <summary>
        /// A null name passes the string cast and is stored as null, while any non-string object
        /// throws InvalidCastException.
        /// </summary>
        internal static void SetSettingsDriveName(object settings, object driveName)
        {
            ((DriveSettings)settings).DriveName = (string)driveName;
        }

        internal static void SetSettingsChannel(object settings, int value)
        {
            ((DriveSettings)settings).Channel = value;
        }

        internal static void SetSettingsDriveNode(object settings, int value)
        {
            ((DriveSettings)settings).DriveNode = value;
        }

        internal static void SetSettingsIsConnected(object settings, bool value)
        {
            ((DriveSettings)settings).IsConnected = value;
        }

        internal static bool GetIsDemo(object message)
        {
            return ((DriveConnectedMessage)message).IsDemo;
        }

        /// <summary>
        /// The connected message carries the engine version as a uint, which
        /// SetSettingsApEngineVersion stores unchanged. SetMetadataApEngineVersion takes a string,
        /// so the settings and metadata version fields differ in type.
        /// </summary>
        internal static uint GetConnectedApEngineVersion(object message)
        {
            return ((DriveConnectedMessage)message).ApEngineVersion;
        }

        internal static void SetSettingsApEngineVersion(object settings, uint value)
        {
            ((DriveSettings)settings).ApEngineVersion = value;
        }

        internal static void SetSettingsBlockLibVersion(object settings, uint value)
        {
            ((DriveSettings)settings).BlockLibVersion = value;
        }

        internal static void SetHostChannel(object host, int channel)
        {
            ((BaseHost)host).Channel = channel;
        }

        internal static void SetHostDriveNode(object host, int driveNode)
        {
            ((BaseHost)host).DriveNode = driveNode;
        }

        internal static object GetConnectedDriveProperties(object message)
        {
            return ((DriveConnectedMessage)message).DriveProperties;
        }

        internal static void SetMetadataDriveProperties(object metadata, object driveProperties)
        {
            ((ProgramMetadata)metadata).DriveProperties = (global::Core.Lib.BaseClass.DriveProperties)driveProperties;
        }

        internal static void SetMetadataApEngineVersion(object metadata, object version)
        {
            ((ProgramMetadata)metadata).APEngineVersion = (string)version;
        }

        internal static void SetMetadataApLibraryVersion(object metadata, object version)
        {
            ((ProgramMetadata)metadata).APLibraryVersion = (string)version;
        }

        internal static void SetMetadataVersion(object metadata, object version)
        {
            ((ProgramMetadata)metadata).Version = (string)version;
        }

        internal static void SetMetadataIsDemoMode(object metadata, bool value)
        {
            ((ProgramMetadata)metadata).IsDemoMode = value;
        }

        /// <summary>
        /// Assembly.GetExecutingAssembly returns the assembly that contains this code. Chained with
        /// GetAssemblyLocation and GetDirectoryName it gives that assembly's folder, for example
        /// C:\App\Main.dll gives C:\App.
        /// </summary>
        internal static object GetExecutingAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        internal static object GetAssemblyLocation(object assembly)
        {
            return ((Assembly)assembly).Location;
        }

        /// <summary>
        /// Path.GetDirectoryName returns null for a null path or a root such as C:\, and
        /// CombinePath would then throw ArgumentNullException on that null.
        /// </summary>
        internal static object GetDirectoryName(object path)
        {
            return Path.GetDirectoryName((string)path);
        }

        /// <summary>
        /// Path.Combine returns the second path alone when it is absolute: C:\App with D:\x.bin
        /// gives D:\x.bin. Otherwise it joins the two with a separator, so C:\App with
        /// Blocks\lib.bin gives C:\App\Blocks\lib.bin.
        /// </summary>
        internal static object CombinePath(object first, object second)
        {
            return Path.Combine((string)first, (string)second);
        }

        /// <summary>
        /// File.Exists returns false rather than throwing for a null or malformed path, a directory
        /// or an unreadable location, so false does not prove the file is absent.
        /// </summary>
        internal static bool FileExists(object path)
        {
            return File.Exists((string)path);
        }

        /// <summary>
        /// UpdateLayout runs any pending measure and arrange passes synchronously, so sizes and
        /// positions read right afterwards are current.
        /// </summary>
        internal static void UpdateLayoutOf(object element)
        {
            ((UIElement)element).UpdateLayout();
        }

        /// <summary>
        /// The command must have exactly the byte[] parameter and BlockFileImportResult result type
        /// arguments. The parameter is passed on without a cast, so its type is checked by the
        /// command, not here.
        /// </summary>
        internal static void ExecuteImportCommand(object command, object parameter)
        {
            ((AsyncCommandWithParameterAndResult<byte[], BlockFileImportResult>)command).Execute(parameter);
        }

        /// <summary>
        /// Requires exactly List&lt;ushort&gt;; a List&lt;int&gt; or an array throws
        /// InvalidCastException. The same exact-type rule holds for GetValueListCount and
        /// GetValueDictionaryCount.
        /// </summary>
        internal static int GetUshortCount(object values)
        {
            return ((List<ushort>)values).Count;
        }

        internal static void LogWarning(object logger, object message)
        {
            ((ICustomLogger)logger).Warn((string)message);
        }

        /// <summary>
        /// BitConverter.GetBytes returns two bytes in the machine's byte order; on little-endian
        /// hardware 0x1234 gives {0x34, 0x12}, low byte first.
        /// </summary>
        internal static object GetBytes(ushort value)
        {
            return BitConverter.GetBytes(value);
        }

        internal static object GetMonitorModuleInstance()
        {
            return global::Core.Utils.InstanceContainer.MonitorModuleInstance;
        }

        internal static bool GetIsMonitorRunning(object monitorModule)
        {
            return ((IMonitorModuleInstance)monitorModule).IsMonitorRunning;
        }

        internal static void CloseAllLabels(object diagramHost)
        {
            ((DiagramHost)diagramHost).CloseAllLabels();
        }

        internal static int GetSizeInBytes(object generator)
        {
            return ((ProgramBinaryProvider.ProgramBinaryGenerator)generator).SizeInBytes;
        }

        internal static bool GetStartBackgroundWorker(object message)
        {
            return ((ValueUpdatesMessage)message).StartBackgroundWorker;
        }

        /// <summary>
        /// RunWorkerAsync throws InvalidOperationException while IsBusy is true, so this is the
        /// check to make before starting the worker again.
        /// </summary>
        internal static bool GetIsBusy(object worker)
        {
            return ((BackgroundWorker)worker).IsBusy;
        }

        internal static bool GetIsLoaded(object element)
        {
            return ((FrameworkElement)element).IsLoaded;
        }

        internal static void RunWorkerAsync(object worker)
        {
            ((BackgroundWorker)worker).RunWorkerAsync();
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending, and it throws InvalidOperationException when
        /// WorkerSupportsCancellation is false. The DoWork code must poll GetCancellationPending
        /// and call SetCancel for the run to end as cancelled.
        /// </summary>
        internal static void CancelWorkerAsync(object worker)
        {
            ((BackgroundWorker)worker).CancelAsync();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the action on the dispatcher's thread and blocks the caller until
        /// it finishes, so the UI thread must not be waiting on the caller at that moment.
        /// </summary>
        internal static void DispatcherInvoke(object dispatcher, object action)
        {
            ((Dispatcher)dispatcher).Invoke((Action)action);
        }

        internal static bool GetCancellationPending(object worker)
        {
            return ((BackgroundWorker)worker).CancellationPending;
        }

        /// <summary>
        /// CancelEventArgs here is the System.ComponentModel type from the alias above.
        /// DoWorkEventArgs derives from it, so a worker's DoWork arguments can be passed in.
        /// </summary>
        internal static void SetCancel(object eventArgs, bool cancel)
        {
            ((CancelEventArgs)eventArgs).Cancel = cancel;
        }

        /// <summary>
        /// Thread.Sleep blocks the calling thread; on the UI thread it freezes rendering and input
        /// for the full duration.
        /// </summary>
        internal static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        internal static void SetIsActive(object sequenceState, bool isActive)
        {
            ((SequenceStateElement)sequenceState).IsActive = isActive;
        }

        internal static uint GetExecutionId(object block)
        {
            return ((BlockElement)block).ExecutionId;
        }

        internal static object GetIoElement(object placeholder)
        {
            return ((BlockIoPlaceholder)placeholder).IoElement;
        }

        internal static int GetValueListCount(object values)
        {
            return ((List<double?>)values).Count;
        }

        internal static int GetValueDictionaryCount(object values)
        {
            return ((Dictionary<uint, List<double?>>)values).Count;
        }

        internal static object GetOutputPlaceholder(object block)
        {
            return ((BlockElement)block).OutputPlaceholder;
        }

        internal static object GetSelectionSender(object message)
        {
            return ((ParameterSelectionRequestMessage)message).Sender;
        }

        internal static Type GetValueType(object ioElement)
        {
            return ((BaseIoElement)ioElement).ValueType;
        }

        internal static object GetFormattedParameterAddress(object message)
        {
            return ((ParameterSelectionRequestMessage)message).FormattedParameterAddress;
        }

        /// <summary>
        /// StartsWith with a string argument compares using the current culture rather than
        /// ordinally, and it throws ArgumentNullException for a null prefix.
        /// </summary>
        internal static bool StartsWith(object text, object prefix)
        {
            return ((string)text).StartsWith((string)prefix);
        }

        /// <summary>
        /// string.Replace is ordinal and replaces every occurrence: "a.b.a" with "a" replaced by
        /// "x" gives "x.b.x". A null oldValue throws ArgumentNullException.
        /// </summary>
        internal static object Replace(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        /// <summary>
        /// Each loaded type has one Type object, so == is an identity check: typeof(double) matches
        /// only double, never double? or a derived type.
        /// </summary>
        internal static bool TypesEqual(Type first, Type second)
        {
            return first == second;
        }

        internal static object GetSelectedParameter(object message)
        {
            return ((DriveParameterSelectedMessage)message).Parameter;
        }
        #endregion
    }
}
