using Core.Lib.ViewModel;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// One software set of a package as the software sets list shows it: number, description, whether it is the
    /// package's default and selected, and the translated name the list refreshes on a language change.
    /// </summary>
    public class SoftwareSet : BaseViewModel
    {
        private bool isSelected;
        private string name;

        public SoftwareSet(string description, ushort id, bool isDefault, bool isSelected, string name)
        {
            Description = description;
            Id = id;
            IsDefault = isDefault;
            this.isSelected = isSelected;
            this.name = name;
        }

        public string Description { get; }

        public ushort Id { get; }

        public bool IsDefault { get; }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; NotifyPropertyChanged(); }
        }

        public string Name
        {
            get => name;
            set { name = value; NotifyPropertyChanged(); }
        }
    }
}
