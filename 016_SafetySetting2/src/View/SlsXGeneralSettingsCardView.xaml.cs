/*
 * Code-behind for a BaseCardView card that loads its XAML and exposes its DataContext through a
 * typed ICardViewModel property.
 */
namespace SafetySetting2.View {
    
    
    /// <summary>
    /// SlsXGeneralSettingsCardView
    /// </summary>
    public partial class SlsXGeneralSettingsCardView : SafetySetting2.View.BaseCardView {
        
        public SlsXGeneralSettingsCardView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Reading gives null when the DataContext is unset or is not an ICardViewModel, because of
        /// the as cast. Setting replaces the DataContext, which re-targets the view's bindings.
        /// </summary>
        public SafetySetting2.ViewModel.ICardViewModel ViewModel {
            get {
                return this.DataContext as SafetySetting2.ViewModel.ICardViewModel;
            }
            set {
                this.DataContext = value;
            }
        }
    }
}
