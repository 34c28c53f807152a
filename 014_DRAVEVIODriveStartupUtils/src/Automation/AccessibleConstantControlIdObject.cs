using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    /// <inheritdoc />
    /// <summary>
    /// Represent the accessibility properties of <see cref="!:TExposingPropertyControl" /> which provides the <see cref="IConstantControlIdContainer" />
    /// functionality.
    /// </summary>
    /// <typeparam name="TExposingPropertyControl">Type of control which exposes its accessibility object.</typeparam>
    public class AccessibleConstantControlIdObject<TExposingPropertyControl> : Control.ControlAccessibleObject
        where TExposingPropertyControl : Control, IConstantControlIdContainer
    {
        /// <summary>
        /// The owner must implement IConstantControlIdContainer; GetChild casts Owner to it.
        /// </summary>
        public AccessibleConstantControlIdObject(TExposingPropertyControl ownerControl)
            : base(ownerControl)
        {
        }

        /// <inheritdoc />
        /// <summary>
		/// Gets the requested child <see cref="T:System.Windows.Forms.AccessibleObject" />.
		/// </summary>
		/// <param name="index">Child <see cref="T:System.Windows.Forms.AccessibleObject" /> to retrieve.</param>
		/// <returns>Child <see cref="T:System.Windows.Forms.AccessibleObject" />.</returns>
        public override AccessibleObject GetChild(int index)
        {
            // Index 0 is always the synthetic value child carrying the constant id, and a new
            // instance is created on every call.
            return index == 0
                ? new ValueAccessibleObject(Resources.Strings.AutomationElementName_ConstantControlId, ((IConstantControlIdContainer)Owner).ConstantControlId, this)
                : base.GetChild(index);
        }

        /// <inheritdoc />
        /// <summary>
		/// Gets the number of children belonging to an accessible object.
		/// </summary>
		/// <returns>Number of children.</returns>
		public override int GetChildCount()
        {
            // Reports exactly one child, so accessibility clients only ever ask for index 0 and
            // base children beyond it are never reached.
            return 1;
        }
    }
}
