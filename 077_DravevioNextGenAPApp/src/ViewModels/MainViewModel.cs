using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

namespace Dravevio.NextGenAP.App.ViewModels
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Dravevio.NextGenAP.App.ViewModels.Printing;
    using Dravevio.NextGenAP.App.Views.Printing;
    using Dravevio.NextGenAP.Controls;
    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.Hosts;
    using Dravevio.NextGenAP.Controls.SequenceElements;
    using Dravevio.NextGenAP.Core.Converters;
    using Dravevio.NextGenAP.Core.Factories;
    using Dravevio.NextGenAP.Core.Models;
    using Dravevio.Tools.Common.Localization;
    using Dravevio.Tools.Common.Messaging;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Unity;
    using Dravevio.NextGenAP.App.Messages;

 using Microsoft.Practices.Prism.Logging;
    using global::Core.Lib.UserControls.MessageWindowServices;
    using global::Core.Lib.Interface;
    using global::Core.Lib.BaseClass;

    /// <summary>
    /// Specificies the view model for the NextGenAP Tool.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// Define the message window service object
        /// </summary>
        private readonly IMessageWindowService messageWindowService;

        /// <summary>
        /// A value indicating whether this application is standalone.
        /// </summary>
        private bool standaloneApp;

        /// <summary>
        /// The blocks sequenceHost
        /// </summary>
        private SequenceHost sequenceHost;

        /// <summary>
        /// The drive settings
        /// </summary>
        private DriveSettings driveSettings;

        /// <summary>
        /// The internal max block count
        /// </summary>
        private uint internalMaxBlockCount;

        /// <summary>
        /// The internal current block count
        /// </summary>
        private uint internalCurrentBlockCount;

        /// <summary>
        /// The internal block value
        /// </summary>
        private uint internalBlockValue;

        /// <summary>
        /// The internal printing mode
        /// </summary>
        private bool internalPrintingMode;

        /// <summary>
        /// The available blocks
        /// </summary>
        private ObservableCollection<GroupedElementViewModel> availableBlocks;

        /// <summary>
        /// The available inputs
        /// </summary>
        private ObservableCollection<GroupedElementViewModel<BaseBlockIoElement>> availableInputs;

        /// <summary>
        /// The available outputs
        /// </summary>
        private ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>> availableOutputs;

        /// <summary>
        /// The available states
        /// </summary>
        private ObservableCollection<GroupedElementViewModel<SequenceStateElement>> availableStates;

        /// <summary>
        /// The available state transition outputs
        /// </summary>
        private ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>> availableStateTransitionOutputs;

        /// <summary>
        /// The import blocks.
        /// </summary>
        private AsyncCommandWithParameterAndResult<string, BlockFileImportResult> importBlocksCommand;

        /// <summary>
        /// The import blocks and program from zip.
        /// </summary>
        private AsyncCommandWithParameterAndResult<string, BlockFileAndProgramFileImportResult> importBlocksAndProgramFromZipCommand;

        /// <summary>
        /// The import blocks from drive.
        /// </summary>
        private AsyncCommandWithParameterAndResult<byte[], BlockFileImportResult> importBlocksFromDriveCommand;

        /// <summary>
        /// The open binary file zip.
        /// </summary>
        private DelegateCommand<string> openBinaryFileZip;

        /// <summary>
        /// The open diagram binary command with parameter.
        /// </summary>
        private DelegateCommand<string> openDiagramBinaryCommand;

        /// <summary>
        /// The start editing command.
        /// </summary>
        private DelegateCommand startEditingCommand;

        /// <summary>
        /// The download to drive command.
        /// </summary>
        private DelegateCommand downloadToDriveCommand;

        /// <summary>
        /// The start program command.
        /// </summary>
        private DelegateCommand startProgramCommand;

        /// <summary>
        /// The erase program command.
        /// </summary>
        private DelegateCommand eraseProgramCommand;

        /// <summary>
        /// The current block count color
        /// </summary>
        private Brush currentBlockCountColor;

        /// <summary>
        /// The current block count
        /// </summary>
        private int currentBlockCount;

        /// <summary>
        /// The max block count
        /// </summary>
        private int maxBlockCount;

        /// <summary>
        /// The download button tool tip
        /// </summary>
        private string downloadButtonToolTip;

        /// <summary>
        /// The block count indicator visibility
        /// </summary>
        private Visibility blockCountIndicatorVisibility;

        /// <summary>
        /// The selected element document
        /// </summary>
        private FlowDocument selectedElementDocument;

        /// <summary>
        /// The work mode
        /// </summary>
        private volatile ApWorkMode workMode;

        /// <summary>
        /// The sequence diagram programming supported
        /// </summary>
        private bool sequenceDiagramProgrammingSupported;

        /// <summary>
        /// The is maximized
        /// </summary>
        private bool isMaximized;

        /// <summary>
        /// The base program expander is expanded
        /// </summary>
        private bool baseProgramExpanderIsExpanded;

        /// <summary>
        /// The print settings control
        /// </summary>
        private PrintSettingsControl printSettingsControl;

        /// <summary>
        /// The program state flag
        /// </summary>
        private bool isProgramLoaded;

        /// <summary>
        /// The program data
        /// </summary>
        private byte[] programData;

        /// <summary>
        /// The program size
        /// </summary>
        private uint programSize;

        /// <summary>
        /// The block count state flag
        /// </summary>
        private bool blockCountExceeded;

        /// <summary>
        /// The drive state flag
        /// </summary>
        private bool isDriveConnected;

        /// <summary>
        /// The first path value
        /// </summary>
        private readonly string tempFolderPath;

        /// <summary>
        /// The second path value
        /// </summary>
        private readonly string programFilePath;

        /// <summary>
        /// The third path value
        /// </summary>
        private readonly string blocksFilePath;

        /// <summary>
        /// The printing scale
        /// </summary>
        private PrintingScale scaleMode;

        /// <summary>
        /// The print settings view model
        /// </summary>
        private PrintSettingsViewModel printSettingsViewModel;

        /// <summary>
        /// The first state element
        /// </summary>
        private SequenceStateElement selectedStateElement;

        /// <summary>
        /// The second state element
        /// </summary>
        private SequenceStateElement previousStateElement;

        /// <summary>
        /// The first additional command
        /// </summary>
        private DelegateCommand printCommand;

        /// <summary>
        /// The second additional command
        /// </summary>
        private DelegateCommand exportCommand;

        /// <summary>
        /// The program metadata
        /// </summary>
        private ProgramMetadata programMetadata;

        /// <summary>
        /// The drive program metadata
        /// </summary>
        private ProgramMetadata driveProgramMetadata;

        /// <summary>
        /// The background worker
        /// </summary>
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// The selected io element
        /// </summary>
        private BaseIoElement selectedIoElement;

        /// <summary>
        /// The drive accessibility
        /// </summary>
        private DriveAccessibility driveAccessibility;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MainViewModel" /> is standalone.
        /// </summary>
        /// <value>
        /// <c>true</c> if standalone; otherwise, <c>false</c>.
        /// </value>
        public bool StandaloneApp
        {
            get => this.standaloneApp;
            // This is a plain flag with no notification. Views read it once, when they bind.
            set => this.standaloneApp = value;
        }


        /// <summary>
        /// Gets or sets the available sequence states.
        /// </summary>
        /// <value>
        /// The available sequence states.
        /// </value>
        public ObservableCollection<GroupedElementViewModel> AvailableBlocks
        {
            get => this.availableBlocks;
            // This setter raises no change notification. If the collection is replaced after the
            // view has bound to it, the view keeps showing the old collection. Only changes made
            // inside the current collection reach the view.
            set => this.availableBlocks = value;
        }

        /// <summary>
        /// Gets or sets the available inputs.
        /// </summary>
        /// <value>
        /// The available inputs.
        /// </value>
        public ObservableCollection<GroupedElementViewModel<BaseBlockIoElement>> AvailableInputs
        {
            get => this.availableInputs;
            // This setter raises no change notification either. Replacing the collection after
            // binding has the same effect as for AvailableBlocks.
            set => this.availableInputs = value;
        }

        /// <summary>
        /// Gets or sets the available outputs.
        /// </summary>
        /// <value>
        /// The available outputs.
        /// </value>
        public ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>> AvailableOutputs
        {
            get => this.availableOutputs;
            // This setter raises no change notification, so only in-place changes to the current
            // collection reach the view.
            set => this.availableOutputs = value;
        }

        /// <summary>
        /// Gets or sets the available states.
        /// </summary>
        /// <value>
        /// The available states.
        /// </value>
        public ObservableCollection<GroupedElementViewModel<SequenceStateElement>> AvailableStates
        {
            get => this.availableStates;
            // This setter raises no change notification, so only in-place changes to the current
            // collection reach the view.
            set => this.availableStates = value;
        }

        /// <summary>
        /// Gets or sets the available state transition outputs.
        /// </summary>
        /// <value>
        /// The available state transition outputs.
        /// </value>
        public ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>> AvailableStateTransitionOutputs
        {
            get => this.availableStateTransitionOutputs;
            // This setter raises no change notification, so only in-place changes to the current
            // collection reach the view.
            set => this.availableStateTransitionOutputs = value;
        }

        /// <summary>
        /// Gets the import blocks command.
        /// </summary>
        /// <value>
        /// The import blocks command.
        /// </value>
        public AsyncCommandWithParameterAndResult<string, BlockFileImportResult> ImportBlocksCommand
        {
            get => this.importBlocksCommand;
            // This setter raises no notification. A command assigned after the view has bound to
            // it is not picked up by that binding.
            set => this.importBlocksCommand = value;
        }

        /// <summary>
        /// Gets the import blocks and program from zip command.
        /// </summary>
        /// <value>
        /// The import blocks and program from zip command.
        /// </value>
        public AsyncCommandWithParameterAndResult<string, BlockFileAndProgramFileImportResult>
            ImportBlocksAndProgramFromZipCommand
        {
            get => this.importBlocksAndProgramFromZipCommand;
            // This setter raises no notification. A command assigned after binding is not picked
            // up by that binding.
            set => this.importBlocksAndProgramFromZipCommand = value;
        }

        /// <summary>
        /// Gets the import blocks from drive command.
        /// </summary>
        /// <value>
        /// The import blocks from drive command.
        /// </value>
        public AsyncCommandWithParameterAndResult<byte[], BlockFileImportResult> ImportBlocksFromDriveCommand
        {
            get => this.importBlocksFromDriveCommand;
            // This setter raises no notification. A command assigned after binding is not picked
            // up by that binding.
            set => this.importBlocksFromDriveCommand = value;
        }

        /// <summary>
        /// Gets open command.
        /// </summary>
        /// <value>
        /// The save command.
        /// </value>
        public DelegateCommand<string> SaveToZipCommand
        {
            // The public name SaveToZipCommand is backed by the field openBinaryFileZip. Anything
            // that reads the field directly gets the same command instance as this property.
            get => this.openBinaryFileZip;
            set => this.openBinaryFileZip = value;
        }

        /// <summary>
        /// Gets the open diagram binary command.
        /// </summary>
        /// <value>
        /// The open diagram binary command.
        /// </value>
        public DelegateCommand<string> OpenDiagramBinaryCommand
        {
            // EnableUserInterface executes this command when the operation mode is entered, and
            // skips it while the command is null.
            get => this.openDiagramBinaryCommand;
            set => this.openDiagramBinaryCommand = value;
        }

        /// <summary>
        /// Gets the start editing command.
        /// </summary>
        /// <value>
        /// The start editing command.
        /// </value>
        public DelegateCommand StartEditingCommand
        {
            get => this.startEditingCommand;
            // This setter raises no notification, so the command must be assigned before the view
            // binds to it.
            set => this.startEditingCommand = value;
        }

        /// <summary>
        /// Gets the download to drive command.
        /// </summary>
        /// <value>
        /// The download to drive command.
        /// </value>
        public DelegateCommand DownloadToDriveCommand
        {
            get => this.downloadToDriveCommand;
            // This setter raises no notification, so the command must be assigned before the view
            // binds to it.
            set => this.downloadToDriveCommand = value;
        }

        /// <summary>
        /// Gets the start program command.
        /// </summary>
        /// <value>
        /// The start program command.
        /// </value>
        public DelegateCommand StartProgramCommand
        {
            get => this.startProgramCommand;
            // This setter raises no notification, so the command must be assigned before the view
            // binds to it.
            set => this.startProgramCommand = value;
        }

        /// <summary>
        /// Gets the erase program command.
        /// </summary>
        /// <value>
        /// The erase program command.
        /// </value>
        public DelegateCommand EraseProgramCommand
        {
            get => this.eraseProgramCommand;
            // This setter raises no notification, so the command must be assigned before the view
            // binds to it.
            set => this.eraseProgramCommand = value;
        }

        /// <summary>
        /// Gets or sets the current block count color.
        /// </summary>
        /// <value>
        /// The current block count color.
        /// </value>
        public Brush CurrentBlockCountColor
        {
            get => this.currentBlockCountColor;

            set
            {
                // The notification below is raised on every assignment, even when the brush is the
                // same one.
                this.currentBlockCountColor = value;
                this.OnPropertyChanged(nameof(this.CurrentBlockCountColor));
            }
        }

        /// <summary>
        /// Gets or sets the current block count.
        /// </summary>
        /// <value>
        /// The current block count.
        /// </value>
        public int CurrentBlockCount
        {
            get => this.currentBlockCount;

            set
            {
                // The value is not checked against MaxBlockCount here. Any comparison of the two
                // has to be done by the caller.
                this.currentBlockCount = value;
                this.OnPropertyChanged(nameof(this.CurrentBlockCount));
            }
        }

        /// <summary>
        /// Gets or sets the maximum block count.
        /// </summary>
        /// <value>
        /// The maximum block count.
        /// </value>
        public int MaxBlockCount
        {
            get => this.maxBlockCount;

            set
            {
                // Notification is raised on every assignment, including when the value is
                // unchanged.
                this.maxBlockCount = value;
                this.OnPropertyChanged(nameof(this.MaxBlockCount));
            }
        }

        /// <summary>
        /// Gets or sets the download button tool tip.
        /// </summary>
        /// <value>
        /// The download button tool tip.
        /// </value>
        public string DownloadButtonToolTip
        {
            get => this.downloadButtonToolTip;

            set
            {
                // Notification is raised on every assignment, including when the text is
                // unchanged.
                this.downloadButtonToolTip = value;
                this.OnPropertyChanged(nameof(this.DownloadButtonToolTip));
            }
        }

        /// <summary>
        /// Gets or sets the block count indicator visibility.
        /// </summary>
        /// <value>
        /// The block count indicator visibility.
        /// </value>
        public Visibility BlockCountIndicatorVisibility
        {
            get => this.blockCountIndicatorVisibility;

            set
            {
                // Notification is raised on every assignment, including when the visibility is
                // unchanged.
                this.blockCountIndicatorVisibility = value;
                this.OnPropertyChanged(nameof(this.BlockCountIndicatorVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the selected element document.
        /// </summary>
        public FlowDocument SelectedElementDocument
        {
            get
            {
                return this.selectedElementDocument;
            }

            set
            {
                // The document is stored by reference, not copied. A change made later to the same
                // document is not announced through this property.
                this.selectedElementDocument = value;
                this.OnPropertyChanged(nameof(this.SelectedElementDocument));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is printing mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is printing mode; otherwise, <c>false</c>.
        /// </value>
        public bool PrintingMode
        {
            get => this.internalPrintingMode;

            set
            {
                // The backing field is named internalPrintingMode. Notification is raised on every
                // assignment.
                this.internalPrintingMode = value;
                this.OnPropertyChanged(nameof(this.PrintingMode));
            }
        }

        /// <summary>
        /// Gets or sets the work mode.
        /// </summary>
        /// <value>
        /// The work mode.
        /// </value>
        public ApWorkMode WorkMode
        {
            get => this.workMode;

            set
            {
                // The backing field is volatile, so reads of the mode from other threads see the
                // latest written value.
                this.workMode = value;

                this.OnPropertyChanged(nameof(this.WorkMode));

                // This runs on every assignment, even when the value is unchanged. Assigning
                // WorkMode_Operation again therefore republishes the message and reruns the open
                // command.
                this.EnableUserInterface();
            }
        }

        /// <summary>
        /// Enables the user interface.
        /// </summary>
        private void EnableUserInterface()
        {
            // Only the operation and programming modes publish a message. Any other mode leaves
            // the user interface state as it was.
            if (this.WorkMode == ApWorkMode.WorkMode_Operation)
            {
                // DriveSettings is read here without a null check, so it must be set before
                // WorkMode is assigned. CanReadSequenceProgram is passed as both arguments of the
                // message.
                this.Messager.Publish(new EnableUserInterfaceMessage(this.DriveSettings.CanReadSequenceProgram, this.DriveSettings.CanReadSequenceProgram));

                // The command is checked before it is used, so WorkMode can be set before the
                // commands are created without throwing.
                if (this.OpenDiagramBinaryCommand != null)
                {
                    // The command runs with a null parameter. Its handler has to accept null as
                    // the case of no explicit file path.
                    this.openDiagramBinaryCommand.Execute(null);
                }

                // The host may still be unset when the mode is first assigned, so the call is
                // skipped in that case.
                if (this.SequenceHost != null)
                {
                    this.SequenceHost.DisableOperationMode();
                }
            }
            else if (this.WorkMode == ApWorkMode.WorkMode_Programming)
            {
                // This mirrors the operation branch and passes the same two drive flags, but in a
                // DisableUserInterfaceMessage.
                this.Messager.Publish(new DisableUserInterfaceMessage(this.DriveSettings.CanReadSequenceProgram, this.DriveSettings.CanReadSequenceProgram));
            }
        }

        /// <summary>
        /// Gets or sets a value that identifies if the sequence diagram programming is supported
        /// </summary>
        public bool SequenceProgrammingSupported
        {
            get
            {
                return this.sequenceDiagramProgrammingSupported;
            }

            set
            {
                // Notification is raised on every assignment, including when the value is
                // unchanged.
                this.sequenceDiagramProgrammingSupported = value;
                this.OnPropertyChanged(nameof(this.SequenceProgrammingSupported));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is maximized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is maximized; otherwise, <c>false</c>.
        /// </value>
        public bool IsMaximized
        {
            get => this.isMaximized;
            set
            {
                // Notification is raised on every assignment, including when the value is
                // unchanged.
                this.isMaximized = value;
                this.OnPropertyChanged(nameof(this.IsMaximized));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the program expander is expanded.
        /// </summary>
        public bool BaseProgramExpanderIsExpanded
        {
            get => this.baseProgramExpanderIsExpanded;

            set
            {
                // The value is stored before either notification is raised, so listeners of both
                // properties read the new state.
                this.baseProgramExpanderIsExpanded = value;
                this.OnPropertyChanged(nameof(this.BaseProgramExpanderIsExpanded));

                // SequenceProgramExpanderIsExpanded derives its value from this one, so it needs
                // its own notification here. Without it, a view bound only to the sequence
                // expander would never refresh.
                this.OnPropertyChanged(nameof(this.SequenceProgramExpanderIsExpanded));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sequence program expander is expanded.
        /// </summary>
        public bool SequenceProgramExpanderIsExpanded
        {
            // This property has no field of its own. It is always the inverse of
            // BaseProgramExpanderIsExpanded, so exactly one of the two expanders reports as
            // expanded.
            get => !this.BaseProgramExpanderIsExpanded;

            // Setting this goes through the BaseProgramExpanderIsExpanded setter, so change
            // notifications are raised for both properties from that one place.
            set => this.BaseProgramExpanderIsExpanded = !value;
        }
    }
}
