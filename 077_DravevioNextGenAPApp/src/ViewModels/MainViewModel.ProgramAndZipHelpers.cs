/*
 * Collects thin static forwarders. Each one performs a single member read, call or assignment on a
 * concrete type, while taking and returning only object, primitive or enum values. Each body casts
 * its object arguments to the expected type. A wrong type raises InvalidCastException, and a null
 * instance raises NullReferenceException at the member access. Null string arguments pass through
 * the cast unchanged. NoInlining on every method keeps each forwarder a real call, and the
 * forwarders share no state. Order matters only where the wrapped objects demand it, such as
 * rewinding a stream after extracting a zip entry into it, or calling MoveNext before reading
 * Current.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Dravevio.NextGenAP.App.ViewModels.Printing;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Io.ElementFactories;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Ionic.Zip;

using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// Passes the uint through to BinaryProcessor.GetCalculatedCrcs and returns its result
        /// untouched; how the argument is interpreted is decided by BinaryProcessor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetCalculatedCrcs(object processor, uint value)
        {
            return ((BinaryProcessor)processor).GetCalculatedCrcs(value);
        }

        /// <summary>
        /// Asks a BinaryProcessor for its calculated value; GetLansaraFromFile below asks a
        /// ProgramBinaryParser instead, and both return uint so the two results compare directly
        /// with ==.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetCalculatedLansara(object processor)
        {
            return ((BinaryProcessor)processor).GetCalculatedLansara();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetLansaraFromFile(object parser)
        {
            return ((ProgramBinaryParser)parser).GetLansaraFromFile();
        }

        /// <summary>
        /// Reads a bool flag from DriveSettings; passing any other type as settings throws
        /// InvalidCastException before the property is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDemoMode(object settings)
        {
            return ((DriveSettings)settings).IsDemoMode;
        }

        /// <summary>
        /// Returns DriveSettings.EngineVersion as a plain uint, so the caller needs no cast on the
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetApEngineVersion(object settings)
        {
            return ((DriveSettings)settings).EngineVersion;
        }

        /// <summary>
        /// Assembly.GetAssembly returns the assembly that defines the given type and throws
        /// ArgumentNullException for a null type; the caller receives it as object and must cast
        /// back to Assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAssemblyOf(Type type)
        {
            return Assembly.GetAssembly(type);
        }

        /// <summary>
        /// Returns the section object as object; GetCommentSection and GetProgramSection follow the
        /// same pattern for the other two BinaryProcessor sections.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDataSection(object processor)
        {
            return ((BinaryProcessor)processor).DataSection;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommentSection(object processor)
        {
            return ((BinaryProcessor)processor).CommentSection;
        }

        /// <summary>
        /// ItemCollection.Clear throws InvalidOperationException when the owning ItemsControl is
        /// bound through ItemsSource, so this only works on directly filled item lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearItems(object items)
        {
            ((ItemCollection)items).Clear();
        }

        /// <summary>
        /// UIElement.Measure updates DesiredSize only; ActualWidth, read by GetActualWidth, changes
        /// only after a later arrange pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MeasureElement(object element, Size availableSize)
        {
            ((UIElement)element).Measure(availableSize);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProgramSection(object processor)
        {
            return ((BinaryProcessor)processor).ProgramSection;
        }

        /// <summary>
        /// Returns the index the item was stored at, e.g. 0 for the first item added to an empty
        /// collection; the same ItemsSource restriction as ClearItems applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddItem(object items, object item)
        {
            return ((ItemCollection)items).Add(item);
        }

        /// <summary>
        /// Hands the call straight to SequenceHost; the checking itself and any changes it makes
        /// live in SequenceHost.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ValidatePositionsOfBlocks(object host)
        {
            ((SequenceHost)host).ValidatePositionsOfBlocks();
        }

        /// <summary>
        /// ActualWidth reflects the last completed layout pass, so it is 0 for an element that has
        /// never been arranged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetActualWidth(object element)
        {
            return ((FrameworkElement)element).ActualWidth;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ValidatePositionsOfStates(object host)
        {
            ((SequenceHost)host).ValidatePositionsOfStates();
        }

        /// <summary>
        /// Assigns the SequenceHost flag directly; the effect of true versus false is defined by
        /// SequenceHost.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUpdatePositionsOfStates(object host, bool value)
        {
            ((SequenceHost)host).UpdatePositionsOfStates = value;
        }

        /// <summary>
        /// Delegates to SequenceHost.RestoreConnections without arguments; the host works only from
        /// its own current state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RestoreConnections(object host)
        {
            ((SequenceHost)host).RestoreConnections();
        }

        /// <summary>
        /// The (byte[]) cast makes the compiler pick DotNetZip's byte-array AddEntry overload.
        /// Adding a name that already exists in the archive throws ArgumentException. The returned
        /// ZipEntry is typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddBinaryZipEntry(object zip, object entryName, object content)
        {
            return ((ZipFile)zip).AddEntry((string)entryName, (byte[])content);
        }

        /// <summary>
        /// Reads BlockLibVersion from DriveSettings; GetBlockLibraryVersion further down reads a
        /// similarly named value from the block factory instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetBlockLibVersion(object settings)
        {
            return ((DriveSettings)settings).BlockLibVersion;
        }

        /// <summary>
        /// The generated result is exposed as object. AddBinaryZipEntry casts its content to
        /// byte[], so only a byte[] result can be passed on to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object WriteToBinaryArray(object generator, object host)
        {
            return ((ProgramBinaryGenerator)generator).WriteToBinaryArray((SequenceHost)host);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDriveConnected(object settings)
        {
            return ((DriveSettings)settings).IsConnected;
        }

        /// <summary>
        /// Produces the XML text that MetadataFromXml turns back into a ProgramMetadata; the string
        /// result suits AddTextZipEntry's content parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object MetadataToXmlString(object metadata)
        {
            return ((ProgramMetadata)metadata).ToXmlString();
        }

        /// <summary>
        /// Identical to AddBinaryZipEntry except the (string) cast selects the text overload of
        /// AddEntry; duplicate entry names throw in the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddTextZipEntry(object zip, object entryName, object content)
        {
            return ((ZipFile)zip).AddEntry((string)entryName, (string)content);
        }

        /// <summary>
        /// Entries added to the ZipFile are only written out when Save runs; until then the archive
        /// exists only in memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveZip(object zip, object fileName)
        {
            ((ZipFile)zip).Save((string)fileName);
        }

        /// <summary>
        /// Guid is a value type, so the id comes back without boxing and compares by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Guid GetHostId(object host)
        {
            return ((BaseHost)host).Id;
        }

        /// <summary>
        /// Returns the message's host id as object, so callers comparing it with GetHostId's Guid
        /// must unbox or use ObjectsEqual.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetContextSequenceHostId(object message)
        {
            return ((SelectedElementDocumentChangedMessage)message).ContextSequenceHostId;
        }

        /// <summary>
        /// String == compares contents: two nulls are equal, null and "" are not, and "A" differs
        /// from "a".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringsAreEqual(object left, object right)
        {
            return (string)left == (string)right;
        }

        /// <summary>
        /// Sets IsBusy through the ViewModelBase type, so any view model deriving from it is
        /// accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsBusy(object viewModel, bool value)
        {
            ((ViewModelBase)viewModel).IsBusy = value;
        }

        /// <summary>
        /// Returns the shared WPF wait cursor; it is meant to be passed to SetOverrideCursor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWaitCursor()
        {
            return Cursors.Wait;
        }

        /// <summary>
        /// Mouse.OverrideCursor applies across the whole application; assigning null removes the
        /// override so normal cursors return.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOverrideCursor(object cursor)
        {
            Mouse.OverrideCursor = (Cursor)cursor;
        }

        /// <summary>
        /// This and the following getters read flags from a BlockFileAndProgramFileImportResult;
        /// the matching setters further down write the same properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsMetadataMatched(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).MetadataMatched;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsFirmwareTypeAndVersionMatched(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).FirmwareTypeAndVersionMatched;
        }

        /// <summary>
        /// Returns the service's stored MessageBoxResult, e.g. Yes or No, as an enum the caller can
        /// switch on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MessageBoxResult GetMessageWindowResult(object service)
        {
            return ((IMessageWindowService)service).Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetImportedBlockFileVersion(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).BlockFileVersion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearGroupedElements(object elements)
        {
            ((Collection<GroupedElementViewModel>)elements).Clear();
        }

        /// <summary>
        /// Reads the flag from the combined block-and-program import result;
        /// IsSequenceProgrammingSupportedByBlockImport reads it from the block-only result, and
        /// passing one type to the other helper throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSequenceProgrammingSupportedByImport(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).SequenceProgrammingSupported;
        }

        /// <summary>
        /// The parser stored on the result comes back as object; it can be fed to
        /// GetLansaraFromFile, which casts it back to ProgramBinaryParser.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProgramFileParser(object result)
        {
            return ((BlockFileAndProgramFileImportResult)result).ProgramBinaryParser;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSequenceProgrammingSupportedByBlockImport(object result)
        {
            return ((BlockFileImportResult)result).SequenceProgrammingSupported;
        }

        /// <summary>
        /// A null message is passed through unchanged, because a null object casts to string
        /// without error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBusyMessage(object viewModel, object message)
        {
            ((ProgressViewModel)viewModel).BusyMessage = (string)message;
        }

        /// <summary>
        /// Calls ShowProgressReportDialog on the view model; this helper adds nothing before or
        /// after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowProgressReport(object viewModel)
        {
            ((ProgressViewModel)viewModel).ShowProgressReportDialog();
        }

        /// <summary>
        /// Writes the engine version onto the factory; this is a plain property assignment, with no
        /// parsing triggered here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFactoryApEngineVersion(object factory, uint version)
        {
            ((BlockDefinitionFileBlockFactory)factory).ApEngineVersion = version;
        }

        /// <summary>
        /// The (string) cast selects the path overload of ParseBlockFile; ParseBlockFileFromBytes
        /// uses the byte[] overload of the same method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ParseBlockFileFromPath(object factory, object filePath)
        {
            return ((BlockDefinitionFileBlockFactory)factory).ParseBlockFile((string)filePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetBlockLibraryVersion(object factory)
        {
            return ((BlockDefinitionFileBlockFactory)factory).BlockLibraryVersion;
        }

        /// <summary>
        /// Extract writes the entry's decompressed bytes into the stream and leaves its position
        /// after the last byte written, so the stream must be rewound before reading it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExtractEntry(object entry, object stream)
        {
            ((ZipEntry)entry).Extract((Stream)stream);
        }

        /// <summary>
        /// Returns the new position, e.g. Seek(0, SeekOrigin.Begin) returns 0, which rewinds a
        /// stream just filled by ExtractEntry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long SeekStream(object stream, long offset, SeekOrigin origin)
        {
            return ((Stream)stream).Seek(offset, origin);
        }

        /// <summary>
        /// ReadToEnd reads from the reader's current position onward; over a stream left at its end
        /// it returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadToEnd(object reader)
        {
            return ((TextReader)reader).ReadToEnd();
        }

        /// <summary>
        /// Static parse of the XML produced by MetadataToXmlString; no instance argument is needed,
        /// only the string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object MetadataFromXml(object xml)
        {
            return ProgramMetadata.FromXml((string)xml);
        }

        /// <summary>
        /// Returns the DriveProperties of the metadata as object, ready for the three
        /// DriveProperties getters below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDriveProperties(object metadata)
        {
            return ((ProgramMetadata)metadata).DriveProperties;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLoadingPackageVersion(object properties)
        {
            return ((DriveProperties)properties).LoadingPackageVersion;
        }

        /// <summary>
        /// True for both null and ""; a non-string argument still throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmpty(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductFamily(object properties)
        {
            return ((DriveProperties)properties).ProductFamily;
        }

        /// <summary>
        /// Exact negation of StringsAreEqual for the same pair, with the same null handling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringsDiffer(object left, object right)
        {
            return (string)left != (string)right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSystemSoftwareVersion(object properties)
        {
            return ((DriveProperties)properties).SystemSoftwareVersion;
        }

        /// <summary>
        /// Setting Position to 0 has the same effect as SeekStream(stream, 0, SeekOrigin.Begin) but
        /// returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStreamPosition(object stream, long position)
        {
            ((Stream)stream).Position = position;
        }

        /// <summary>
        /// MemoryStream.ToArray returns all bytes written so far, whatever Position currently is,
        /// so no rewind is needed before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StreamToArray(object stream)
        {
            return ((MemoryStream)stream).ToArray();
        }

        /// <summary>
        /// Narrows the uint to a byte through BinaryHelper.GetMinor; how the minor part is chosen
        /// is defined there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte GetMinorVersion(uint version)
        {
            return BinaryHelper.GetMinor(version);
        }

        /// <summary>
        /// Formats with an argument array, e.g. "{0}.{1}" with {1, 2} gives "1.2". A placeholder
        /// beyond the array throws FormatException, and a null format throws ArgumentNullException.
        /// A string[] also passes the object[] cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object args)
        {
            return string.Format((string)format, (object[])args);
        }

        /// <summary>
        /// Hands the raw bytes to the factory to read only the version; it returns nothing, so the
        /// result must be read from the factory afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseBlockFileVersion(object factory, object content)
        {
            ((BlockDefinitionFileBlockFactory)factory).ParseBlockFileVersion((byte[])content);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ParseBlockFileFromBytes(object factory, object content)
        {
            return ((BlockDefinitionFileBlockFactory)factory).ParseBlockFile((byte[])content);
        }

        /// <summary>
        /// This and the setters below write fields of a BlockFileAndProgramFileImportResult,
        /// filling in the values that the getters above read back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProgramFileParser(object result, object parser)
        {
            ((BlockFileAndProgramFileImportResult)result).ProgramBinaryParser = (ProgramBinaryParser)parser;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetImportedBlockFileVersion(object result, uint value)
        {
            ((BlockFileAndProgramFileImportResult)result).BlockFileVersion = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSequenceProgrammingSupportedByFactory(object factory)
        {
            return ((BlockDefinitionFileBlockFactory)factory).SequenceProgrammingSupported;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetImportSequenceProgrammingSupported(object result, bool value)
        {
            ((BlockFileAndProgramFileImportResult)result).SequenceProgrammingSupported = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMetadataMatched(object result, bool value)
        {
            ((BlockFileAndProgramFileImportResult)result).MetadataMatched = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFirmwareTypeAndVersionMatched(object result, bool value)
        {
            ((BlockFileAndProgramFileImportResult)result).FirmwareTypeAndVersionMatched = value;
        }

        /// <summary>
        /// Throws NullReferenceException for null text, unlike IsNullOrEmpty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object text)
        {
            return ((string)text).Length;
        }

        /// <summary>
        /// For "ABCDE" with start 1 and length 3 this returns "BCD"; it throws
        /// ArgumentOutOfRangeException when start plus length exceeds the string's length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSubstring(object text, int startIndex, int length)
        {
            return ((string)text).Substring(startIndex, length);
        }

        /// <summary>
        /// Compares ordinally like StringsAreEqual, but a null first argument throws instead of
        /// comparing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object text, object other)
        {
            return ((string)text).Equals((string)other);
        }

        /// <summary>
        /// Writes BlocksLoaded on DriveSettings; AreBlocksLoaded below reads the same property
        /// back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBlocksLoaded(object settings, bool value)
        {
            ((DriveSettings)settings).BlocksLoaded = value;
        }

        /// <summary>
        /// Application.Current is null when no WPF Application object exists, for example in a host
        /// that never started one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentApplication()
        {
            return Application.Current;
        }

        /// <summary>
        /// Returns the Dispatcher the object is bound to, which is used for work that must run on
        /// that object's thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDispatcher(object dispatcherObject)
        {
            return ((DispatcherObject)dispatcherObject).Dispatcher;
        }

        /// <summary>
        /// Plain read of a uint from the factory; GetBlockLimit follows the same pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetAvailableDriveMemorySize(object factory)
        {
            return ((BlockDefinitionFileBlockFactory)factory).AvailableDriveMemorySize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetBlockLimit(object factory)
        {
            return ((BlockDefinitionFileBlockFactory)factory).BlockLimit;
        }

        /// <summary>
        /// Writes the flag on the block-only import result, the counterpart of
        /// IsSequenceProgrammingSupportedByBlockImport.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBlockImportSequenceProgrammingSupported(object result, bool value)
        {
            ((BlockFileImportResult)result).SequenceProgrammingSupported = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreBlocksLoaded(object settings)
        {
            return ((DriveSettings)settings).BlocksLoaded;
        }

        /// <summary>
        /// Unwraps the element held by a GroupedElementViewModel and returns it as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGroupedElement(object groupedElement)
        {
            return ((GroupedElementViewModel)groupedElement).Element;
        }

        /// <summary>
        /// Both arguments are cast to their diagram types before the check, so a mismatched element
        /// throws InvalidCastException rather than returning false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsValidForBlockOutput(object outputElement, object ioElement)
        {
            return ((BaseDiagramOutputElement)outputElement).IsValidForBlockOutput((BaseIoElement)ioElement);
        }

        /// <summary>
        /// VisualTreeHelper.HitTest returns null when nothing is hit at the point, and GetVisualHit
        /// then throws on that null, so the result needs a null check between the two.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object HitTestVisual(object reference, Point point)
        {
            return VisualTreeHelper.HitTest((Visual)reference, point);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisualHit(object hitTestResult)
        {
            return ((HitTestResult)hitTestResult).VisualHit;
        }

        /// <summary>
        /// Returns the element's effective DataContext, which may be inherited from an ancestor
        /// rather than set on the element itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDataContext(object element)
        {
            return ((FrameworkElement)element).DataContext;
        }

        /// <summary>
        /// The enumerator is returned as object and is not disposed here. Use it through MoveNext
        /// and GetCurrent: call MoveNext first, and read Current only while MoveNext returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorOf(object enumerable)
        {
            return ((IEnumerable)enumerable).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrent(object enumerator)
        {
            return ((IEnumerator)enumerator).Current;
        }

        /// <summary>
        /// object.Equals is true for two nulls, false when only one side is null, and otherwise
        /// defers to left.Equals(right).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ObjectsEqual(object left, object right)
        {
            return object.Equals(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNext(object enumerator)
        {
            return ((IEnumerator)enumerator).MoveNext();
        }

        /// <summary>
        /// Passes the description and both integers to the undo manager unchanged; their meaning is
        /// defined by IUndoRedoManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveStateToUndoStack(object undoRedoManager, object description, int first, int second)
        {
            ((IUndoRedoManager)undoRedoManager).SaveStateToUndoStack((string)description, first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetMessageIsMaximized(object message)
        {
            return ((IsMaximizedChangedMessage)message).IsMaximized;
        }

        /// <summary>
        /// Returns the host's active state as object; it may be cast to SequenceStateElement where
        /// SetStateSequenceHost expects one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetActiveSequenceState(object host)
        {
            return ((SequenceHost)host).ActiveSequenceState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsHostMaximized(object host)
        {
            return ((BaseHost)host).IsMaximized;
        }

        /// <summary>
        /// Writes IsMaximized on any BaseHost; IsHostMaximized above reads the same property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHostMaximized(object host, bool value)
        {
            ((BaseHost)host).IsMaximized = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMessageSelectedSequenceState(object message)
        {
            return ((DeleteSequenceStateRequestMessage)message).SelectedSequenceState;
        }

        /// <summary>
        /// Returns the print copy produced by DiagramHost as object; it can be placed into a panel
        /// with AddChild.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrintHostCopy(object host)
        {
            return ((DiagramHost)host).GetPrintHostCopy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChildren(object panel)
        {
            return ((Panel)panel).Children;
        }

        /// <summary>
        /// Returns the new child's index. An element that already has a visual parent throws and is
        /// not added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddChild(object children, object element)
        {
            return ((UIElementCollection)children).Add((UIElement)element);
        }

        /// <summary>
        /// The cast requires an Action delegate; a lambda of any other delegate type stored in the
        /// object fails with InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRefreshPrintPreviewAction(object printSettings, object action)
        {
            ((PrintSettingsViewModel)printSettings).RefreshPrintPreviewAction = (Action)action;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDataContext(object element, object dataContext)
        {
            ((FrameworkElement)element).DataContext = dataContext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static PrintingScale GetSelectedScale(object printSettings)
        {
            return ((PrintSettingsViewModel)printSettings).SelectedScale;
        }

        /// <summary>
        /// GetPattern returns null when the peer does not support the pattern, and InvokeProvider
        /// would then throw on that null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAutomationPattern(object peer, PatternInterface patternInterface)
        {
            return ((AutomationPeer)peer).GetPattern(patternInterface);
        }

        /// <summary>
        /// Invoke triggers the control's default action through UI Automation, for example the
        /// click of a button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeProvider(object provider)
        {
            ((IInvokeProvider)provider).Invoke();
        }

        /// <summary>
        /// Attaches the state element to the given host by assigning its SequenceHost property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStateSequenceHost(object state, object host)
        {
            ((SequenceStateElement)state).SequenceHost = (SequenceHost)host;
        }

        /// <summary>
        /// Writes the element's Order directly; no renumbering of other elements happens here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetElementOrder(object element, int order)
        {
            ((BaseElement)element).Order = order;
        }

        /// <summary>
        /// Resolves the diagram host through DiagramHostHelper and returns it as object for the
        /// caller to cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ResolveDiagramHost()
        {
            return DiagramHostHelper.Resolve();
        }
    }
}
