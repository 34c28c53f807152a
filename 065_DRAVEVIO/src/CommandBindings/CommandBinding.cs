/*
 * Ties a command to a SiteAwareComponent: the target's enabled state follows the command's
 * CanExecute, and each site change of the target executes the command, with the new site as
 * parameter when there is one. The constructor subscribes to site changes at once, so SetCommand
 * must be called before the target's site can change, or OnSiteChanged throws. SetCommand moves
 * the CanExecuteChanged subscription from the old command to the new one and copies the current
 * CanExecute value onto the target.
 */
using System;
using DRAVEVIO.DriveStartup.Commands;
using Bindings;
using DriveStartup.Events;

namespace CommandBindings
{
    internal class CommandBinding
    {
        private object m_Command;
        private string m_Label;
        private SiteAwareComponent m_Target;

        public CommandBinding(SiteAwareComponent target, string label)
        {
            this.m_Target = target;
            this.m_Label = label;
            // Subscribing here means any site change after construction reaches OnSiteChanged,
            // even while no command has been set yet.
            this.GetTarget().AddSiteChangedHandler(new EventHandler<SiteChangedEventArgs>(this.OnSiteChanged));
        }

        private ICommand GetCommand()
        {
            return (ICommand)this.m_Command;
        }

        public void SetCommand(ICommand command)
        {
            // Unsubscribing first keeps a replaced command from still toggling this target.
            if (this.m_Command != null)
            {
                ((ICommand)this.m_Command).CanExecuteChanged -= new EventHandler(this.OnCommandCanExecuteChanged);
            }
            this.m_Command = command;
            if (command == null)
            {
                // Passing null leaves the target's enabled state as the previous command left it.
                return;
            }
            ((ICommand)this.m_Command).CanExecuteChanged += new EventHandler(this.OnCommandCanExecuteChanged);
            // Syncing right after subscribing covers a CanExecute value that was set before this
            // binding existed.
            this.GetTarget().SetEnabled(((ICommand)this.m_Command).CanExecute);
        }

        internal string GetLabel()
        {
            return this.m_Label;
        }

        internal SiteAwareComponent GetTarget()
        {
            return this.m_Target;
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            if (this.GetCommand() == null)
            {
                throw new InvalidOperationException("Command is null");
            }
            this.GetTarget().SetEnabled(this.GetCommand().CanExecute);
        }

        private void OnSiteChanged(object sender, SiteChangedEventArgs e)
        {
            if (this.GetCommand() == null)
            {
                throw new InvalidOperationException("Command is null");
            }
            // A null site runs the command through Extensions.Execute; a non-null site is passed
            // as the parameter.
            if (e.GetSite() == null)
            {
                Extensions.Execute(this.GetCommand());
            }
            else
            {
                this.GetCommand().Execute(e.GetSite());
            }
        }
    }
}
