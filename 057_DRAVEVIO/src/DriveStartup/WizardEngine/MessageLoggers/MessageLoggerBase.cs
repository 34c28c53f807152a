/*
 * Keeps messages in an in-memory list, tracks whether any error or warning has been added, and
 * raises MessageOccured for each message. The step-less Add methods pass a severity to AddMessage.
 * AddMessage asks the subclass, through GetMessageOwner, which step owns the message, stores a
 * MessageInfo and then fires the event. Clear empties the list and resets both flags.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.WizardEngine.MessageLoggers
{
    public abstract class MessageLoggerBase :
#pragma warning restore 618
        IStepMessageLogger,IMessageSource
    {
        private readonly List<IMessageInfo> _messages;

        protected MessageLoggerBase()
        {
            _messages = new List<IMessageInfo>();
        }

        #region IStepMessageLogger

        public event EventHandler<MessageEventArgs> MessageOccured;

        public bool ContainsErrors { get; protected set; }

        public bool ContainsWarnings { get; protected set; }

        public IEnumerable<IMessageInfo> Messages
        {
            get { return _messages; }
        }

        public virtual void AddError(string message)
        {
            AddMessage(MessageType.Error, message);
            // The flag is set only after the message is stored and the event is raised, so a
            // MessageOccured handler still sees the earlier value.
            ContainsErrors = true;
        }

        public virtual void AddInformation(string message)
        {
            AddMessage(MessageType.Information, message);
        }

        public virtual void AddWarning(string message)
        {
            AddMessage(MessageType.Warning, message);
            ContainsWarnings = true;
        }

        public void Clear()
        {
            // Clearing raises no event, so listeners are not told that the messages were removed.
            _messages.Clear();
            ContainsWarnings = false;
            ContainsErrors = false;
        }

        #endregion

        #region message related

        protected abstract IWizardStep GetMessageOwner(MessageType type, string message);

        protected internal virtual void AddMessage(MessageType type, string message, IWizardStep relatedStep)
        {
            MessageInfo info = new MessageInfo { Message = message, Type = type, RelatedStep = relatedStep };
            _messages.Add(info);
            // The message is added to the list before the event fires, so handlers that read
            // Messages already see it.
            this.OnMessageOccured(new MessageEventArgs(info));
        }

        protected virtual void AddMessage(MessageType type, string message)
        {
            AddMessage(type, message, this.GetMessageOwner(type, message));
        }

        protected virtual void OnMessageOccured(MessageEventArgs e)
        {
            MessageOccured.Raise(this, e);
        }

        #endregion
    }
}
