/*
 * Holds two string constants naming a default chart element and an empty series.
 */
namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    public class ChartConstants
    {
        public ChartConstants()
        {

        }       
      public const string DefaultElementName = "Default";
        public const string EmptySeriesName = "EmptySeriesName";
    }
}
