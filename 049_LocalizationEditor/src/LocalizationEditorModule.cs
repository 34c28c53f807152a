/*
 * Declares the interfaces the localization editor works through and the module that registers
 * their implementations in the Unity container. The interfaces cover drive data access, reading
 * and generating text and params files (with a validity level), mapping-file parsing, and
 * localizable items. Initialize registers each implementation and then resolves the items service
 * once, which the module keeps until Dispose. The menu handler opens a drive-selection dialog and
 * then activates an editor window for the chosen drive. CanClose asks every open editor view
 * whether it may close, and ShutDown disposes the held services.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls;
using LocalizationEditor.DriveTextFileHandling;
using LocalizationEditor.Services;
using LocalizationEditor.ViewModels;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LocalizationEditor
{
    public interface IDriveDataProvider : IDisposable
    {
        string GetDefaultText(int channel, int node, uint textId);
        byte[] GetFileContent(int channel, int node, string fileName);
        string GetText(int channel, int node, uint textId);
        bool UpdateFileContent(int channel, int node, string fileName, byte[] fileContent);
    }
}

namespace LocalizationEditor.DriveTextFileHandling
{
    /// <summary>
    /// The readers return one of these values alongside their parsed container, so callers get both
    /// the data and how well-formed it was.
    /// </summary>
    public enum ValidityLevel { Valid, Inconsistent, IncorrectFormat };

    public interface IDriveParamsFileGenerator
    {
        byte[] GenerateParamsFileContent(ParamsContainer paramsContainer);
    }

    /// <summary>
    /// The tuple pairs the parsed ParamsContainer with a ValidityLevel, so a caller must check the
    /// level before trusting the container.
    /// </summary>
    public interface IDriveParamsFileReader
    {
        (ParamsContainer paramsContainer, ValidityLevel validityLevel) ReadDriveParamsFile(byte[] driveParamsFileContents);
    }
    public interface IDriveTextFileGenerator
    {
        byte[] GenerateTextFileContent(CustomTextContainer customTextContainer);
    }

    public interface IDriveTextFileReader
    {
        (CustomTextContainer customTextContainer, ValidityLevel validityLevel) ReadDriveTextFile(byte[] driveTextFileContents);
    }
}

namespace LocalizationEditor.Services
{
    public interface IMappingFileParser : IDisposable
    {
        List<LocalizableItem> Parse(byte[] fileContent);
    }

    public interface ILocalizableItemsService : IDisposable
    {
        void AttachToDrive(int channel, int node);
        IEnumerable<Translation> GetAllTranslations(List<LocalizableItem> items);
        List<LocalizableItem> GetEditableItems();
        bool? IsContactInfoEnabled(int channel, int node);
        bool SwitchContactInfoVisibility(int channel, int node, bool ifContactInfoEnabled);
        bool UpdateEditableItems(List<LocalizableItem> items);
    }
}

namespace LocalizationEditor.ViewModels
{
    public enum TextItemType { None, ContactInfo, SimpleItem, GenericEvent, WarningEvent, FaultEvent };
}

namespace LocalizationEditor
{
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("DriveNavigationProModule")]
    [ModuleDependency("WindowManagerModule")]
    [Module(ModuleName = "LocalizationEditorModule")]
    public sealed partial class LocalizationEditorModule : ModuleBase, IDisposable
    {
        private IWindowActivator AppWindowActivator { get; set; }

        /// <summary>
        /// All on an empty list returns true, so the module closes when no editor is open.
        /// </summary>
        public override bool CanClose()
        {
            IList<IDriveViewModel> driveViewModels = GetDriveViewModels();
            if (driveViewModels == null)
            {
                return true;
            }
            // A null view model, or a view that is not IViewWithClosing, counts as closable. With
            // two editors whose views answer true and false, All stops at the false one and the
            // module refuses to close.
            return driveViewModels.All(q => ((q?.View as IViewWithClosing)?.CanClose.Invoke()) ?? true);
        }

        public void Dispose()
        {
            windowActivator?.Dispose();
            selectDriveWindowProvider?.Dispose();
            localizableItemsService?.Dispose();

            // The menubar and site explorer services are only dropped here, not disposed.
            menubarModuleService = null;
            siteExplorerModuleService = null;
        }

        public override void Initialize()
        {
            base.Initialize();

            // RegisterType without a lifetime manager gives a new instance on each Resolve. These
            // mappings must exist before the Resolve below, because Unity cannot construct a bare
            // interface type.
            unityContainer.RegisterType<IMappingFileParser, MappingFileParser>();
            unityContainer.RegisterType<IDriveDataProvider, LocalizationEditor.Services.DriveDataProvider>();
            unityContainer.RegisterType<ILocalizableItemsService, LocalizableItemsService>();
            unityContainer.RegisterType<IDriveTextFileReader, DriveTextFileReader>();
            unityContainer.RegisterType<IDriveTextFileGenerator, DriveTextFileGenerator>();
            unityContainer.RegisterType<IDriveParamsFileReader, DriveParamsFileReader>();
            unityContainer.RegisterType<IDriveParamsFileGenerator, DriveParamsFileGenerator>();
            unityContainer.RegisterType<IGridViewEditionHandler, GridViewEditionHandler>();

            // The service is resolved once and held so that Dispose can release this same
            // instance.
            localizableItemsService = unityContainer.Resolve<ILocalizableItemsService>();
        }

        public override void ShutDown()
        {
            base.ShutDown();
            // Dispose runs after the base shutdown, so the services stay usable while
            // base.ShutDown executes.
            Dispose();
        }

        private IList<IDriveViewModel> GetDriveViewModels()
        {
            // Only EditorViewModel windows are gathered, and they are copied into a list of
            // IDriveViewModel so CanClose can work through the interface.
            IList<EditorViewModel> editorViewModels = AppWindowActivator.GetViewModels<EditorViewModel>();
            var driveViewModels = new List<IDriveViewModel>();
            driveViewModels.AddRange(editorViewModels);
            return driveViewModels;
        }

        private void OnLocalizationEditorMenuClicked(object obj)
        {
            // A false result from the dialog, such as a cancel, ends the handler without opening
            // anything.
            if (!selectDriveWindowProvider.ShowDialog())
            {
                return;
            }

            var selectedDrive = selectDriveWindowProvider.Selected;
            if (selectedDrive == null) return;

            // The window is identified by the drive's name, channel and node, and the two trailing
            // arguments are passed as null.
            windowActivator.ActivateWindow<EditorViewModel>(selectedDrive.Name, selectedDrive.Channel, selectedDrive.DriveNode, "EditorView", null, null);
        }
    }
}
