using FirmwareSetting.Core.Shared.Messages;
using Microsoft.Practices.Prism.PubSubEvents;
using SafetySetting2.Messages;
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View
{
    public partial class ProfiSafeActivationCardView : BaseCardView
    {
    }
}
