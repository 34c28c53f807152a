/*
 * Holds three string constants used as format codes; the class has no other members.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    public class ParameterFormats
    {
        #region Constants

        public const string WithBoard = "B";
        public const string WithBoardAndUnit = "BU";
        public const string WithUnit = "U";

        #endregion Constants
    }
}
