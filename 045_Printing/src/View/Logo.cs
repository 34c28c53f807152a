/*
 * Code-behind for the Logo view, which only loads its XAML content.
 */
using System.Windows;

namespace Printing.View {
    public partial class Logo {
     public Logo() { 
            InitializeComponent(); 
        }
    }
}
