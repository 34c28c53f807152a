/*
 * Two small IComparable wrappers, one over a uint and one over an int version number, so these
 * values can be sorted or binary searched with the non-generic comparer APIs.
 */
using System;
using Core.Lib.Interface;
using Ionic.Zip;

namespace Core.Lib.Utils
{
    #region Internal classes
    /// <summary>
    /// This class is used when performing a binary search to match on 32 bit number
    /// </summary>
    class ParameterSearchItem : IComparable
    {
        #region Attributes and Properties

        public uint param;

        #endregion

        #region Methods

        public int CompareTo(object obj)
        {
            // The other object is cast without a check: a different type throws
            // InvalidCastException and null throws NullReferenceException.
            return param.CompareTo(((ParameterSearchItem)obj).param);
        }

        #endregion
    }

    #endregion

    internal class CompareItem : IComparable
    {
        #region Attributes and Properties

        /// <summary>
        /// Starts at 0 until a caller sets it.
        /// </summary>
        public int version = 0;

        #endregion

        #region Methods

        public int CompareTo(object obj)
        {
            return version.CompareTo(((CompareItem)obj).version);
        }

        #endregion
    }
}
