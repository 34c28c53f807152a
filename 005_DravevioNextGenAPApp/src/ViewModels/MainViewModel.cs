using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.App.Messages;
using Dravevio.NextGenAP.App.Models;
using Dravevio.NextGenAP.App.ViewModels;
using Dravevio.NextGenAP.App.ViewModels.Printing;
using Dravevio.NextGenAP.App.Views;
using Dravevio.NextGenAP.App.Views.Interface;
using Dravevio.NextGenAP.App.Views.Printing;
using Dravevio.NextGenAP.App.Views.Program;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io.Infrastructure;
using Dravevio.NextGenAP.Controls.Sequence.Interfaces;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Converters;
using Dravevio.NextGenAP.Core.Factories;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Serializing;
using Dravevio.NextGenAP.Core.Serializing.Sequence;
using Dravevio.NextGenAP.Io;
using Dravevio.NextGenAP.Io.Exceptions;
using Dravevio.NextGenAP.Io.Extensions;
using Dravevio.NextGenAP.VisionSensor.Contracts;
using Dravevio.NextGenAP.VisionSensor.Requests;
using Ionic.Zip;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Dravevio.Tools.Common.Messaging;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Generics;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.ViewModel;
using Core.Lib.Other;

using NextGenAP.System.Contracts;
using NextGenAP.System.Requests;
using NextGenAP.System.Requests.MessageBoxes;
using Dravevio.NextGenAP.Controls.Cross;
using Dravevio.Tools.Common.Localization;
using System.ComponentModel.Composition;

namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>
    /// Central view model for NextGenAP.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        private uint _programChecksum;
        private uint _driveProgramChecksum;
        private uint _downloadedProgramChecksum;
        private bool _printingMode;
        private FlowDocument _selectedElementDocument;
        /// <summary>
        /// Volatile so a read on another thread sees the latest mode without a lock. Only a single
        /// read or write is atomic; a check followed by a set is not.
        /// </summary>
        private volatile ApWorkMode _workMode;
        private bool _sequenceProgrammingSupported;
        private bool _isMaximized;
        private bool _isBusy;
        private byte[] _driveBlockFile;
        private uint _driveBlockFileChecksum;
        private string _downloadButtonToolTip;
        private int _currentBlockCount;
        private int _maxBlockCount;
        private bool _isInitialized;
        private Brush _currentBlockCountColor;
        private Visibility _blockCountIndicatorVisibility;
        private bool _baseProgramExpanderIsExpanded;
        private readonly string _programFileName;
        private readonly string _blockFileName;
        private readonly string _metadataFileName;
        private PrintSettingsControl _printSettingsControl;
        private PrintingScale _printingScale;
        private PrintSettingsViewModel _printSettingsViewModel;
        private SequenceStateElement _initialState;
        private SequenceStateElement _selectedState;
        private DelegateCommand _printCommand;
        private DelegateCommand _cancelPrintCommand;
        private SequenceHost _sequenceHost;
        private DriveSettings _driveSettings;
        private ProgramMetadata _currentProgram;
        private ProgramMetadata _driveProgram;
        private BackgroundWorker _backgroundWorker;
        private BaseIoElement _selectedIoElement;
        private DriveAccessibility _driveAccessibility;

        /// <summary>
        /// Flag if SequenceApp is started from command line or via NextGenAP.
        /// </summary>
        public bool StandaloneApp { get; set; }

        /// <summary>
        /// All available <see cref="BaseBlockElement"/>s grouped by color.
        /// </summary>
        public ObservableCollection<GroupedElementViewModel> AvailableBlocks { get; set; }

        /// <summary>
        /// All available inputs grouped by terminal.
        /// </summary>
        public ObservableCollection<GroupedElementViewModel<BaseBlockIoElement>> AvailableInputs { get; set; }

        /// <summary>
        /// All available outputs grouped by terminal.
        /// </summary>
        public ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>> AvailableOutputs { get; set; }

        /// <summary>
        /// All available <see cref="SequenceStateElement"/>s grouped by color.
        /// </summary>
        public ObservableCollection<GroupedElementViewModel<SequenceStateElement>> AvailableStates { get; set; }

        /// <summary>
        /// All available state transition outputs.
        /// </summary>
        public ObservableCollection<GroupedElementViewModel<BaseDiagramOutputElement>> AvailableStateTransitionOutputs { get; set; }

        /// <summary>
        /// Asynchronous command to import <see cref="BaseBlockElement"/>s including filename and result.
        /// </summary>
        public AsyncCommandWithParameterAndResult<string, BlockFileImportResult> ImportBlocksCommand { get; set; }

        /// <summary>
        /// Asynchronous command to import <see cref="BaseBlockElement"/>s including <see cref="ProgramMetadata"/> from zip file including filename and result.
        /// </summary>
        public AsyncCommandWithParameterAndResult<string, BlockFileAndProgramFileImportResult> ImportBlocksAndProgramFromZipCommand { get; set; }

        /// <summary>
        /// Asynchronous command to import blocks from a block file given as a byte array, including
        /// result.
        /// </summary>
        public AsyncCommandWithParameterAndResult<byte[], BlockFileImportResult> ImportBlocksFromDriveCommand { get; set; }

        /// <summary>
        /// Command for handling saving the program to zip file.
        /// </summary>
        public DelegateCommand<string> SaveToZipCommand { get; set; }

        /// <summary>
        /// Command to execute when the program manager should open a zipped program binary.
        /// </summary>
        public DelegateCommand<string> OpenDiagramBinaryCommand { get; set; }

        /// <summary>
        /// Command for handling editing the program from zip file if he is cut for program on external devices (PLC).
        /// </summary>
        public DelegateCommand StartEditingCommand { get; set; }

        /// <summary>
        /// Command to execute when the <see cref="ProgramManager"/> should download the <see cref="ProgramMetadata"/> to the drive.
        /// </summary>
        public DelegateCommand DownloadToDriveCommand { get; set; }

        /// <summary>
        /// Command to execute when the <see cref="ProgramManager"/> should start the drive with current <see cref="ProgramMetadata"/>.
        /// </summary>
        public DelegateCommand StartProgramCommand { get; set; }

        /// <summary>
        /// Command to execute when the <see cref="ProgramManager"/> should erase the current <see cref="ProgramMetadata"/> from the drive.
        /// </summary>
        public DelegateCommand EraseProgramCommand { get; set; }

        /// <summary>
        /// Shows the blockcount of program with markers, also dependent from mode.
        /// </summary>
        public Brush CurrentBlockCountColor
        {
            get => _currentBlockCountColor;
            // Raises PropertyChanged on every set, whether or not the value changed, as do the
            // other setters in this class.
            set
            {
                _currentBlockCountColor = value;
                RaisePropertyChanged(nameof(CurrentBlockCountColor));
            }
        }

        /// <summary>
        /// Shows the blockcount of program.
        /// </summary>
        public int CurrentBlockCount
        {
            get => _currentBlockCount;
            set
            {
                _currentBlockCount = value;
                RaisePropertyChanged(nameof(CurrentBlockCount));
            }
        }

        /// <summary>
        /// Shows the max blockcount in the diagram.
        /// </summary>
        public int MaxBlockCount
        {
            get => _maxBlockCount;
            set
            {
                _maxBlockCount = value;
                RaisePropertyChanged(nameof(MaxBlockCount));
            }
        }

        /// <summary>
        /// Shows the tooltip of the download button.
        /// </summary>
        public string DownloadButtonToolTip
        {
            get => _downloadButtonToolTip;
            set
            {
                _downloadButtonToolTip = value;
                RaisePropertyChanged(nameof(DownloadButtonToolTip));
            }
        }

        /// <summary>
        /// Visibility of the block count indicator.
        /// </summary>
        public Visibility BlockCountIndicatorVisibility
        {
            get => _blockCountIndicatorVisibility;
            set
            {
                _blockCountIndicatorVisibility = value;
                RaisePropertyChanged(nameof(BlockCountIndicatorVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the flow document containing the details of the selected element on the diagram.
        /// </summary>
        public FlowDocument SelectedElementDocument
        {
            get => _selectedElementDocument;
            set
            {
                _selectedElementDocument = value;
                RaisePropertyChanged(nameof(SelectedElementDocument));
            }
        }

        /// <summary>
        /// Gets or sets printing mode. In this mode the diagram is visible for printing.
        /// </summary>
        public bool PrintingMode
        {
            get => _printingMode;
            set
            {
                _printingMode = value;
                RaisePropertyChanged(nameof(PrintingMode));
            }
        }

        /// <summary>
        /// Gets/sets the work mode that defines how the app behaves.
        /// </summary>
        public ApWorkMode WorkMode
        {
            get => _workMode;
            set
            {
                _workMode = value;
                RaisePropertyChanged(nameof(WorkMode));
                // Runs on every set, even when the value is unchanged, so assigning the same mode
                // again republishes the enable or disable message.
                OnWorkModeChanged();
            }
        }

        /// <summary>
        /// Keeps the jumper, the open command and the interface enable state in step with WorkMode.
        /// </summary>
        private void OnWorkModeChanged()
        {
            // Single throws InvalidOperationException unless exactly one jumper is named
            // "run_on_mf_drive". When SequenceHost is null this step is skipped and the rest of
            // the method still runs.
            SequenceHost?.SetJumper(SequenceHost.Jumpers.Single(q => q.Name == "run_on_mf_drive"));
            // Makes bound controls re-query CanExecute after the mode change. This is skipped
            // while the command is still unassigned.
            OpenDiagramBinaryCommand?.RaiseCanExecuteChanged();

            // Both disconnected modes disable the interface; every other mode enables it.
            if (WorkMode == ApWorkMode.Disconnected || WorkMode == ApWorkMode.CompleteDisconnected)
            {
                // Without DriveSettings the message carries CommunicationModule.Plc and a null IP
                // address. The enable branch below falls back the same way.
                Messager.GetInstance().Publish(
                    new DisableUserInterfaceMessage(
                        DriveSettings?.CommunicationModule ?? CommunicationModule.Plc, DriveSettings?.CurrentIpAddress));
            }
            else
            {
                Messager.GetInstance().Publish(
                    new EnableUserInterfaceMessage(
                        DriveSettings?.CommunicationModule ?? CommunicationModule.Plc, DriveSettings?.CurrentIpAddress));
            }
        }

        /// <summary>
        /// Gets/sets if in the current context the sequence programming is supported and therefore visible or not.
        /// </summary>
        public bool SequenceProgrammingSupported
        {
            get => _sequenceProgrammingSupported;
            set
            {
                _sequenceProgrammingSupported = value;
                RaisePropertyChanged(nameof(SequenceProgrammingSupported));
            }
        }

        /// <summary>
        /// Flag if application is started with maximized window.
        /// </summary>
        public bool IsMaximized
        {
            get => _isMaximized;
            set
            {
                _isMaximized = value;
                RaisePropertyChanged(nameof(IsMaximized));
            }
        }

        public bool BaseProgramExpanderIsExpanded
        {
            get => _baseProgramExpanderIsExpanded;
            set
            {
                _baseProgramExpanderIsExpanded = value;
                RaisePropertyChanged(nameof(BaseProgramExpanderIsExpanded));
                // SequenceProgramExpanderIsExpanded is derived from this value, so its change is
                // raised here too. Without this, a binding to it would keep the old state.
                RaisePropertyChanged(nameof(SequenceProgramExpanderIsExpanded));
            }
        }

        /// <summary>
        /// This is always the inverse of BaseProgramExpanderIsExpanded and has no field of its own,
        /// so exactly one expander is open. Setting it to false opens the base expander.
        /// </summary>
        public bool SequenceProgramExpanderIsExpanded
        {
            get => !BaseProgramExpanderIsExpanded;
            set => BaseProgramExpanderIsExpanded = !value;
        }
    }
}
