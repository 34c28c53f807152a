/*
 * Supplies ACSX80 parameter view models for parameters read from a file. The constructor hands the
 * groups and drive properties to FileParameterSource. Both factory overrides build
 * ParameterViewModelACSX80, either bound to this source or wrapping a single given drive
 * parameter.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    public class FileParameterSourceACSX80 : FileParameterSource
    {
        public FileParameterSourceACSX80(List<IDriveParameterGroup> parameterGroups, DriveProperties driveProperties) : base(parameterGroups, driveProperties) { }

        public override ParameterViewModel NewParameterViewModel()
        {
            return new ParameterViewModelACSX80(this);
        }

        public override ParameterViewModel NewParameterViewModel(IDriveParameter driveParameter)
        {
            return new ParameterViewModelACSX80(driveParameter);
        }
    }
}
