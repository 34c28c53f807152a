/*
 * Static one-line helpers that each wrap a single property read, property write or library call on
 * a passed object, so the rest of the partial class can reach drive data, package selection, local
 * files and the firmware cloud API through named methods. Many getters return object, so a caller
 * must cast before using type-specific members. The FirmwarePOSTCompatibility and
 * Compatibilityitem setters fill in a request that SearchCompatibility then posts. The helpers
 * hold no fields and share no state, and they do not enforce any order of calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Core.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.ViewModel;
using Core.Modules.HelpAbout.ViewModel;
using Core.CyvoFen.Api;
using Core.CyvoFen.Model.FirmwareDataModel;
using FirmwareManager.Common.Models;
using FirmwareManager.FirmwareLoader.Models;

namespace FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader
{
    public partial class FirmwareUpdateCloudViewModel : BaseViewModel, IFirmwareUpdateCloudViewModel
    {
        /// <summary>
        /// Each SoftwareSetInfo setter changes the passed instance in place and returns nothing, so
        /// callers see the change through their own reference; a null info throws
        /// NullReferenceException.
        /// </summary>
        internal static void SetSoftwareSetDescription(SoftwareSetInfo info, string description)
        {
            info.Description = description;
        }

        internal static void SetSoftwareSetAvailable(SoftwareSetInfo info, bool isAvailable)
        {
            info.IsAvailable = isAvailable;
        }

        internal static void SetSoftwareSetDefault(SoftwareSetInfo info, bool isDefault)
        {
            info.IsDefault = isDefault;
        }

        internal static void SetSoftwareSetNumber(SoftwareSetInfo info, ushort number)
        {
            info.Number = number;
        }

        /// <summary>
        /// The model comes back as object, so reaching SelectedFirmware or other model members
        /// needs a cast.
        /// </summary>
        internal static object GetPackageSelectorModel(PackageSelectorViewModel packageSelector)
        {
            return packageSelector.PackageSelectorModel;
        }

        internal static void SetSelectedFirmware(PackageSelectorModel model, FirmwareUploadInput firmware)
        {
            model.SelectedFirmware = firmware;
        }

        /// <summary>
        /// This getter accepts the IPackageSelectorModel interface, while SetSelectedFirmware needs
        /// the concrete PackageSelectorModel.
        /// </summary>
        internal static object GetSelectedFirmware(IPackageSelectorModel model)
        {
            return model.SelectedFirmware;
        }

        internal static void ConfigurePackageDetails(PackageDetailsViewModel packageDetails, LpPackageInfo info)
        {
            packageDetails.Configure(info);
        }

        /// <summary>
        /// Trim with no arguments strips leading and trailing whitespace only, so "  1.2 " becomes
        /// "1.2"; a null text throws. TrimWhitespace below does the same.
        /// </summary>
        internal static string TrimText(string text)
        {
            return text.Trim();
        }

        internal static object GetTemporaryFileLocation(SettingsViewModel settings)
        {
            return settings.TemporaryFileLocation;
        }

        internal static object GetIsDownloadable(FirmwareCloudUpdate update)
        {
            return update.IsDownloadable;
        }

        /// <summary>
        /// With overwrite false, File.Copy throws IOException when the target already exists; with
        /// true, the target's content is replaced.
        /// </summary>
        internal static void CopyFile(string source, string target, bool overwrite)
        {
            System.IO.File.Copy(source, target, overwrite);
        }

        internal static bool FileExists(string path)
        {
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// File.Delete does nothing when the file is absent, but it throws if the directory part of
        /// the path does not exist.
        /// </summary>
        internal static void DeleteFile(string path)
        {
            System.IO.File.Delete(path);
        }

        internal static object GetUploadingProcessViewModel(DriveFirmwareLoaderViewModel driveFirmwareVM)
        {
            return driveFirmwareVM.UploadingProcessViewModel;
        }

        /// <summary>
        /// The value comes back as object; GetDeviceInfoValue and GetDeviceInfoValueString take it
        /// only once it has been cast to DevInfo.
        /// </summary>
        internal static object GetDeviceInfo(IBaseDrive drive, DevInfoCode code)
        {
            return drive.GetDeviceInfo(code);
        }

        internal static object GetDeviceInfoValue(DevInfo info)
        {
            return info.Value;
        }

        /// <summary>
        /// string.Contains compares ordinally and is case-sensitive, so "ABC" containing "b" is
        /// false; a null value throws ArgumentNullException.
        /// </summary>
        internal static bool ContainsText(string text, string value)
        {
            return text.Contains(value);
        }

        internal static bool IsDriveInLocalMode(DriveUploadingProcessViewModel uploadingProcess)
        {
            return uploadingProcess.DriveInLocalMode;
        }

        /// <summary>
        /// canChange is passed to the view model unchanged; this helper adds no check of
        /// DriveInLocalMode first.
        /// </summary>
        internal static void SetDriveToLocalMode(DriveUploadingProcessViewModel uploadingProcess, IUiDrive drive, bool canChange)
        {
            uploadingProcess.SetDriveToLocalMode(drive, canChange);
        }

        /// <summary>
        /// Returns the same Items property as GetCompatibilityFirmwareItems further down.
        /// </summary>
        internal static object GetCompatibilityItems(CompatibilityFirmware compatibility)
        {
            return compatibility.Items;
        }

        internal static object GetItemElements(Item item)
        {
            return item.Elements;
        }

        /// <summary>
        /// The request's lowercase fields are written directly, with no range or null checks on
        /// page, count or the strings.
        /// </summary>
        internal static void SetPage(FirmwarePOSTCompatibility request, int page)
        {
            request.page = page;
        }

        internal static void SetCount(FirmwarePOSTCompatibility request, int count)
        {
            request.count = count;
        }

        internal static object GetDriveProperties(IUiDrive drive)
        {
            return drive.DriveProperties;
        }

        internal static object GetProductFamily(DriveProperties properties)
        {
            return properties.ProductFamily;
        }

        internal static void SetProduct(FirmwarePOSTCompatibility request, string product)
        {
            request.product = product;
        }

        internal static object GetLoadingPackageVersion(DriveProperties properties)
        {
            return properties.LoadingPackageVersion;
        }

        /// <summary>
        /// Split keeps empty entries, so "1..2" split on '.' gives "1", "" and "2"; a null or empty
        /// separator array splits on whitespace instead.
        /// </summary>
        internal static string[] SplitText(string text, char[] separators)
        {
            return text.Split(separators);
        }

        internal static void SetName(FirmwarePOSTCompatibility request, string name)
        {
            request.name = name;
        }

        internal static void SetVersion(FirmwarePOSTCompatibility request, string version)
        {
            request.version = version;
        }

        internal static void SetApplicationInfo(FirmwarePOSTCompatibility request, string applicationInfo)
        {
            request.applicationInfo = applicationInfo;
        }

        internal static object GetElementTarget(ElementList element)
        {
            return element.Target;
        }

        internal static object GetElementFormat(ElementList element)
        {
            return element.Format;
        }

        internal static object GetElementId(ElementList element)
        {
            return element.Id;
        }

        internal static void SetElementId(Element element, string id)
        {
            element.id = id;
        }

        internal static object GetDeviceInfoValueString(DevInfo info)
        {
            return info.ValueString;
        }

        internal static void SetElementValue(Element element, string value)
        {
            element.value = value;
        }

        /// <summary>
        /// MoveNext must return true before Current can be read; once it returns false, the
        /// enumerator stays at its end.
        /// </summary>
        internal static bool MoveNext(IEnumerator enumerator)
        {
            return enumerator.MoveNext();
        }

        internal static int GetChannel(IBaseDrive drive)
        {
            return drive.Channel;
        }

        internal static int GetDriveNode(IBaseDrive drive)
        {
            return drive.DriveNode;
        }

        /// <summary>
        /// Takes the same channel and node pair that GetChannel and GetDriveNode read from an
        /// IBaseDrive.
        /// </summary>
        internal static object GetOpcDrive(IDriveService driveService, int channel, int driveNode)
        {
            return driveService.GetOpcDrive(channel, driveNode);
        }

        internal static object GetParameterSource(IDeviceDrive drive)
        {
            return drive.GetParameterSource();
        }

        /// <summary>
        /// Convert.ToInt32 returns 0 for a null string, parses "42" as 42, throws FormatException
        /// for non-numeric text and throws OverflowException outside the Int32 range.
        /// </summary>
        internal static int ToInt32(string value, IFormatProvider provider)
        {
            return Convert.ToInt32(value, provider);
        }

        internal static object GetParameterViewModel(IDriveParameterSource parameterSource, int group, int index)
        {
            return parameterSource.GetParameterViewModel(group, index);
        }

        /// <summary>
        /// Unlike the Value and ValueAsObject getters below, this one keeps its static type, so
        /// callers can switch on the DriveParameterType result without casting.
        /// </summary>
        internal static DriveParameterType GetParameterType(ParameterViewModel parameter)
        {
            return parameter.Type;
        }

        internal static object GetParameterValueAsObject(ParameterViewModel parameter)
        {
            return parameter.ValueAsObject;
        }

        internal static object GetParameterValue(ParameterViewModel parameter)
        {
            return parameter.Value;
        }

        /// <summary>
        /// ToArray copies the list, so adding to the list later does not change the array already
        /// stored on an item.
        /// </summary>
        internal static Element[] ToElementArray(List<Element> elements)
        {
            return elements.ToArray();
        }

        internal static void SetElements(Compatibilityitem item, Element[] elements)
        {
            item.elements = elements;
        }

        /// <summary>
        /// The binary flag and the path parts go straight to the file system service; the content
        /// comes back as object, so callers must cast it.
        /// </summary>
        internal static object ReadFileContent(IDriveFileSystem fileSystem, int channel, int driveNode, string path, string fileName, bool binary)
        {
            return fileSystem.ReadFileContent(channel, driveNode, path, fileName, binary);
        }

        /// <summary>
        /// Encoding.ASCII decodes every byte above 0x7F as '?', so non-ASCII content is lost when
        /// GetString decodes with it.
        /// </summary>
        internal static Encoding GetAsciiEncoding()
        {
            return Encoding.ASCII;
        }

        internal static string GetString(Encoding encoding, byte[] bytes)
        {
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// Only the listed characters are removed, and only at both ends: trimming "1.0\0\0" with
        /// '\0' gives "1.0", while spaces stay.
        /// </summary>
        internal static string TrimChars(string text, char[] trimChars)
        {
            return text.Trim(trimChars);
        }

        internal static string TrimWhitespace(string text)
        {
            return text.Trim();
        }

        internal static void SetLicenses(Compatibilityitem item, object[] licenses)
        {
            item.licenses = licenses;
        }

        /// <summary>
        /// Copies the list into a new array, so changes to the list after this call do not reach
        /// the request.
        /// </summary>
        internal static Compatibilityitem[] ToCompatibilityItemArray(List<Compatibilityitem> items)
        {
            return items.ToArray();
        }

        internal static void SetCompatibilityItems(FirmwarePOSTCompatibility request, Compatibilityitem[] items)
        {
            request.compatibilityItems = items;
        }

        internal static void SetTags(FirmwarePOSTCompatibility request, string[] tags)
        {
            request.tags = tags;
        }

        /// <summary>
        /// The POST response comes back as object; any exception from the API call passes straight
        /// to the caller.
        /// </summary>
        internal static object SearchCompatibility(DefaultApi api, FirmwarePOSTCompatibility request)
        {
            return api.FirmwaresCompatibilitySearchPost(request);
        }

        internal static object GetDriveListName(DriveListUpdateAvailable driveUpdate)
        {
            return driveUpdate.DriveName;
        }

        internal static object GetDriveName(IBaseDrive drive)
        {
            return drive.Name;
        }

        /// <summary>
        /// Task.Factory schedules on TaskScheduler.Current, not always the thread pool.
        /// </summary>
        internal static TaskFactory GetTaskFactory()
        {
            return Task.Factory;
        }

        /// <summary>
        /// The returned Task is boxed as object; an exception thrown by the action is stored in the
        /// task instead of reaching this caller.
        /// </summary>
        internal static object StartNew(TaskFactory factory, Action action)
        {
            return factory.StartNew(action);
        }

        internal static int GetDriveCount(List<IUiDrive> drives)
        {
            return drives.Count;
        }

        /// <summary>
        /// The id, compatibilityName and performUpdate values go to the API unchanged, and the
        /// result is returned as object.
        /// </summary>
        internal static object GetCompatibilityDetails(DefaultApi api, string id, string compatibilityName, bool performUpdate)
        {
            return api.GetFirmwareCompatibilityDetails(id, compatibilityName, performUpdate);
        }

        internal static object GetCompatibilityFirmwareItems(CompatibilityFirmware compatibility)
        {
            return compatibility.Items;
        }

        internal static object GetCloudUpdateId(FirmwareCloudUpdate update)
        {
            return update.Id;
        }
    }
}
