/*
 * Holds the main window's position, size and state, loaded from settings and fitted to the virtual
 * screen when the object is built, then written back by Save. The constructor loads the settings
 * first, because both fitting steps read the properties that loading fills. SizeToFit runs before
 * MoveIntoView so the move works with the reduced width and height.
 */
using System.Windows;
using Core.Properties;

namespace Core.Common
{
    public class UserPreferences
    {
        private readonly ICoreSettings settings;
        private readonly IVirtualScreenProperties virtualScreenProperties;

        public UserPreferences(ICoreSettings settings, IVirtualScreenProperties virtualScreenProperties)
        {
            this.virtualScreenProperties = virtualScreenProperties;
            this.settings = settings;

            LoadFromSettings();

            SizeToFit();
            MoveIntoView();
        }

        public double WindowHeight { get; set; }
        public double WindowLeft { get; set; }
        public WindowState WindowState { get; set; }
        public double WindowTop { get; set; }
        public double WindowWidth { get; set; }

        public void MoveIntoView()
        {
            // A window is moved once its vertical midpoint passes the screen bottom: with screen
            // height 1080, window height 400 and top 900, 900+200>1080, so top becomes 680.
            if (WindowTop + (WindowHeight / 2) > virtualScreenProperties.Height)
            {
                WindowTop = virtualScreenProperties.Height - WindowHeight;
            }

            // Runs after the bottom check, so a window whose top would land above the screen is
            // pinned at 0.
            if (WindowTop < 0)
            {
                WindowTop = 0;
            }

            if (WindowLeft + (WindowWidth / 2) > virtualScreenProperties.Width)
            {
                WindowLeft = virtualScreenProperties.Width - WindowWidth;
            }

            if (WindowLeft < 0)
            {
                WindowLeft = 0;
            }
        }

        public void Save()
        {
            // A minimized window's values are not saved, so the stored placement keeps the last
            // values saved while it was not minimized.
            if (WindowState == WindowState.Minimized)
            {
                return;
            }

            settings.WindowTop = WindowTop;
            settings.WindowLeft = WindowLeft;
            settings.WindowHeight = WindowHeight;

            settings.WindowWidth = WindowWidth;
            settings.WindowState = WindowState;

            settings.Save();
        }

        public void SizeToFit()
        {
            // Only shrinks; widths and heights already within the screen, including zero, stay as
            // they are.
            if (WindowWidth > virtualScreenProperties.Width)
            {
                WindowWidth = virtualScreenProperties.Width;
            }

            if (WindowHeight > virtualScreenProperties.Height)
            {
                WindowHeight = virtualScreenProperties.Height;
            }
        }

        private void LoadFromSettings()
        {
            WindowTop = settings.WindowTop;
            WindowLeft = settings.WindowLeft;
            WindowHeight = settings.WindowHeight;
            WindowWidth = settings.WindowWidth;
            WindowState = settings.WindowState;
        }
    }
}
