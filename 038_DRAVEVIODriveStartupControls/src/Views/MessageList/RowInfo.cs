/*
 * Wraps a message for a list or property grid, adding an icon picked from the message type, while
 * the text, related step and type are read from the wrapped message on each access. Labels come
 * from localized keys, the related step is shown through StepConverter, and the type is hidden
 * from browsing.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.DriveStartup.Controls.Properties;
using System.Drawing;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Controls.Views.MessageList
{
    public class RowInfo : IMessageInfo
    {
        private readonly IMessageInfo _messageInfo;

        public RowInfo(IMessageInfo messageInfo)
        {
            // Error gets the fault icon and Warning the warning icon, and any other type falls to
            // the information icon. This is chosen once here, so Image does not follow the type if
            // it later changes.
            Image = messageInfo.Type == MessageType.Error ? Properties.Resources.FaultActive : (messageInfo.Type == MessageType.Warning) ? Properties.Resources.WarningActive : Properties.Resources.Information;
            _messageInfo = messageInfo;
        }

        [LocalizedDisplayName("Global.Image")]
        public virtual Image Image { get; private set; }

        [LocalizedDisplayName("DS.RowInfo.Message")]
        public virtual string Message => _messageInfo.Message;

        [LocalizedDisplayName("DS.RowInfo.RelatedStep")]
        [TypeConverter(typeof(StepConverter))]
        public virtual IWizardStep RelatedStep => _messageInfo.RelatedStep;

        [LocalizedDisplayName("DS.RowInfo.Type")]
        [Browsable(false)]
        public virtual MessageType Type => _messageInfo.Type;
    }
}
