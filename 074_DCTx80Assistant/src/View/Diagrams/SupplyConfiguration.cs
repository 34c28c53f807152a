using System.Windows.Controls;

// The supply wiring diagrams (parameter 99.4), shown in the start-up page; the drawings are not in the tree.
namespace DCTx80_Assistant.View.Diagrams.SupplyConfiguration
{
    public class Diagram_3phUVW : UserControl { }
    public class Diagram_3phUWeco : UserControl { }
    public class Diagram_3x1phN : UserControl { }
}
