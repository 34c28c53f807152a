/*
 * Code-behind for another BaseCardView card: the constructor loads the XAML markup, and the class
 * adds no members of its own.
 */
namespace SafetySetting2.View {
    
    
    /// <summary>
    /// ProfiSafeVariableSlsCardView
    /// </summary>
    public partial class ProfiSafeVariableSlsCardView : SafetySetting2.View.BaseCardView {
        
        public ProfiSafeVariableSlsCardView() {
            this.InitializeComponent();
        }
    }
}
