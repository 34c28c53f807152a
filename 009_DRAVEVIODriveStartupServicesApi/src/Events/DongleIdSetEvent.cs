/*
 * Defines the Prism pub/sub event that carries the dongle ids being set, plus a plain .NET event
 * raised after each publish.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Services.Api.Events
{
    public class DongleIdSetEvent : PubSubEvent<DongleIdSetEventArgument>
    {
        public event EventHandler Occured;

        /// <summary>
        /// Subscribers registered through Prism get the payload first. Occured listeners then get
        /// only EventArgs.Empty, not the ids.
        /// </summary>
        public override void Publish(DongleIdSetEventArgument payload)
        {
            base.Publish(payload);
            Occured?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DongleIdSetEventArgument
    {
        /// <summary>
        /// Defaults ResetSteps to true; use the other constructor to publish ids without a step
        /// reset.
        /// </summary>
        public DongleIdSetEventArgument(string[] dongleIds)
        {
            DongleIds = dongleIds;
            ResetSteps = true;
        }

        public DongleIdSetEventArgument(string[] dongleIds, bool resetSteps)
        {
            DongleIds = dongleIds;
            ResetSteps = resetSteps;
        }

        public string[] DongleIds { get; private set; }

        public bool ResetSteps { get; private set; }
    }
}
