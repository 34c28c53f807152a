using System.ComponentModel;
using System.IO;
using Core.Lib.Interface;
using Unity;

namespace DCS880_Assistant.ViewModel
{
    /// <summary>
    /// The members the pages and views call on the assistant (written from those callers).
    /// </summary>
    public partial class AssistantViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The configuration file the pages name in their log messages (the one ConfigLoader reads).</summary>
        public string DriveConfigFile => Path.Combine(Directory.GetCurrentDirectory(), "Data", "DCS880-Assistant.xml");

        /// <summary>
        /// Closes the assistant's window; true when the wizard ends (the drive subscription is dropped),
        /// false when another page or subdialog takes the window.
        /// </summary>
        public void CloseWindow(bool dispose)
        {
            UnityContainer.Resolve<IWindowManager>().CloseWindow(DCS880_AssistantModule.GetWindowID(ModuleName, Drive));
            if (dispose)
                DoDispose();
        }
    }
}
