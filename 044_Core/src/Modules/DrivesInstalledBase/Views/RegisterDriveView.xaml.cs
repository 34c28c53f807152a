/*
 * Shows the drive registration site in a web browser and, after each page load, passes the page's
 * HTML document to the view model to read and validate the drive number. The view model comes from
 * DataContext and also supplies the URL opened on load. Losing focus replaces the live browser
 * with a screenshot of it, and regaining focus restores the browser.
 */
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.ViewsModels;
using Core.UserControls;
using mshtml;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace Core.Modules.DrivesInstalledBase.Views
{
    /// <summary>
    /// Interaction logic for RegisterDriveView.xaml
    /// </summary>
    public partial class RegisterDriveView : ViewControl, IViewWithClosing
    {
        public RegisterDriveView()
        {
            InitializeComponent();
        }

        private bool _hasFocus;

        /// <summary>
        /// The setter switches between browser and snapshot even if the value is unchanged, and it
        /// may be called from any thread.
        /// </summary>
        public override bool HasFocus
        {
            get { return _hasFocus; }
            set
            {
                _hasFocus = value;
                SetWebControlVisbility(_hasFocus);
            }
        }

        private RegisterDriveViewModel _registerDriveViewModel;

        private void UpdateDriveNumber()
        {
            // Until a matching view model arrives, finished page loads are ignored.
            if (_registerDriveViewModel == null)
                return;

            // Webbrowser Componentes work with [COM Objects] (e.g.: unmanaged objects), that uses different threading aproach, so,
            // it must be executed in the STA thread
            HTMLDocument document= webControl.Document as HTMLDocument;
            _registerDriveViewModel.UpdateAndValidateDriveNumber(document);            
        }

        private void SetWebControlScreenshot()
        {
            BitmapImage image = null;
            try
            {
                // Copies whatever is on screen over the browser's area, so overlapping windows
                // also appear in the picture.
                Rect bounds = VisualTreeHelper.GetDescendantBounds(webControl);
                System.Windows.Point point = webControl.PointToScreen(bounds.TopLeft);
                System.Drawing.Point absolutePoint = new System.Drawing.Point((int)point.X, (int)point.Y);
                // Zero-size bounds make the Bitmap constructor throw, which the catch turns into
                // an empty picture.
                using (var bitmap = new System.Drawing.Bitmap((int)bounds.Width, (int)bounds.Height))
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(absolutePoint.X, absolutePoint.Y, 0, 0, new System.Drawing.Size((int)bounds.Width, (int)bounds.Height));

                    // Save the screenshot to a memory stream
                    using (var memoryStream = new MemoryStream())
                    {
                        bitmap.Save(memoryStream, ImageFormat.Bmp);
                        memoryStream.Seek(0, SeekOrigin.Begin);

                        image = new BitmapImage();
                        image.BeginInit();
                        // OnLoad decodes the stream during EndInit, so the image stays usable
                        // after the memory stream is disposed.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = memoryStream;
                        image.EndInit();
                    }
                }

                webControlPicture.Source = image;
            }
            catch
            {
                webControlPicture.Source = null;
            }
        }

        private void SetWebControlVisbility(bool focused)
        {
            // Necessary to avoid [STA] Error related to sharing unmanaged Objects among threads 
            if (Dispatcher.CheckAccess() == false)
            {
                // Invoke blocks until the UI thread has run the recursive call, where access is
                // granted.
                Dispatcher.Invoke(() => SetWebControlVisbility(focused), DispatcherPriority.Normal);
                return;
            }

            if (focused == true)
            {
                webControl.Visibility = Visibility.Visible;
                webControlPicture.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The screenshot must be taken while the browser is still visible, before it is
                // collapsed.
                SetWebControlScreenshot();
                webControlPicture.Visibility = Visibility.Visible;
                webControl.Visibility = Visibility.Collapsed;
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext of any other type leaves this null, which disables navigation and
            // drive-number updates.
            _registerDriveViewModel = DataContext as RegisterDriveViewModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Navigation happens only if the view model and its URL are set by load time.
            if (_registerDriveViewModel?.RegistrationSiteUrl != null)
                webControl.Navigate(_registerDriveViewModel.RegistrationSiteUrl);
        }

        private void webControl_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // Defers reading the document until after this load handler has returned.
            _= Dispatcher.BeginInvoke(new Action(UpdateDriveNumber));
        }

        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}
