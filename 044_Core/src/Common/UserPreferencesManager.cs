using Core.Lib.Interface;
using Unity;
using System;
using System.Windows;

namespace Core.Common
{
    /// <summary>
    /// This is a user preferences manager responsible for reading and saving settings 
    /// from the user preferences.
    /// </summary>
    class UserPreferencesManager : IUserPreferencesManager
    {
        #region Private Data

        private IUnityContainer _unityContainer;        
        private ICustomLogger _logger;

        #endregion

        #region Ctor

        public UserPreferencesManager(ICustomLogger logger, IUnityContainer container)
        {
            _unityContainer = container;
            _logger = logger;
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Loads the user windows preferences 
        /// </summary>
        /// <param name="window">
        /// EZDrive Main Window 
        /// </param>
        public void LoadWindowSize(Window window)
        {
            try
            {
                // UserPreferences is resolved from the container on each call, so load and save
                // work with whatever instance the container registration supplies.
                UserPreferences userPreferences = _unityContainer.Resolve<UserPreferences>();
                window.Height = userPreferences.WindowHeight;
                window.Width = userPreferences.WindowWidth;
                window.Top = userPreferences.WindowTop;
                window.Left = userPreferences.WindowLeft;
                // WindowState is set after the bounds, so Height, Width, Top and Left become the
                // restore bounds when the stored state is maximized or minimized.
                window.WindowState = userPreferences.WindowState;
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, leaving the window with its XAML size and
                // position, so start-up continues.
                _logger.Error(ex.ToString());
            }
            
        }

        /// <summary>
        /// Saves the window size and position once it is closed
        /// </summary>
        /// <param name="window">
        /// EZDrive Main Window 
        /// </param>
        public void SaveWindowSize(Window window)
        {
            // A null window is ignored silently, and nothing is saved.
            if (null == window)
            {
                return;
            }
            try
            {
                UserPreferences userPreferences = _unityContainer.Resolve<UserPreferences>();

                // If the window is maximized, these values are its current bounds, not its restore
                // bounds.
                userPreferences.WindowHeight = window.Height;
                userPreferences.WindowWidth = window.Width;
                userPreferences.WindowTop = window.Top;
                userPreferences.WindowLeft = window.Left;
                userPreferences.WindowState = window.WindowState;
                userPreferences.Save();
            }
            catch (Exception ex)
            {
                // A failed save is logged only, and the previous preferences stay in effect.
                _logger.Error(ex.ToString());
            }
        }                

        #endregion

    }
}
