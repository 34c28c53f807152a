/*
 * Holds one entry of a drive navigation list for a WPF view. Display data (name, tooltip, icons
 * and a name background brush) raises PropertyChanged through NotifyPropertyBase when it changes.
 * Action parameters, callbacks, parent and position are plain fields that change without notice.
 * Name also serves as the automation id and as the ToString text, and one white brush built by the
 * static constructor is shared by every item until it is replaced.
 */
using log4net;
using System;
using System.Windows.Media;
using Core.Lib.BaseClass;

namespace Core.Modules.DriveNavigation
{
    /// <summary>
    /// Only the display-facing properties notify, so a binding on ActionParameter1, Callback,
    /// Parent or Position won't refresh when those are reassigned.
    /// </summary>
    public class DriveNavigationDriveItem : NotifyPropertyBase, IDriveNavigationDriveItem
    {
        /// <summary>
        /// Each item starts with the shared default brush, and setting NameBackgroundColor on
        /// an item changes it for that item only, which raises PropertyChanged.
        /// </summary>
        private static SolidColorBrush defaultNameBackgroundColor;
        /// <summary>
        /// This copies a reference to the shared brush, not a new brush object.
        /// </summary>
        private SolidColorBrush nameBackgroundColor = defaultNameBackgroundColor;
        private object connectionTypeIcon;
        private object icon;
        private string name;
        private string tooltip;
        private string actionParameter1;
        private string actionParameter2;
        private Action<string, int, int> callback;
        private int callbackType;
        private IDriveNavigationDriveItem parent;
        private int position;
        private Action<string, int, int, bool> bluetoothCallback;

        public DriveNavigationDriveItem()
        {
            // Callback and BluetoothCallback both start null, so they need a null check before
            // being invoked.
            Callback = null;
            // The static constructor has made the default brush by then, and a new item always
            // starts with it.
            if (nameBackgroundColor.CanFreeze)
            {
                // Freezing makes the shared brush unmodifiable, so nothing reached through one
                // item can recolor every item, and a frozen brush may be used from threads other
                // than the one that created it.
                nameBackgroundColor.Freeze();
            }
            // CallbackType starts at -1 rather than the int default of 0.
            CallbackType = -1;
        }

        public string ActionParameter1
        {
            get { return actionParameter1; }
            set { actionParameter1 = value; }
        }

        public string ActionParameter2
        {
            get { return actionParameter2; }
            set { actionParameter2 = value; }
        }

        public string AutomationId
        {
            // AutomationId is null until Name is set, and two items with the same Name share one
            // id.
            get { return Name; }
        }

        public Action<string, int, int> Callback
        {
            get { return callback; }
            set { callback = value; }
        }

        public int CallbackType
        {
            get { return callbackType; }
            set { callbackType = value; }
        }

        public object ConnectionTypeIcon
        {
            get { return connectionTypeIcon; }
            set
            {
                // Using != on object compares references, so a different but equal icon object
                // still raises PropertyChanged.
                if (value != connectionTypeIcon)
                {
                    connectionTypeIcon = value;
                    RaisePropertyChanged(nameof(ConnectionTypeIcon));
                }
            }
        }

        public object Icon
        {
            get { return icon; }
            set
            {
                if (value != icon)
                {
                    icon = value;
                    RaisePropertyChanged(nameof(Icon));
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // Using != on string compares text, so assigning an equal string raises nothing.
                if (value != name)
                {
                    name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public SolidColorBrush NameBackgroundColor
        {
            get { return nameBackgroundColor; }
            set
            {
                // Comparing references means a new brush of the same color still raises
                // PropertyChanged.
                if (!ReferenceEquals(value, nameBackgroundColor))
                {
                    nameBackgroundColor = value;
                    RaisePropertyChanged(nameof(NameBackgroundColor));
                }
            }
        }

        public IDriveNavigationDriveItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        public string Tooltip
        {
            get { return tooltip; }
            set
            {
                if (value != tooltip)
                {
                    tooltip = value;
                    RaisePropertyChanged(nameof(Tooltip));
                }
            }
        }

        public Action<string, int, int, bool> BluetoothCallback
        {
            get { return bluetoothCallback; }
            set { bluetoothCallback = value; }
        }

        public override string ToString()
        {
            // Lists that show the item display its Name, and an unset Name yields null here.
            return AutomationId;
        }

        static DriveNavigationDriveItem()
        {
            // This runs once, before the first item is created.
            defaultNameBackgroundColor = new SolidColorBrush(Colors.White);
        }
    }
}
