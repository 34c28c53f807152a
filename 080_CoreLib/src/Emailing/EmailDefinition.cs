/*
 * Holds an email's subject, body, attachment strings and To, CC and BCC lists, and gives it value
 * equality. The constructor replaces null arguments with empty values so that Equals can call
 * members on every field. Equals compares the two strings and then each list element by element.
 * GetHashCode folds the same six fields, so definitions that are equal hash alike.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.Lib.Emailing
{
    public class EmailDefinition
    {
        /// <summary>
        /// Gives an empty subject and body, empty lists and no recipient.
        /// </summary>
        public EmailDefinition() : this(null, null, null)
        {
        }

        public EmailDefinition(string recipient, string subject, string body, List<string> attachments = null, List<string> recipientsCC = null, List<string> recipientsBCC = null)
        {
            Subject = subject ?? string.Empty;
            Body = body ?? string.Empty;
            // Lists passed in are stored by reference, so later changes the caller makes to them
            // show up here.
            Attachments = attachments ?? new List<string>();
            Recipients = new List<string>();
            RecipientsCC = recipientsCC ?? new List<string>();
            RecipientsBCC = recipientsBCC ?? new List<string>();
            // A null or empty recipient is skipped, leaving Recipients empty rather than holding a
            // blank entry.
            if (!string.IsNullOrEmpty(recipient))
            {
                Recipients.Add(recipient);
            }
        }
        
        public List<string> Attachments { get; set; }

        public string Body { get; set; }

        public List<string> Recipients { get; set; }

        public List<string> RecipientsBCC { get; set; }

        public List<string> RecipientsCC { get; set; }

        public string Subject { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var comparerEmail = obj as EmailDefinition;
            if (comparerEmail == null)
            {
                return false;
            }
            if (!comparerEmail.Subject.Equals(Subject))
            {
                return false;
            }
            if (!comparerEmail.Body.Equals(Body))
            {
                return false;
            }
            // SequenceEqual is order-sensitive, so ["a","b"] and ["b","a"] count as different
            // recipients.
            if (!comparerEmail.Recipients.SequenceEqual(Recipients))
            {
                return false;
            }
            if (!comparerEmail.RecipientsBCC.SequenceEqual(RecipientsBCC))
            {
                return false;
            }
            if (!comparerEmail.RecipientsCC.SequenceEqual(RecipientsCC))
            {
                return false;
            }
            if (!comparerEmail.Attachments.SequenceEqual(Attachments))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            var hashCode = -1313241356;
            var bitShiftStep = -1521134295;

            // Each step multiplies the running value before adding the next field's hash, so
            // reordering these lines changes every hash code.
            hashCode = hashCode * bitShiftStep + GetListHashCode(Attachments);
            hashCode = hashCode * bitShiftStep + EqualityComparer<string>.Default.GetHashCode(Body);
            hashCode = hashCode * bitShiftStep + GetListHashCode(Recipients);
            hashCode = hashCode * bitShiftStep + GetListHashCode(RecipientsBCC);
            hashCode = hashCode * bitShiftStep + GetListHashCode(RecipientsCC);
            hashCode = hashCode * bitShiftStep + EqualityComparer<string>.Default.GetHashCode(Subject);

            return hashCode;
        }

        private static int GetListHashCode(List<string> list)
        {
            if (list == null)
            {
                return 0;
            }
            // A null list hashes to 0 and an empty list to 17. A one-item list ["x"] gives 17*31
            // plus the hash of "x".
            var hash = 17;
            foreach (var item in list)
            {
                hash = hash * 31 + EqualityComparer<string>.Default.GetHashCode(item);
            }
            return hash;
        }
    }
}
