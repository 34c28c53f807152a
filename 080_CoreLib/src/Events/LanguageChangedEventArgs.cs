#region Using

using System;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Specialized class for the OnLanguageChanged event.
    /// </summary>
    public class LanguageChangedEventArgs : EventArgs
    {
        #region Private Resources
        /// <summary>
        /// private storage for Language.
        /// </summary>
        private string _Language;
        #endregion  // Private Resources

        #region Constructor
        /// <summary>
        /// Simple constructor with language.
        /// </summary>
        /// <param name="language">The current language of the instrument.</param>
        public LanguageChangedEventArgs( string language )
           : base()
        {
            // This goes through the private setter, so the language is fixed once the event is
            // built and no subscriber can change it.
            Language = language;
        }
        #endregion  // Constructor

        #region Public Properties
        /// <summary>
        /// Current value of the Language.
        /// </summary>
        public string Language
        {
            get { return _Language; }
            // The value is stored unchecked, so null or an empty string reaches subscribers as
            // given.
            private set { _Language = value; }
        }
        #endregion  // Public Properties
    }   // End: LanguageChangedEventArgs
}
