/*
 * File picker for Drive Composer parameter files. Its dialog filter is a list of
 * description|pattern pairs, with the parameter-file pattern first and an all-files entry second.
 */
using DRAVEVIO.DriveStartup.Localization;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Parameters
{
    public class DriveComposerFileUrlSelector : global::DRAVEVIO.DriveStartup.Parameters.FileUrlSelector
    {
        public DriveComposerFileUrlSelector() :
            base()
        {
            this.FileDialog.Filter = Strings.ParameterFileFilterDescription + "|" + Strings.DriveComposerFilterPattern +
                                 "|" + Strings.AllFilesFilterDescription + "|" + Strings.AllFilesFilterPattern;
        }
    }
}
