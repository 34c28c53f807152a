/*
 * Holds a numbered, named group of drive parameter view models, adding each one to the
 * ParameterList supplied by DriveParameterGroupBase.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;

namespace Core.Modules.ParameterBrowser
{
    public class DriveParameterGroup : DriveParameterGroupBase, IDriveParameterGroup
    {
        public DriveParameterGroup() : base() { }

        /// <summary>
        /// Index has a protected setter, so only constructors and derived classes can assign it,
        /// while Name stays freely settable.
        /// </summary>
        public DriveParameterGroup(int index, string name) : base()
        {
            Index = index;
            Name = name;
        }

        public int Index { get; protected set; }
        public bool IsLoading { get; }
        public string Name { get; set; }

        public void Add(ParameterViewModel driveParameterViewModel)
        {
            ParameterList.Add(driveParameterViewModel);
        }

        public ParameterViewModel GetParameter(string driveAddr, int group, int index)
        {
            return null;
        }

        public bool LoadParameters(bool noUpdate = false)
        {
            return true;
        }

        /// <summary>
        /// Passes noUpdate at its default of false, so both load methods return the same result.
        /// </summary>
        public bool LoadParametersSynch()
        {
            return LoadParameters();
        }
    }
}
