/*
 * Code-behind for an IconBase icon control that hands an automation id to the base constructor
 * before loading its XAML content.
 */
namespace Core.Icons
{
    public partial class MotorGrayRevertedIcon : IconBase
    {
        public MotorGrayRevertedIcon(string automationId) : base(automationId)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Parameterless form, usable from XAML markup, forwards a null automation id to the other
        /// constructor.
        /// </summary>
        public MotorGrayRevertedIcon()
            : this((string)null)
        {
        }
    }
}
