/*
 * An abstract WPF Selector base for hosted controls that carries a work mode, a maximize flag that
 * raises a routed event, background brushes and identifiers. On load it makes sure the shared
 * ApplicationCommands.Delete has Delete and Back key gestures and adds a per-instance Delete
 * binding that calls the subclass's DeleteCommandExecute. It then moves the control's
 * RoutedUICommand bindings up to its window, dropping window bindings whose gestures use the same
 * key. On unload it takes the moved bindings back off that window. Subclasses overriding OnLoaded
 * must call the base to keep this setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Core.BaseClasses
{
    public abstract class BaseHost : Selector
    {
        ///=====================================

        public static readonly DependencyProperty WorkModeProperty =
            DependencyProperty.Register("WorkMode", typeof(ApWorkMode), typeof(BaseHost),
                new PropertyMetadata(ApWorkMode.Edit));

        ///=====================================

        public static readonly DependencyProperty IsMaximizedProperty =
            DependencyProperty.Register("IsMaximized", typeof(bool), typeof(BaseHost),
                new PropertyMetadata(false, OnIsMaximizedPropertyChanged));

        /// <summary>
        /// Direct routing means only handlers attached to this control itself receive the event;
        /// nothing bubbles to parents.
        /// </summary>
        public static RoutedEvent IsMaximizedChangedEvent =
            EventManager.RegisterRoutedEvent("IsMaximizedChanged", RoutingStrategy.Direct, typeof(EventHandler),
                typeof(BaseHost));

        public static readonly DependencyProperty OnlineModeBackgroundBrushProperty = DependencyProperty.Register(
            "OnlineModeBackgroundBrush",
            typeof(SolidColorBrush), typeof(BaseHost), new PropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Created once and reused, so repeated Loaded events never add a second Delete binding.
        /// </summary>
        private CommandBinding deleteCommandBinding;
        /// <summary>
        /// Remembered so Unloaded removes the moved bindings from the same window they were added
        /// to.
        /// </summary>
        private Window bindingWindow;
        /// <summary>
        /// Records each binding moved to the window, so that exactly those can be undone on unload.
        /// </summary>
        private readonly List<CommandBinding> movedBindings = new List<CommandBinding>();

        ///=====================================

        public abstract void DeleteCommandExecute(object sender, ExecutedRoutedEventArgs e);

        ///=====================================

        public ApWorkMode WorkMode
        {
            get { return (ApWorkMode)GetValue(WorkModeProperty); }
            set { SetValue(WorkModeProperty, value); }
        }

        ///=====================================

        public bool IsMaximized
        {
            get { return (bool)GetValue(IsMaximizedProperty); }
            set { SetValue(IsMaximizedProperty, value); }
        }

        ///=====================================

        static void OnIsMaximizedPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Fires on every value change in either direction, and the event args carry neither
            // the old nor the new value.
            var control = (BaseHost)sender;
            var eventArg = new RoutedEventArgs(IsMaximizedChangedEvent);
            control.RaiseEvent(eventArg);
        }

        ///=====================================

        public SolidColorBrush OnlineModeBackgroundBrush
        {
            get { return (SolidColorBrush)GetValue(OnlineModeBackgroundBrushProperty); }
            set { SetValue(OnlineModeBackgroundBrushProperty, value); }
        }

        public SolidColorBrush EditModeBackgroundBrush { get; set; }
        public SolidColorBrush DisabledBrush { get; set; }
        public Guid Id { get; private set; }
        public int Channel { get; set; }
        public int DriveNode { get; set; }

        ///=====================================

        protected BaseHost()
        {
            Loaded += OnHostLoaded;
            Unloaded += OnHostUnloaded;
            
            // Channel and DriveNode start at -1 until a caller sets them.
            Channel = -1;
            DriveNode = -1;

            // A fresh Guid per instance; the private setter keeps it fixed for the control's
            // lifetime.
            Id = Guid.NewGuid();
        }

        ///=====================================

        private void OnHostLoaded(object sender, RoutedEventArgs e)
        {
            // Runs first so the Delete binding added by AddCommandBinding is already in
            // CommandBindings and gets moved to the window with the others.
            OnLoaded();

            var element = (FrameworkElement)sender;
            var window = Window.GetWindow(element);
            if (window == null)
            {
                // With no window, every binding stays on the control itself.
                return;
            }

            bindingWindow = window;
            ///====== Move the command bindings of this control to the parent window ======
            for (var index = element.CommandBindings.Count - 1; index >= 0; index--)
            {
                // The loop walks backwards because bindings are removed from this same collection
                // inside it, which would shift later indices.
                var commandBinding = element.CommandBindings[index];
                var command = commandBinding.Command as RoutedUICommand;
                if (command == null)
                {
                    // Bindings whose command is not a RoutedUICommand stay on the control.
                    continue;
                }

                // Rebuilt on each pass because earlier passes add and remove window bindings.
                var windowBindings = window.CommandBindings
                    .OfType<CommandBinding>()
                    .ToList();

                var windowGestures = windowBindings
                    .Where(b => b.Command is RoutedUICommand)
                    .Select(b => b.Command as RoutedUICommand)
                    .ToList()
                    .SelectMany(c => c.InputGestures.OfType<KeyGesture>().ToList())
                    .ToList();

                foreach (var keyGesture in command.InputGestures.OfType<KeyGesture>())
                {
                    // Only the Key is compared, not the modifiers, so a window Ctrl+Delete gesture
                    // counts as a clash with a plain Delete gesture.
                    if (!windowGestures.Any(g => g.Key == keyGesture.Key))
                    {
                        continue;
                    }

                    var conflictingBinding = windowBindings.FirstOrDefault(b =>
                    {
                        var boundCommand = b.Command as RoutedUICommand;
                        return boundCommand != null && boundCommand.InputGestures.Contains(keyGesture);
                    });

                    window.CommandBindings.Remove(conflictingBinding);
                }

                // Bound on the window, the command is handled when it is raised from any element
                // in that window, not only when focus is inside this control.
                window.CommandBindings.Add(commandBinding);
                movedBindings.Add(commandBinding);
                element.CommandBindings.Remove(commandBinding);
            }
        }

        ///=====================================

        private void OnHostUnloaded(object sender, RoutedEventArgs e)
        {
            // Null when load found no window, in which case nothing was moved.
            if (bindingWindow != null)
            {
                foreach (var binding in movedBindings)
                {
                    bindingWindow.CommandBindings.Remove(binding);
                }
            }

            movedBindings.Clear();
            bindingWindow = null;
        }

        ///=====================================

        protected virtual void OnLoaded()
        {
            // Gestures are added before the binding; the order within OnLoaded does not affect
            // which bindings are moved.
            AddInputGesturesToDeleteCommand();
            AddCommandBinding();
        }

        ///=====================================

        public void DetachBehaviors()
        {
            // Removes every Interactivity behavior attached to this control.
            Interaction.GetBehaviors(this).Clear();
        }

        public BehaviorCollection GetBehaviors()
        {
            return Interaction.GetBehaviors(this);
        }

        ///=====================================

        public void AddInputGesturesToDeleteCommand()
        {
            // ApplicationCommands.Delete is a static shared command, so gestures added here apply
            // application-wide. With the stock set, which already has Delete, only Back is added.
            var gestures = ApplicationCommands.Delete
                .InputGestures
                .OfType<KeyGesture>()
                .ToList();

            ///====== Check if the delete input gesture is already added ======
            if (gestures.All(e => e.Key != System.Windows.Input.Key.Delete))
            {
                ApplicationCommands.Delete
                    .InputGestures
                    .Add(new KeyGesture(System.Windows.Input.Key.Delete));
            }

            // Checked against the snapshot taken above; that is correct because Delete and Back
            // are different keys.
            if (gestures.All(e => e.Key != System.Windows.Input.Key.Back))
            {
                ApplicationCommands.Delete
                    .InputGestures
                    .Add(new KeyGesture(System.Windows.Input.Key.Back));
            }
        }

        ///=====================================

        protected void AddCommandBinding()
        {
            ///====== Add a specific command binding for this user controls ======
            if (deleteCommandBinding == null)
            {
                // Built lazily once; the Executed handler is the abstract method each subclass
                // supplies.
                deleteCommandBinding = new CommandBinding(ApplicationCommands.Delete,
                                                          DeleteCommandExecute);
            }

            // Guards against a second add when the control is loaded again.
            if (!CommandBindings.Contains(deleteCommandBinding))
            {
                CommandBindings.Add(deleteCommandBinding);
            }
        }

        ///=====================================

        public void ClearInputGesturesFromDeleteCommand()
        {
            // Clears every gesture on the shared command, including the stock ones; the next load
            // of any host adds Delete and Back back.
            ApplicationCommands.Delete.InputGestures.Clear();
        }

        ///=====================================
    }
}
