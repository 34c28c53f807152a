using Dravevio.NextGenAP.Controls.Abstract;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    /// <summary>
    /// Interaction logic for DiagramHost.xaml
    /// </summary>
    public partial class DiagramHost : BaseConnectionHost
    {
    }
}
