/*
 * Static adapters that take untyped object arguments, cast each to the concrete WPF, framework,
 * undo/redo, messaging, drive-settings or program type, and forward to exactly one member or
 * library call. Callers in the view model can therefore hold hosts, messages, settings, workers
 * and managers as plain object references and still reach their members through these methods. The
 * methods keep no state and need no call order among themselves. A cast to the wrong type throws
 * InvalidCastException. A null reference passes through the cast and then fails with
 * NullReferenceException when the member is accessed, except where noted below.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Controls.Messages;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Utils;
using Ionic.Zip;

using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        internal static void SetHelperDiagramHost(object helper, object host)
        {
            ((DiagramHostHelper)helper).SetHost((DiagramHost)host);
        }

        internal static void UpdateHostElementInspector(object host)
        {
            ((DiagramHost)host).UpdateElementInspector();
        }

        /// <summary>
        /// A null state passes the reference cast unchanged and reaches the setter, so it can be
        /// used to clear the base state; whether the host accepts null depends on its setter.
        /// </summary>
        internal static void SetHostBaseProgramSequenceState(object host, object state)
        {
            ((SequenceHost)host).BaseProgramSequenceState = (SequenceStateElement)state;
        }

        internal static object FindElementResource(object element, object key)
        {
            return ((FrameworkElement)element).FindResource(key);
        }

        /// <summary>
        /// The cast requires a SolidColorBrush or a subclass of it, so any other Brush, such as a
        /// gradient brush, throws InvalidCastException here.
        /// </summary>
        internal static void SetHostOnlineModeBackgroundBrush(object host, object brush)
        {
            ((BaseHost)host).OnlineModeBackgroundBrush = (SolidColorBrush)brush;
        }

        internal static void SetHostActiveSequenceState(object host, object state)
        {
            ((SequenceHost)host).ActiveSequenceState = (SequenceStateElement)state;
        }

        internal static void ClearHostDeleteGestures(object host)
        {
            ((BaseHost)host).ClearInputGesturesFromDeleteCommand();
        }

        internal static void AddHostDeleteGestures(object host)
        {
            ((BaseHost)host).AddInputGesturesToDeleteCommand();
        }

        /// <summary>
        /// The handler must already be an EventHandler instance. A delegate of another type with
        /// the same signature, such as Action&lt;object, EventArgs&gt;, fails the cast because
        /// delegate types do not convert to each other.
        /// </summary>
        internal static void AddUndoStateSavedHandler(object manager, object handler)
        {
            ((IUndoRedoManager)manager).UndoStateSaved += (EventHandler)handler;
        }

        internal static void AddUndoneHandler(object manager, object handler)
        {
            ((IUndoRedoManager)manager).Undone += (EventHandler)handler;
        }

        internal static void AddRedoneHandler(object manager, object handler)
        {
            ((IUndoRedoManager)manager).Redone += (EventHandler)handler;
        }

        internal static int PeekRedoSequenceStateOrder(object manager)
        {
            return ((IUndoRedoManager)manager).PeekSequenceStateOrderFromRedoStack();
        }

        /// <summary>
        /// This cast needs exactly List&lt;SequenceStateElement&gt;. An array or another collection
        /// of the same elements throws InvalidCastException.
        /// </summary>
        internal static int GetSequenceStateCount(object states)
        {
            return ((List<SequenceStateElement>)states).Count;
        }

        internal static void RedoManagerState(object manager)
        {
            ((IUndoRedoManager)manager).RedoState();
        }

        internal static int GetHostChannel(object host)
        {
            return ((BaseHost)host).Channel;
        }

        internal static int GetHostDriveNode(object host)
        {
            return ((BaseHost)host).DriveNode;
        }

        internal static int PeekUndoSequenceStateOrder(object manager)
        {
            return ((IUndoRedoManager)manager).PeekSequenceStateOrderFromUndoStack();
        }

        internal static void UndoManagerState(object manager)
        {
            ((IUndoRedoManager)manager).UndoState();
        }

        internal static object GetWritingLockAccessibility(object message)
        {
            return ((DriveWritingLockMessage)message).Accessibility;
        }

        internal static void RunInUiThread(object action, DispatcherPriority priority)
        {
            // The priority is passed through unchanged, so the caller controls how the action is
            // ordered against other queued UI work.
            ThreadUtil.ExecuteInUiThread((Action)action, priority);
        }

        internal static object GetConnectedDriveName(object message)
        {
            return ((DriveConnectedMessage)message).DriveName;
        }

        /// <summary>
        /// A null drive name passes the string cast and is stored as null.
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

        internal static bool GetConnectedIsDemo(object message)
        {
            return ((DriveConnectedMessage)message).IsDemo;
        }

        internal static uint GetConnectedApEngineVersion(object message)
        {
            return ((DriveConnectedMessage)message).ApEngineVersion;
        }

        /// <summary>
        /// The engine version is stored on DriveSettings as a uint, while
        /// SetMetadataApEngineVersion takes a string for ProgramMetadata, so each target needs the
        /// matching form.
        /// </summary>
        internal static void SetSettingsApEngineVersion(object settings, uint value)
        {
            ((DriveSettings)settings).EngineVersion = value;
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

        internal static void SetMetadataDriveProperties(object metadata, object properties)
        {
            ((ProgramMetadata)metadata).DriveProperties = (DriveProperties)properties;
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

        internal static object GetCurrentAssembly()
        {
            // This is the assembly that contains MainViewModel, which is not necessarily the
            // process entry assembly.
            return Assembly.GetExecutingAssembly();
        }

        internal static object GetAssemblyLocation(object assembly)
        {
            return ((Assembly)assembly).Location;
        }

        internal static object GetParentDirectory(object path)
        {
            // Path.GetDirectoryName strips the last segment, so "C:\app\bin\x.dll" gives
            // "C:\app\bin". It returns null for a root such as "C:\" and for a null path.
            return Path.GetDirectoryName((string)path);
        }

        internal static object CombinePaths(object first, object second)
        {
            // Path.Combine throws ArgumentNullException if either part is null. If the second part
            // is rooted, the first part is discarded and the second is returned as is.
            return Path.Combine((string)first, (string)second);
        }

        internal static bool DoesFileExist(object path)
        {
            // File.Exists returns false rather than throwing for a null or malformed path, a
            // directory, or a file the process lacks permission to read.
            return File.Exists((string)path);
        }

        internal static void UpdateElementLayout(object element)
        {
            ((UIElement)element).UpdateLayout();
        }

        internal static void ExecuteBlockFileImport(object command, object parameter)
        {
            ((AsyncCommandWithParameterAndResult<byte[], BlockFileImportResult>)command).Execute(parameter);
        }

        internal static int GetUShortListCount(object list)
        {
            return ((List<ushort>)list).Count;
        }

        internal static void LogWarning(object logger, object message)
        {
            ((ICustomLogger)logger).Warn((string)message);
        }

        internal static object GetUShortBytes(ushort value)
        {
            // BitConverter.GetBytes returns two bytes in the machine's byte order. On a
            // little-endian machine, 0x1234 yields { 0x34, 0x12 }.
            return BitConverter.GetBytes(value);
        }

        internal static object GetMonitorModuleInstance()
        {
            return InstanceContainer.MonitorModuleInstance;
        }

        internal static bool GetIsMonitorRunning(object monitor)
        {
            return ((IMonitorModuleInstance)monitor).IsMonitorRunning;
        }

        internal static void CloseHostLabels(object host)
        {
            ((DiagramHost)host).CloseAllLabels();
        }

        internal static int GetBinarySizeInBytes(object generator)
        {
            return ((ProgramBinaryGenerator)generator).SizeInBytes;
        }

        internal static bool GetStartBackgroundWorker(object message)
        {
            return ((ValueUpdatesMessage)message).StartBackgroundWorker;
        }

        internal static bool GetIsWorkerBusy(object worker)
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is busy, and this
            // property reports that state.
            return ((BackgroundWorker)worker).IsBusy;
        }

        internal static bool GetIsElementLoaded(object element)
        {
            return ((FrameworkElement)element).IsLoaded;
        }

        internal static void StartWorker(object worker)
        {
            ((BackgroundWorker)worker).RunWorkerAsync();
        }

        internal static void CancelWorker(object worker)
        {
            ((BackgroundWorker)worker).CancelAsync();
        }

        internal static void InvokeOnDispatcher(object dispatcher, object action)
        {
            ((Dispatcher)dispatcher).Invoke((Action)action);
        }

        internal static bool GetIsCancellationPending(object worker)
        {
            return ((BackgroundWorker)worker).CancellationPending;
        }

        internal static void SetCancel(object eventArgs, bool cancel)
        {
            ((CancelEventArgs)eventArgs).Cancel = cancel;
        }

        internal static void SleepFor(int milliseconds)
        {
            // Thread.Sleep blocks the calling thread. A value of 0 gives up the rest of the time
            // slice, -1 waits forever, and any other negative value throws
            // ArgumentOutOfRangeException.
            Thread.Sleep(milliseconds);
        }

        internal static void SetSequenceStateActive(object state, bool isActive)
        {
            ((SequenceStateElement)state).IsActive = isActive;
        }

        internal static uint GetBlockExecutionId(object block)
        {
            return ((BlockElement)block).ExecutionId;
        }

        internal static object GetPlaceholderIoElement(object placeholder)
        {
            return ((BlockIoPlaceholder)placeholder).IoElement;
        }

        internal static int GetValueListCount(object values)
        {
            // The list may contain null entries, which are still counted, so for example { 1.0,
            // null } gives 2.
            return ((List<double?>)values).Count;
        }

        internal static int GetValueDictionaryCount(object values)
        {
            // This counts the keys only, not the values in the lists those keys hold.
            return ((Dictionary<uint, List<double?>>)values).Count;
        }

        internal static object GetBlockOutputPlaceholder(object block)
        {
            return ((BlockElement)block).OutputPlaceholder;
        }

        internal static object GetSelectionRequestSender(object message)
        {
            return ((ParameterSelectionRequestMessage)message).Sender;
        }

        internal static Type GetIoValueType(object ioElement)
        {
            // This returns a Type rather than object so the result can go straight into
            // AreTypesEqual without another cast.
            return ((BaseIoElement)ioElement).ValueType;
        }

        internal static object GetFormattedParameterAddress(object message)
        {
            return ((ParameterSelectionRequestMessage)message).FormattedParameterAddress;
        }

        internal static bool TextStartsWith(object text, object prefix)
        {
            // The single-argument StartsWith compares using the current culture, so the result can
            // depend on culture rules.
            return ((string)text).StartsWith((string)prefix);
        }

        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            // String.Replace swaps every ordinal occurrence, so "1.2.3" with "." to ":" gives
            // "1:2:3". An empty oldValue throws ArgumentException, and a null newValue removes the
            // matches.
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        internal static bool AreTypesEqual(Type first, Type second)
        {
            // Type equality here compares runtime type identity, so a derived type is not equal to
            // its base type. Two null arguments compare equal.
            return first == second;
        }

        internal static object GetSelectedParameter(object message)
        {
            return ((DriveParameterSelectedMessage)message).Parameter;
        }

        internal static DriveParameterType GetSelectedParameterType(object message)
        {
            return ((DriveParameterSelectedMessage)message).Type;
        }

        internal static int GetParameterGroup(object parameter)
        {
            return ((ParameterDTO)parameter).Group;
        }

        internal static int GetParameterIndex(object parameter)
        {
            return ((ParameterDTO)parameter).Index;
        }

        internal static object GetParameterName(object parameter)
        {
            return ((ParameterDTO)parameter).Name;
        }

        internal static object GetZipEntryFileName(object entry)
        {
            return ((ZipEntry)entry).FileName;
        }

        internal static int GetManagerUndoStackCount(object manager)
        {
            // Together with GetManagerRedoStackCount, this reports how many states remain on each
            // stack, which shows whether an undo or redo step is available.
            return ((IUndoRedoManager)manager).GetUndoStackCount();
        }

        internal static int GetManagerRedoStackCount(object manager)
        {
            return ((IUndoRedoManager)manager).GetRedoStackCount();
        }
    }
}
