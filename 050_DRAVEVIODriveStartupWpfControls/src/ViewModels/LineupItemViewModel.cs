/*
 * Backs one lineup entry for binding. Package and BoardType are fixed at construction. IsPrimary,
 * Identyfier and MasterSlaveMode raise PropertyChanged on every set, so bound views refresh.
 */
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Packaging;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    /// <summary>
    /// One package of a lineup: the package, the board type it was chosen for and its place in the lineup.
    /// </summary>
    public class LineupItemViewModel : INotifyPropertyChanged
    {
        private bool isPrimary;
        private string identyfier;
        private bool masterSlaveMode;

        public LineupItemViewModel(DriveStartupPackage package, string boardType)
        {
            Package = package;
            BoardType = boardType;
            // Every new item starts out requiring an identifier. RequiresIdentyfier raises no
            // change notification, so a view does not see a change made after binding.
            RequiresIdentyfier = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DriveStartupPackage Package { get; }

        public string BoardType { get; }

        public bool RequiresIdentyfier { get; set; }

        public bool IsPrimary
        {
            get => isPrimary;
            // The event is raised on every set, even when the value is unchanged.
            set { isPrimary = value; OnPropertyChanged(nameof(IsPrimary)); }
        }

        public string Identyfier
        {
            get => identyfier;
            set { identyfier = value; OnPropertyChanged(nameof(Identyfier)); }
        }

        public bool MasterSlaveMode
        {
            get => masterSlaveMode;
            set { masterSlaveMode = value; OnPropertyChanged(nameof(MasterSlaveMode)); }
        }

        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
