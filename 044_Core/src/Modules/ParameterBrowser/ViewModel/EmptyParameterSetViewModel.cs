/*
 * Stands in for a parameter set that carries no value: it still constructs like any
 * ParameterViewModel, but every value-related override is inert. Value reads as empty and drops
 * writes, conversion and both pointer factories return null, and formatting yields an empty
 * string, so this set shows nothing and produces no bit pointer.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public class EmptyParameterSetViewModel : ParameterViewModel
    {
        /// <summary>
        /// Each constructor only forwards its arguments to the matching base constructor and adds
        /// no state of its own.
        /// </summary>
        public EmptyParameterSetViewModel(IDriveParameterSource parentParameterSource, IDriveParameter parameter)
            : base(parentParameterSource, parameter)
        {
            
        }

        #region Public Constructor
        /// <summary>
        /// Initialize the Parameter view model
        /// </summary>
        public EmptyParameterSetViewModel(IDriveParameterSource parentParameterSource)
            : base(parentParameterSource)
        {

        }

        public EmptyParameterSetViewModel(IDriveParameter parameter)
            : base( parameter)
        {

        }

        /// <summary>
        /// Relies on the base class's parameterless constructor, so no source or parameter is
        /// attached.
        /// </summary>
        public EmptyParameterSetViewModel()
        {

        }

        #endregion



        #region public override string Value

        /// <summary>
        /// Any value bound to this set shows as blank, and assignments are silently discarded.
        /// </summary>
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

        #endregion public override string Value

        /// <summary>
        /// Ignores both the string and the parameter and yields null for every input.
        /// </summary>
        public override object ConvertToValue(string valueString, IDriveParameter driveParameter)
        {
            return null;
        }
        #region public override BitPointer NewParameterPointer()

        /// <summary>
        /// This overload and the uint overload below both return null, so no bit pointer is ever
        /// created.
        /// </summary>
        public override BitPointer NewParameterPointer()
        {
            return null;
        }

        #endregion public override BitPointer NewParameterPointer()

        #region public override BitPointer NewParameterPointer( uint value )

        public override BitPointer NewParameterPointer(uint value)
        {
            return null;
        }

        #endregion public override BitPointer NewParameterPointer( uint value )

        #region protected override string FormatValuePointer( uint value )

        /// <summary>
        /// Gives an empty string for every value, matching the blank Value getter.
        /// </summary>
        protected override string FormatValuePointer(uint value)
        {
            return string.Empty;
        }

        #endregion protected override string FormatValuePointer( uint value )

     
    }
}
