/*
 * Holds one drive fault's details and renders them as text, where the fault code's decimal text is
 * reformatted through a format constant and whether that succeeds decides which of two layouts
 * ToString uses.
 */
using DRAVEVIO.DriveStartup.ResourcesLib;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults
{
    public class FaultInfo : IFaultInfo
    {
        /// <summary>
        /// A fault counts as empty when either its type or its state is Unknown, even if other
        /// fields are filled.
        /// </summary>
        public virtual bool IsEmpty => Type == FaultType.Unknown || State == FaultState.Unknown;
        public virtual string HexNumber
        {
            get
            {
                int result;
                // A null Code, or code text that is not an integer, yields an empty string instead
                // of throwing.
                if (Code != null && int.TryParse(Code.Code, out result))
                {
                    return result.ToString(Constants.Formats.HexNumnerStringFormat);
                }
                return string.Empty;
            }
        }
        public virtual string Description { get; set; }
        public virtual System.DateTime Time { get; set; }
        public virtual FaultState State { get; set; }
        public virtual FaultType Type { get; set; }
        public virtual CodeInfo Aux { get; set; }
        public virtual CodeInfo FB { get; set; }
        public virtual CodeInfo Code { get; set; }
        public virtual string Extra { get; set; }
        public virtual string Name { get; set; }
        public virtual string Number { get; set; }

        public override string ToString()
        {
            // An empty HexNumber selects the layout without the code.
            return string.IsNullOrWhiteSpace(HexNumber) ? string.Format(Constants.Formats.FaltInfoDescriptionStringFormat, Type, State, Description, Time) : string.Format(Constants.Formats.FaltInfoCodeStringFormat, Type, State, Description, HexNumber, Time);
        }
    }
}
