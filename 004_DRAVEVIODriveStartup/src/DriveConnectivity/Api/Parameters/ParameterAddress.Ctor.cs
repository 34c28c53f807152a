namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    public partial class ParameterAddress
    {
        /// <summary>
        /// A parameter of a board: its relative address is "group.index".
        /// </summary>
        public ParameterAddress(int groupNumber, int index, string boardIdentyfier)
        {
            this.groupNumber = groupNumber;
            this.index = index;
            this.BoardIdentyfier = boardIdentyfier;
            this.RelativeAddress = string.Format("{0}.{1}", groupNumber, index);
        }
    }
}
