using System.Windows.Controls;
using System.Windows.Input;

namespace Core.Modules.ParameterBrowser.Grid
{
    /// <summary>
    /// Customized ComboBox is used to display parameter list of drive via combo box like control for editing
    /// This control is used since it provides additional functionalities beneficial for the parameter control
    /// </summary>

    public partial class ParameterComboBox : ComboBox
    {
        #region Variable / Properties

        private bool handleSetValue;

        public bool handlesetvalue
        {
            get
            {
                return this.handleSetValue;
            }

            set
            {
                this.handleSetValue = value;
            }
        }
        #endregion

        #region constructor

        /// <summary>
        /// Constructs new instance of the control
        /// </summary>
        public ParameterComboBox()
        {
            InitializeComponent();
            // Every new box starts with the set-value flag on.
            this.handlesetvalue = true;
        }
        #endregion

        #region get set

        private Core.Lib.BaseClass.ParameterViewModel parameter;

        public Core.Lib.BaseClass.ParameterViewModel Parameter
        {
            get
            {
                return this.parameter;
            }

            set
            {
                this.parameter = value;
            }
        }
        #endregion

        /// <summary>
        /// Closes the drop-down on Enter or Escape but leaves the key unhandled, so the key still
        /// bubbles to the grid and can commit or cancel the edit.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter first runs the base handling so the highlighted item is selected, then
                // closes the list.
                case Key.Return:
                    base.OnKeyDown(e);
                    IsDropDownOpen = false;
                    e.Handled = false;
                    break;
                // Escape skips the base handling and only closes the list, so the selection is
                // left unchanged here.
                case Key.Escape:
                    IsDropDownOpen = false;
                    e.Handled = false;
                    break;
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }
    }
}
