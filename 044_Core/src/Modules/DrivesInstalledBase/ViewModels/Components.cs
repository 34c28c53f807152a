/*
 * Holds a component's code, description and serial number as plain strings. Values are set and
 * read directly, with no validation and no change notification to a bound view.
 */
namespace Core.Modules.DrivesInstalledBase.ViewModels
{
    internal class Components
    {
        string _componentCode;
        string _description;
        string _serialNumber;

        public Components()
        {
            ComponentCode = string.Empty;
            Description = string.Empty;
            SerialNumber = string.Empty;
        }

        public string ComponentCode
        {
            get => _componentCode;
            set
            {
                _componentCode = value;
            }
        }
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
            }
        }
        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                _serialNumber = value;
            }
        }
    }
}
