#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using Core.Lib.Interface;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Containing class for the data sent in the RaiseContentActiveEvent.
    /// </summary>
    public class ContentActiveEventArgs : EventArgs
    {
        #region Private Resources
        /// <summary>
        /// Private storage for IsActive
        /// </summary>
        private bool _IsActive;
        #endregion  // Private Resources

        #region Constructors
        /// <summary>
        /// Simple constructor.
        /// </summary>
        public ContentActiveEventArgs( )
            : base()
        {
        }
        #endregion  // Constructors

        #region Public Properties
        /// <summary>
        /// IsActive property indicates to the RAP that the content is active and wants
        /// the RAP to make modifications to the overall window.
        /// </summary>
        public bool IsActive
        {
            // Defaults to false until the publisher sets it.
            get { return _IsActive; }
            // Settable at any time, so the publisher should finish setting the value before
            // publishing.
            set { _IsActive = value; }
        }
        #endregion  // Public Properties
    }   // End: ContentActiveEventArgs
}
