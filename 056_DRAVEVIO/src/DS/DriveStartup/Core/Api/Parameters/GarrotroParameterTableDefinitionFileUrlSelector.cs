/*
 * File picker whose dialog filter has two description|pattern pairs. The first uses the Garrotro
 * parameter table pattern, and the second still allows selecting any file.
 */
using DRAVEVIO.DriveStartup.Localization;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Parameters
{
    public class GarrotroParameterTableDefinitionFileUrlSelector : global::DRAVEVIO.DriveStartup.Parameters.FileUrlSelector
    {
        public GarrotroParameterTableDefinitionFileUrlSelector() :
            base()
        {
            this.FileDialog.Filter = Strings.ParameterFileFilterDescription + "|" + Strings.GarrotroParameterTableFilterPattern +
                                 "|" + Strings.AllFilesFilterDescription + "|" + Strings.AllFilesFilterPattern;
        }
    }
}
