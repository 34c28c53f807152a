/*
 * Supplies a file-backed parameter source that produces ACS800 parameter view models. Construction
 * goes straight to FileParameterSource. The two factory overrides differ only in whether the new
 * view model is tied to this source or wraps a parameter that already exists.
 */
namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    using System.Collections.Generic;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Modules.ParameterBrowser.ViewModel;

    public class FileParameterSourceACS800 : FileParameterSource
    {
        public FileParameterSourceACS800(List<IDriveParameterGroup> parameterGroups, DriveProperties driveProperties)
            : base(parameterGroups: parameterGroups, driveProperties: driveProperties)
        {
        }

        public override ParameterViewModel NewParameterViewModel()
        {
            return new ParameterViewModelACS800(parentParameterSource: this);
        }

        public override ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter)
        {
            return new ParameterViewModelACS800(parameter: driveParameter);
        }
    }
}
