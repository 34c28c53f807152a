/*
 * Partial part of the parameter view model that holds the parameter's group and index and the
 * DriveParameter it shows.
 */
using System;
using System.Windows;
using System.Xml.Serialization;

using Core.Lib.Interface;

namespace Core.Lib.BaseClass
{
    public partial class ParameterViewModel
    {


        #region Attributes

        public int Group { get; set; }

        public int Index { get; set; }


        /// <summary>
        /// Reads and writes go through ParentParameterGroup, so that group must be set before this
        /// property is touched.
        /// </summary>
        public IDriveParameterSource ParentParameterSource { get { return ParentParameterGroup.ParentParameterSource as IDriveParameterSource; } set { ParentParameterGroup.ParentParameterSource = value; } }

        protected DriveParameter _Parameter;
        public dynamic Parameter { get { return _Parameter; } set { _Parameter = value; } }

        #endregion
    }
}
