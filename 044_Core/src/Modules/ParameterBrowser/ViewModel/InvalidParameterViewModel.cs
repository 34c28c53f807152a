/*
 * Stands in for a parameter whose value cannot be shown. Every constructor marks the value
 * invalid, Value reads as empty and ignores writes, and the conversion and pointer methods return
 * null or an empty string. Group and Index report the wrapped parameter's numbers when there is
 * one, and otherwise the numbers given to the constructor.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public class InvalidParameterViewModel : ParameterViewModel
    {
        private readonly int group;
        private int index;
        /// <summary>
        /// With no arguments, group and index are both -1.
        /// </summary>
        public InvalidParameterViewModel() : this(-1, -1)
        {

        }

        public InvalidParameterViewModel(int group, int index)
        {
            this.group = group;
            this.index = index;
            IsValueValid = false;
        }

        public InvalidParameterViewModel(IDriveParameter parameter) : base(parameter)
        {
            IsValueValid = false;
        }
        public override int Group
        {
            get
            {
                var parameter = this.Parameter;
                return parameter == null ? group : parameter.Group;
            }
        }
        public override int Index
        {
            get
            {
                var parameter = this.Parameter;
                return parameter == null ? index : parameter.Index;
            }
            // The stored index is reported only while Parameter is null. When there is a
            // parameter, the getter returns the parameter's own index.
            set
            {
                index = value;
            }
        }
        public override string Value
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }
        public override object ConvertToValue(string valueString, IDriveParameter driveParameter)
        {
            return null;
        }
        public override BitPointer NewParameterPointer()
        {
            return null;
        }
        public override BitPointer NewParameterPointer(uint value)
        {
            return null;
        }
        protected override string FormatValuePointer(uint value)
        {
            return string.Empty;
        }
    }
}
