/*
 * Wraps each supplied package in a PackageInformation, in input order, and tracks which one the
 * tree has selected, telling bindings of every change to that selection; the details command is
 * passed through unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    /// <summary>
    /// The packages a lineup can be made of, the one chosen in the tree and the command that shows a package's details.
    /// </summary>
    public class PackagesTreeViewModel : INotifyPropertyChanged
    {
        private PackageInformation selectedItem;

        public PackagesTreeViewModel(IEnumerable<DriveStartupPackage> packages, ICommand packageDetailsCommand)
        {
            // The sequence is read once here, so packages added to the source later do not appear
            // in the tree.
            Packages = new ObservableCollection<PackageInformation>(packages.Select(p => new PackageInformation(p)));
            PackageDetailsCommand = packageDetailsCommand;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<PackageInformation> Packages { get; }

        public ICommand PackageDetailsCommand { get; }

        public PackageInformation SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                // No equality check: assigning the same item, or null, still notifies.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedItem)));
            }
        }
    }
}
