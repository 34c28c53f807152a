/*
 * Holds one numbered software set with its description and flags marking it as the default set and
 * as available. The parameterless constructor leaves every field at its default: number zero, a
 * null description and both flags false. The four-argument constructor assigns all four values
 * through the matching properties.
 */
namespace Core.Lib.UnicosLoader.Models
{
    public class SoftwareSetInfo
    {
        #region Private fields

        private string description;

        private bool isAvailable;

        private bool isDefault;

        private ushort number;

        #endregion

        #region Public methods

        public SoftwareSetInfo()
        {
        }

        public SoftwareSetInfo(ushort number, string description, bool isDefault, bool isAvailable)
        {
            Number = number;
            Description = description;
            IsDefault = isDefault;
            IsAvailable = isAvailable;
        }

        public string Description
        {
            get => description;
            set => description = value;
        }

        public bool IsAvailable
        {
            get => isAvailable;
            set => isAvailable = value;
        }

        public bool IsDefault
        {
            get => isDefault;
            set => isDefault = value;
        }

        public ushort Number
        {
            get => number;
            set => number = value;
        }

        #endregion
    }
}
