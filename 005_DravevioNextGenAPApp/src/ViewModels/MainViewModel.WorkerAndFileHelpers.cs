/*
 * Thin static adapters for MainViewModel: most take their arguments as object, cast them to the
 * concrete type the operation needs, and perform a single call, property read or assignment. They
 * cover background workers and disposal, WPF resources, cursors and item collections, sequence
 * hosts, binary program processing, block definition factories, zip archives, streams and strings,
 * import results and drive settings. The helpers keep no state of their own. Static members such
 * as Logger.Instance, UndoRedo.Instance and Application.Current are returned as they are. An
 * argument of the wrong type fails with InvalidCastException at the cast, and a null argument
 * whose member is then used fails with NullReferenceException.
 */
using Dravevio.NextGenAP.App.Models;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Io.ElementFactories;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Ionic.Zip;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        #region Helper methods

        /// <summary>
        /// When this is false, a later CancelAsync on the worker throws InvalidOperationException,
        /// so it has to be true before any cancel request is made.
        /// </summary>
        internal static void SetWorkerSupportsCancellation(object worker, bool value)
        {
            ((BackgroundWorker)worker).WorkerSupportsCancellation = value;
        }

        /// <summary>
        /// Event removal matches by delegate equality, so the handler must be the same delegate
        /// (same target and method) that was subscribed. Removing one that was never added leaves
        /// the event unchanged and raises no error.
        /// </summary>
        internal static void RemoveDoWorkHandler(object worker, object handler)
        {
            ((BackgroundWorker)worker).DoWork -= (DoWorkEventHandler)handler;
        }

        /// <summary>
        /// Same removal rule as RemoveDoWorkHandler, for the completion event. A handler of another
        /// delegate type fails at the cast rather than being ignored.
        /// </summary>
        internal static void RemoveRunWorkerCompletedHandler(object worker, object handler)
        {
            ((BackgroundWorker)worker).RunWorkerCompleted -= (RunWorkerCompletedEventHandler)handler;
        }

        /// <summary>
        /// Component.Dispose also raises the component's Disposed event, so its listeners run
        /// during this call. DisposeObject is the general form for any IDisposable.
        /// </summary>
        internal static void DisposeComponent(object component)
        {
            ((Component)component).Dispose();
        }

        /// <summary>
        /// The cast requires ViewModelBase. Other disposables go through DisposeObject or
        /// DisposeComponent.
        /// </summary>
        internal static void DisposeViewModel(object viewModel)
        {
            ((ViewModelBase)viewModel).Dispose();
        }

        internal static void CloseProgressReport(object viewModel)
        {
            ((ProgressViewModel)viewModel).CloseProgressReportDialog();
        }

        /// <summary>
        /// Typed to grouped view models of BaseDiagramOutputElement, while ClearGroupedElements
        /// takes the non-generic GroupedElementViewModel collection. Because the generic types
        /// differ, passing one collection to the other helper fails at the cast.
        /// </summary>
        internal static void ClearGroupedOutputElements(object collection)
        {
            ((Collection<GroupedElementViewModel<BaseDiagramOutputElement>>)collection).Clear();
        }

        /// <summary>
        /// A null state passes the reference cast and is assigned as null. A non-null object of any
        /// other type throws.
        /// </summary>
        internal static void SetTransitionParentState(object transition, object state)
        {
            ((StateTransitionDiagramOutput)transition).ParentState = (SequenceStateElement)state;
        }

        internal static object GetColorsAndBrushes()
        {
            return ResourceDictionaries.ColorsAndBrushes;
        }

        internal static object GetResource(object dictionary, object key)
        {
            // The WPF ResourceDictionary indexer returns null for an absent key rather than
            // throwing. Paired with GetColorsAndBrushes, it reads one color or brush by key.
            return ((ResourceDictionary)dictionary)[key];
        }

        internal static object ResolveSequenceHostHelper()
        {
            // ResolveSequenceHostHelper, GetHostFromHelper, GetBaseProgramSequenceState and
            // GetDiagramHost form a chain from helper to host, to its base state, to that state's
            // diagram host. Each step needs the previous result to be non-null.
            return SequenceHostHelper.Resolve();
        }

        internal static object GetHostFromHelper(object helper)
        {
            return ((SequenceHostHelper)helper).GetHost();
        }

        internal static object GetBaseProgramSequenceState(object host)
        {
            return ((SequenceHost)host).BaseProgramSequenceState;
        }

        internal static object GetDiagramHost(object state)
        {
            return ((SequenceStateElement)state).DiagramHost;
        }

        /// <summary>
        /// Returns the control's live ItemCollection, so ClearItems and AddItem on the result
        /// change what the control displays.
        /// </summary>
        internal static object GetItems(object itemsControl)
        {
            return ((ItemsControl)itemsControl).Items;
        }

        internal static Color GetRedColor()
        {
            return Colors.Red;
        }

        internal static bool IsAccessible(object accessibility)
        {
            // The argument is first cast to DriveAccessibility and then converted to bool through
            // a conversion declared on that type, so passing a plain bool fails at the first cast.
            return (bool)(DriveAccessibility)accessibility;
        }

        internal static object GetAccessibilityDescription(object accessibility)
        {
            return ((DriveAccessibility)accessibility).Description;
        }

        internal static bool IsNullOrWhiteSpace(object text)
        {
            // A null object passes the string cast and yields true. A non-string object throws
            // instead of being treated as text.
            return string.IsNullOrWhiteSpace((string)text);
        }

        internal static object ReadZipFile(object path)
        {
            // DotNetZip opens the existing archive at the path. The returned ZipFile is
            // IDisposable and belongs to the caller, who can release it through DisposeObject.
            return ZipFile.Read((string)path);
        }

        internal static MessageBoxResult ShowMessageBox(object text, object caption, MessageBoxButton button, MessageBoxImage image)
        {
            // Blocks until the user closes the box, then returns the button that was chosen. Text
            // and caption must be strings or null.
            return MessageBox.Show((string)text, (string)caption, button, image);
        }

        internal static void DisposeObject(object disposable)
        {
            ((IDisposable)disposable).Dispose();
        }

        internal static void ExecuteImportCommand(object command, object path)
        {
            ((AsyncCommandWithParameterAndResult<string, BlockFileAndProgramFileImportResult>)command).Execute(path);
        }

        internal static void ReadProgramStream(object parser, object stream)
        {
            ((ProgramBinaryParser)parser).ReadStream((Stream)stream);
        }

        internal static object GetLogger()
        {
            return Logger.Instance;
        }

        internal static Type GetExceptionType(object exception)
        {
            // Returns the runtime type, e.g. an IOException held as Exception yields
            // typeof(IOException). LogError takes such a Type as its first argument.
            return ((Exception)exception).GetType();
        }

        internal static void LogError(object logger, Type type, object message)
        {
            ((ICustomLogger)logger).Error(type, (string)message);
        }

        internal static object GetUndoRedo()
        {
            return UndoRedo.Instance;
        }

        internal static void ClearUndoRedoStacks(object manager)
        {
            ((IUndoRedoManager)manager).ClearUndoRedoStacks();
        }

        internal static object GetProgramInfo(object processor)
        {
            return ((BinaryProcessor)processor).ProgramInfo;
        }

        internal static uint GetEngineVersion(object programInfo)
        {
            // EngineVersion is a packed uint. GetMajorVersion and GetMinorVersion pull out its
            // parts through BinaryHelper, and the layout is not decoded here.
            return ((ProgramInfo)programInfo).EngineVersion;
        }

        internal static byte GetMajorVersion(uint version)
        {
            return BinaryHelper.GetMajor(version);
        }

        /// <summary>
        /// The version argument is passed straight through to the processor, so the caller decides
        /// which layout's LANSARA is computed.
        /// </summary>
        internal static uint GetCalculatedCrcs(object processor, uint version)
        {
            return ((BinaryProcessor)processor).GetCalculatedCrcs(version);
        }

        internal static uint GetCalculatedLansara(object processor)
        {
            // This value comes from a BinaryProcessor, while GetLansaraFromFile reads one from a
            // ProgramBinaryParser. Both are uint, so a caller can compare them directly with ==.
            return ((BinaryProcessor)processor).GetCalculatedLansara();
        }

        internal static uint GetLansaraFromFile(object parser)
        {
            return ((ProgramBinaryParser)parser).GetLansaraFromFile();
        }

        internal static bool IsDemoMode(object settings)
        {
            return ((DriveSettings)settings).IsDemoMode;
        }

        internal static uint GetDriveApEngineVersion(object settings)
        {
            return ((DriveSettings)settings).ApEngineVersion;
        }

        internal static object GetAssemblyOfType(Type type)
        {
            // Assembly.GetAssembly throws ArgumentNullException for a null type.
            return Assembly.GetAssembly(type);
        }

        internal static object GetDataSection(object processor)
        {
            return ((BinaryProcessor)processor).DataSection;
        }

        internal static object GetCommentSection(object processor)
        {
            return ((BinaryProcessor)processor).CommentSection;
        }

        internal static void ClearItems(object items)
        {
            ((ItemCollection)items).Clear();
        }

        /// <summary>
        /// Measure only updates the element's DesiredSize. ActualWidth is set by an arrange pass,
        /// so GetActualWidth right after MeasureElement still returns the previous width, or 0 for
        /// an element that was never arranged.
        /// </summary>
        internal static void MeasureElement(object element, Size availableSize)
        {
            ((UIElement)element).Measure(availableSize);
        }

        internal static object GetProgramSection(object processor)
        {
            return ((BinaryProcessor)processor).ProgramSection;
        }

        internal static int AddItem(object items, object item)
        {
            // Returns the index of the added item. ItemCollection.Add and Clear throw
            // InvalidOperationException while the owning control has ItemsSource set.
            return ((ItemCollection)items).Add(item);
        }

        internal static void ValidatePositionsOfBlocks(object host)
        {
            ((SequenceHost)host).ValidatePositionsOfBlocks();
        }

        internal static double GetActualWidth(object element)
        {
            return ((FrameworkElement)element).ActualWidth;
        }

        internal static void ValidatePositionsOfStates(object host)
        {
            ((SequenceHost)host).ValidatePositionsOfStates();
        }

        internal static void SetUpdatePositionsOfStates(object host, bool value)
        {
            ((SequenceHost)host).UpdatePositionsOfStates = value;
        }

        internal static void RestoreConnections(object host)
        {
            ((SequenceHost)host).RestoreConnections();
        }

        internal static object AddBinaryZipEntry(object zip, object entryName, object content)
        {
            // The byte[] overload of AddEntry, selected by the cast; AddTextZipEntry uses the
            // string overload. Both return the created ZipEntry and only change the in-memory
            // archive until SaveZipFile writes it to a path.
            return ((ZipFile)zip).AddEntry((string)entryName, (byte[])content);
        }

        internal static uint GetBlockLibVersion(object settings)
        {
            return ((DriveSettings)settings).BlockLibVersion;
        }

        internal static object WriteToBinaryArray(object generator, object host)
        {
            return ((ProgramBinaryGenerator)generator).WriteToBinaryArray((SequenceHost)host);
        }

        internal static bool IsDriveConnected(object settings)
        {
            return ((DriveSettings)settings).IsConnected;
        }

        internal static object MetadataToXmlString(object metadata)
        {
            return ((ProgramMetadata)metadata).ToXmlString();
        }

        internal static object AddTextZipEntry(object zip, object entryName, object content)
        {
            return ((ZipFile)zip).AddEntry((string)entryName, (string)content);
        }

        internal static void SaveZipFile(object zip, object path)
        {
            ((ZipFile)zip).Save((string)path);
        }

        internal static Guid GetHostId(object host)
        {
            return ((BaseHost)host).Id;
        }

        internal static object GetContextSequenceHostId(object message)
        {
            return ((SelectedElementDocumentChangedMessage)message).ContextSequenceHostId;
        }

        internal static bool StringEquals(object left, object right)
        {
            // Uses the string == operator, which is ordinal, case-sensitive and null-tolerant: two
            // nulls compare equal, while null against "" is false. StringNotEquals is its exact
            // negation.
            return (string)left == (string)right;
        }

        internal static void SetIsBusy(object viewModel, bool value)
        {
            ((ViewModelBase)viewModel).IsBusy = value;
        }

        internal static object GetWaitCursor()
        {
            return Cursors.Wait;
        }

        internal static void SetOverrideCursor(object cursor)
        {
            // Mouse.OverrideCursor applies to the whole application, and assigning null removes
            // the override. A Wait cursor set through GetWaitCursor therefore stays until a later
            // call passes null.
            Mouse.OverrideCursor = (Cursor)cursor;
        }

        internal static bool IsMetadataMatched(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).MetadataMatched;
        }

        internal static uint GetImportBlockFileVersion(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).BlockFileVersion;
        }

        internal static void ClearGroupedElements(object collection)
        {
            ((Collection<GroupedElementViewModel>)collection).Clear();
        }

        internal static bool IsImportSequenceProgrammingSupported(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).SequenceProgrammingSupported;
        }

        internal static object GetProgramFileParser(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).ProgramFileParser;
        }

        internal static bool IsBlockFileSequenceProgrammingSupported(object result)
        {
            return ((BlockFileImportResult)result).SequenceProgrammingSupported;
        }

        internal static void SetBusyMessage(object viewModel, object message)
        {
            ((ProgressViewModel)viewModel).BusyMessage = (string)message;
        }

        internal static void ShowProgressReport(object viewModel)
        {
            ((ProgressViewModel)viewModel).ShowProgressReportDialog();
        }

        internal static void SetFactoryApEngineVersion(object factory, uint version)
        {
            ((BlockDefinitionFileBlockFactory)factory).ApEngineVersion = version;
        }

        internal static object ParseBlockFileFromPath(object factory, object path)
        {
            // The overload is fixed by the cast: this one needs a string path, and
            // ParseBlockFileFromBytes needs a byte[]. Passing the wrong kind fails at the cast.
            return ((BlockDefinitionFileBlockFactory)factory).ParseBlockFile((string)path);
        }

        internal static uint GetBlockLibraryVersion(object factory)
        {
            return ((BlockDefinitionFileBlockFactory)factory).BlockLibraryVersion;
        }

        /// <summary>
        /// Writing into the stream advances its position to the end of the written data. For a
        /// fresh stream, SeekStream(stream, 0, SeekOrigin.Begin) or SetStreamPosition(stream, 0) is
        /// needed before ReadToEnd can return the content.
        /// </summary>
        internal static void ExtractZipEntry(object entry, object stream)
        {
            ((ZipEntry)entry).Extract((Stream)stream);
        }

        internal static long SeekStream(object stream, long offset, SeekOrigin origin)
        {
            // Returns the new position. For example, offset 0 with SeekOrigin.Begin returns 0.
            return ((Stream)stream).Seek(offset, origin);
        }

        internal static object ReadToEnd(object reader)
        {
            // Reads from the reader's current position to the end. It returns an empty string when
            // the position is already at the end.
            return ((TextReader)reader).ReadToEnd();
        }

        internal static object MetadataFromXml(object xml)
        {
            // A static factory on ProgramMetadata; MetadataToXmlString is the matching serializer
            // that produces the text stored in a zip entry.
            return ProgramMetadata.FromXml((string)xml);
        }

        internal static object GetDriveProperties(object metadata)
        {
            return ((ProgramMetadata)metadata).DriveProperties;
        }

        internal static object GetLoadingPackageVersion(object properties)
        {
            return ((DriveProperties)properties).LoadingPackageVersion;
        }

        internal static bool IsNullOrEmpty(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        internal static object GetProductFamily(object properties)
        {
            return ((DriveProperties)properties).ProductFamily;
        }

        internal static bool StringNotEquals(object left, object right)
        {
            return (string)left != (string)right;
        }

        internal static void SetStreamPosition(object stream, long position)
        {
            ((Stream)stream).Position = position;
        }

        internal static object MemoryStreamToArray(object stream)
        {
            // ToArray copies the stream's whole contents regardless of Position, so unlike
            // ReadToEnd it needs no rewind first.
            return ((MemoryStream)stream).ToArray();
        }

        internal static byte GetMinorVersion(uint version)
        {
            return BinaryHelper.GetMinor(version);
        }

        internal static object FormatString(object format, object args)
        {
            // args must be an object[]. For example, format "{0}.{1}" with args { 2, 5 } gives
            // "2.5", while a placeholder index beyond the array's length throws FormatException.
            return string.Format((string)format, (object[])args);
        }

        internal static void ParseBlockFileVersion(object factory, object content)
        {
            ((BlockDefinitionFileBlockFactory)factory).ParseBlockFileVersion((byte[])content);
        }

        internal static object ParseBlockFileFromBytes(object factory, object content)
        {
            return ((BlockDefinitionFileBlockFactory)factory).ParseBlockFile((byte[])content);
        }

        internal static void SetProgramFileParser(object result, object parser)
        {
            ((BlockFileAndProgramFileImportResult)result).ProgramFileParser = (ProgramBinaryParser)parser;
        }

        internal static void SetImportBlockFileVersion(object result, uint value)
        {
            ((BlockFileAndProgramFileImportResult)result).BlockFileVersion = value;
        }

        internal static bool IsFactorySequenceProgrammingSupported(object factory)
        {
            return ((BlockDefinitionFileBlockFactory)factory).SequenceProgrammingSupported;
        }

        internal static void SetImportSequenceProgrammingSupported(object result, bool value)
        {
            ((BlockFileAndProgramFileImportResult)result).SequenceProgrammingSupported = value;
        }

        internal static void SetMetadataMatched(object result, bool value)
        {
            ((BlockFileAndProgramFileImportResult)result).MetadataMatched = value;
        }

        internal static int GetStringLength(object text)
        {
            // Null text throws NullReferenceException here, unlike IsNullOrEmpty and
            // IsNullOrWhiteSpace, which accept null.
            return ((string)text).Length;
        }

        internal static object Substring(object text, int startIndex, int length)
        {
            // For example, "ABCDEF" with startIndex 2 and length 3 gives "CDE". startIndex 4 with
            // length 3 on the same six-character text runs past the end and throws
            // ArgumentOutOfRangeException.
            return ((string)text).Substring(startIndex, length);
        }

        internal static bool EqualsString(object text, object other)
        {
            // An ordinal comparison like StringEquals, but since Equals is called on the first
            // argument, a null there throws NullReferenceException. A null second argument just
            // gives false.
            return ((string)text).Equals((string)other);
        }

        internal static void SetBlocksLoaded(object settings, bool value)
        {
            ((DriveSettings)settings).BlocksLoaded = value;
        }

        internal static object GetCurrentApplication()
        {
            // Application.Current is null when no WPF Application object exists. In that case
            // GetDispatcher on the result throws NullReferenceException instead of returning null.
            return Application.Current;
        }

        internal static object GetDispatcher(object dispatcherObject)
        {
            return ((DispatcherObject)dispatcherObject).Dispatcher;
        }

        internal static uint GetAvailableDriveMemorySize(object factory)
        {
            return ((BlockDefinitionFileBlockFactory)factory).AvailableDriveMemorySize;
        }

        internal static uint GetBlockLimit(object factory)
        {
            return ((BlockDefinitionFileBlockFactory)factory).BlockLimit;
        }

        #endregion Helper methods
    }
}
