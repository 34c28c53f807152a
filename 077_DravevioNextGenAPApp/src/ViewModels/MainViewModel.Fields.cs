using System.ComponentModel;
using System.Windows.Documents;
using Core.Lib.UserControls.MessageWindowServices;
using Dravevio.NextGenAP.App.ViewModels;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.App.ViewModels
{
    // The fields the view model's pieces set and read, typed from their use.
    public partial class MainViewModel
    {
        private BackgroundWorker zbXgKist45;
        private ProgramMetadata RZqg0bWhUY;
        private ProgramMetadata r1tgEIm6Gs;
        private SequenceStateElement BfigDbd7pF;
        private SequenceStateElement HSdghmRn20;
        private DriveSettings NCqgT8b0iN;
        private IMessageWindowService PobgCoaf3V;
        private FlowDocument nqXgmlc7LU;
        private string FSKg5WujUq;
        private string bqygRQWtk4;
        private string ucAg9JwH7C;
        private string NY0gS6BdiX;
        private bool BJUg1bA5WK;
        private bool qTCgtC5hxi;
        private bool N3dgpcMNEs;
        private bool aT2gnYVh1v;
        private uint DRSgQHjhPa;
        private uint WIBgcbE7dF;
        private uint xAIgiKOxQV;
        private uint uHwgFk3Npc;
        private byte[] k5ng6j8YoH;
    }
}
