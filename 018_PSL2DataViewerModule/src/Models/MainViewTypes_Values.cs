/*
 * Integer codes for the two main views, 0 and 1.
 */
namespace PSL2DataViewerModule.Models
{
    public static class MainViewTypes_Values {
        public const int Psl2DataView = 0;
        public const int FaultView = 1;
    }
}
