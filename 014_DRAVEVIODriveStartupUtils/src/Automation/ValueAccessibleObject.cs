/*
 * Exposes a name and value pair as an accessibility object under a given parent, reporting itself
 * as an invisible text element with fixed bounds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    public class ValueAccessibleObject : AccessibleObject{
        private string name;

        private AccessibleObject parent;

        private string value;

        /// <summary>
        /// Name and parent are fixed at construction, and only the value can change afterwards
        /// through the Value setter.
        /// </summary>
        public ValueAccessibleObject(string name, string value, AccessibleObject parent)
            : base() {
            this.name = name;
            this.value = value;
            this.parent = parent;
        }

        public override Rectangle Bounds {
            get {
                // A constant 1x1 rectangle at the origin is reported, whatever the object holds.
                return new Rectangle(0, 0, 1, 1);
            }
        }

        public override string Name {
            get {
                return this.name;
            }
        }

        public override AccessibleObject Parent {
            get {
                return this.parent;
            }
        }

        public override AccessibleRole Role {
            get {
                return AccessibleRole.Text;
            }
        }

        public override AccessibleStates State {
            get {
                // The state is always Invisible, regardless of the name or value.
                return AccessibleStates.Invisible;
            }
        }

        public override string Value {
            get {
                return this.value;
            }

            set {
                this.value = value;
            }
        }
    }
}
