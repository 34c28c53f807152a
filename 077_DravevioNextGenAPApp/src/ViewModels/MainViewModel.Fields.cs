/*
 * Declares the fields the view model's parts share. Among them are the drive's program metadata
 * and the loaded program's metadata, the active sequence state, the drive memory size, the library
 * and engine versions, the block file bytes, and the undo and redo commands.
 */
using System.ComponentModel;
using System.Windows.Documents;
using Core.Lib.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism.Commands;
using Dravevio.NextGenAP.App.ViewModels;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.App.ViewModels
{
    // The fields the view model's pieces set and read, typed from their use.
    public partial class MainViewModel
    {
        private ProgramMetadata _driveProgramMetadata;
        private ProgramMetadata _loadedProgramMetadata;
        private SequenceStateElement _activeSequenceState;
        private FlowDocument nqXgmlc7LU;
        private string FSKg5WujUq;
        private string NY0gS6BdiX;
        private bool BJUg1bA5WK;
        private bool _wasSequenceHostEnabled;
        private bool _isControllerMismatch;
        private uint _availableDriveMemorySize;
        private uint _blockLibraryVersion;
        private uint _programEngineVersion;
        private byte[] _blockFileBytes;
        private DelegateCommand _undoCommand;
        private DelegateCommand _redoCommand;
    }
}
