namespace DRAVEVIO.DriveStartup.Controls
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    ///     Represents binary text box control
    /// </summary>
    public class BinaryTextBox : Forms.TextBox, Api.Common.ITooltipControl
    {
        private Color limitWarningColor;
        private string max;
        private string min;
        private IContainer components;
        private Forms.ToolTip textBoxToolTip;

        /// <summary>
        ///     Default constructor, initializes <see cref="BinaryTextBox" /> with default settings
        /// </summary>
        public BinaryTextBox()
        {
            InitializeComponent();
            LimitWarningColor = Color.DarkOrange;
        }

        /// <summary>
        ///     Gets or sets a color indicating limits passed.
        /// </summary>
        [System.ComponentModel.DefaultValue( "DarkOrange" )]
        public virtual Color LimitWarningColor
        {
            get => limitWarningColor;
            set => limitWarningColor = value;
        }

        /// <summary>
        ///     Gets or sets the control upper limit as a binary string
        /// </summary>
        public virtual string Max
        {
            get => max;
            set => max = value;
        }

        /// <summary>
        ///     Gets or sets the control lower limit also as a binary string
        /// </summary>
        public virtual string Min
        {
            get => min;
            set => min = value;
        }

        /// <summary>
        ///     Binds tooltip to <see cref="BinaryTextBox" />
        /// </summary>
        public virtual string Tooltip
        {
            set => textBoxToolTip.SetToolTip( this, value );
            get => (string)textBoxToolTip.GetToolTip( this );
        }

        /// <summary>
        ///     Gets or sets value of <see cref="BinaryTextBox" />
        /// </summary>
        public virtual string Value
        {
            get => Text;
            set => Text = value;
        }

        /// <summary>
        ///     Processes the event fired after the text changed triggering it
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnTextChanged( System.EventArgs e )
        {
            uint inputValue;
            bool outOfLimits;
            if ( global::Core.Lib.Converters.BinaryConverter.TryParseFromBinary( Value, out inputValue ) )
            {
                uint minValue;
                uint maxValue;
                outOfLimits = !string.IsNullOrWhiteSpace( Min ) &&
                              !string.IsNullOrWhiteSpace( Max ) &&
                              global::Core.Lib.Converters.BinaryConverter.TryParseFromBinary( Min, out minValue ) &&
                              global::Core.Lib.Converters.BinaryConverter.TryParseFromBinary( Max, out maxValue ) &&
                              ( inputValue < minValue || inputValue > maxValue );
            }
            else
            {
                outOfLimits = !string.IsNullOrWhiteSpace( Value );
            }

            //Set the background color
            BackColor = outOfLimits ? LimitWarningColor : GetBackColor();

            base.OnTextChanged( e );
        }

        /// <summary>
        ///     Disposes the core resources.
        /// </summary>
        /// <param name="disposing">
        ///     True to dispose also the managed components.
        /// </param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                textBoxToolTip.Dispose();
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            components = new Container();
            textBoxToolTip = new Forms.ToolTip( components );
        }
    }
}
