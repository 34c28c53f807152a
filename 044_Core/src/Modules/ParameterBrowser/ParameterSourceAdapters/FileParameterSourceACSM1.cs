/*
 * Supplies a file-backed parameter source that produces ACSM1 view models and marks the shared
 * DriveProperties with that kind.
 */
namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    using System.Collections.Generic;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Modules.ParameterBrowser.ViewModel;

    public class FileParameterSourceACSM1 : FileParameterSource
    {
        public FileParameterSourceACSM1(List<IDriveParameterGroup> parameterGroups, DriveProperties driveProperties) : base(parameterGroups: parameterGroups, driveProperties: driveProperties)
        {
            // The base constructor has already run with the caller's Kind. This line then
            // overwrites Kind on the caller's own object, so every other holder of that instance
            // also sees "ACSM1".
            driveProperties.Kind = "ACSM1";
        }

        public override ParameterViewModel NewParameterViewModel()
        {
            return new ParameterViewModelACSM1(parentParameterSource: this);
        }

        public override ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter)
        {
            return new ParameterViewModelACSM1(parameter: driveParameter);
        }
    }
}
