/*
 * Event data pairing a success flag with a reason text, plus two shared ready-made instances for
 * plain success and plain failure, both with an empty reason.
 */
namespace DRAVEVIO.WizardEngine.Api.Steps
{
    using System;

    public class ApplyEventArgs : EventArgs
    {
        public virtual string Reason { get; set; }

        public virtual bool Success { get; set; }

        public static readonly ApplyEventArgs Failed;
        
        public static readonly ApplyEventArgs Succeded;

        /// <summary>
        /// The static constructor fills both shared instances before any member of the type is
        /// first used.
        /// </summary>
        static ApplyEventArgs()
        {
            Succeded = new ApplyEventArgs(true, string.Empty);
            Failed = new ApplyEventArgs(false, string.Empty);
        }

        public ApplyEventArgs(bool success, string reason)
        {
            this.Success = success;
            this.Reason = reason;
        }
    }
}
