/*
 * Code-behind for a notification that fades out and then asks its owner to remove it. The
 * constructor builds a two-second opacity fade on notificationBorder. The Start handler runs that
 * fade, and the End handler or the dismiss button stops it and raises RemoveNotification. Both
 * public handlers go through Dispatcher.Invoke, so callers on other threads, such as timers, can
 * use them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace Core.UserControls.NotificationBoxServices
{

    /// <summary>
    /// Interaction logic for NotificationBox.xaml
    /// </summary>
    public partial class NotificationBox
    {
        private readonly Storyboard _notificationStoryboard;

        public event EventHandler<EventArgs> RemoveNotification;

        public NotificationBox()
        {
            // This must run first, because notificationBorder is created from the XAML here and
            // the animation setup below reads its Name.
            InitializeComponent();
            _notificationStoryboard = new Storyboard();

            // With FillBehavior.Stop, opacity goes back to 1 once the animation finishes instead
            // of staying at 0.
            var notificationFadeOutAnimation = new DoubleAnimation
            {
                From = 1,
                To = 0,
                Duration = new Duration(TimeSpan.FromMilliseconds(2000)),
                FillBehavior = FillBehavior.Stop
            };

            Storyboard.SetTargetName(notificationFadeOutAnimation, notificationBorder.Name);
            Storyboard.SetTargetProperty(notificationFadeOutAnimation, new PropertyPath(OpacityProperty));

            _notificationStoryboard.Children.Add(notificationFadeOutAnimation);
        }

        /// <summary>
        /// The sender/EventArgs signature lets this be attached directly to a timer or other event.
        /// </summary>
        public void EndFadingOutNotificationAfterTimeout(object sender, EventArgs e)
        {
            EndFadingOutNotification();
        }

        public void StartFadingOutNotificationAfterTimeout(object sender, EventArgs e)
        {
            Dispatcher.Invoke(StartFadingOutNotifaction);
        }

        private void EndFadingOutNotification()
        {
            Dispatcher.Invoke(StopAndClearStoryboard);
        }

        private void OnDismissButtonClicked(object sender, RoutedEventArgs routedEventArgs)
        {
            EndFadingOutNotification();
        }
        private void OnRemoveNotification()
        {
            RemoveNotification(this, EventArgs.Empty);
        }

        private void StartFadingOutNotifaction()
        {
            // Passing notificationBorder to Begin lets the target name set in the constructor be
            // resolved against it.
            _notificationStoryboard.Begin(notificationBorder);
        }

        private void StopAndClearStoryboard()
        {
            // The animation is stopped before removal is requested, so the owner receives a
            // notification whose opacity is back to 1.
            _notificationStoryboard.Stop();
            OnRemoveNotification();
        }
    }
}
