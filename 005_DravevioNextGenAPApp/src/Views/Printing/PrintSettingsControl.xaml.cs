namespace Dravevio.NextGenAP.App.Views.Printing
{
    using Dravevio.NextGenAP.Core;
    using Dravevio.NextGenAP.Core.Models;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>A control to configure the print settings.</summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public partial class PrintSettingsControl : UserControl
    {
        /// <summary>Initializes a new instance of the <see cref="PrintSettingsControl" /> class.</summary>
        public PrintSettingsControl()
        {
            // Loads the layout defined in the XAML file. It must run before any named child
            // element in that markup is used, because those fields stay null until then.
            this.InitializeComponent();
        }
    }
}
