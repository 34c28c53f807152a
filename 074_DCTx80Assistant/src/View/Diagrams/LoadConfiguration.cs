using System.Windows.Controls;

// The load wiring diagrams (parameter 99.5), shown in the start-up page; the drawings are not in the tree.
namespace DCTx80_Assistant.View.Diagrams.LoadConfiguration
{
    public class Diagram_3phstar3S : UserControl { }
    public class Diagram_3phstarN4S : UserControl { }
    public class Diagram_3phdelta3D : UserControl { }
    public class Diagram_3phopendeltaUV6D : UserControl { }
    public class Diagram_3phopendeltaUW6D : UserControl { }
    public class Diagram_3x1phloads : UserControl { }
}
