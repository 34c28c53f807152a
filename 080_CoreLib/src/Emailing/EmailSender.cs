using System;
using System.IO;
using System.IO.Abstractions;
using System.Net.Mail;
using System.Runtime.InteropServices;
using Core.Lib.Interface;

namespace Core.Lib.Emailing
{
    public partial class EmailSender : IEmailSender
    {
        private string _attachmentFileName;

        private string _emailServer;

        private string _fromAddress;

        private int _smtpPort;

        private string _toAddress;

        /// <summary>
        /// Indexed by the MAPI return code, so entry n must stay the text for code n; GetLastError
        /// relies on the array holding codes 0 through 26 in order.
        /// </summary>
        private readonly string[] _errorMessages =
        {
            "OK [0]","User abort [1]","General MAPI failure [2]","MAPI login failure [3]","Disk full [4]","Insufficient memory [5]","Access denied [6]","-unknown- [7]","Too many sessions [8]","Too many files were specified [9]","Too many recipients were specified [10]",
            "A specified attachment was not found [11]","Attachment open failure [12]","Attachment write failure [13]","Unknown recipient [14]","Bad recipient type [15]","No messages [16]","Invalid message [17]","Text too large [18]","Invalid session [19]","Type not supported [20]",
            "A recipient was specified ambiguously [21]", "Message in use [22]", "Network failure [23]","Invalid edit fields [24]","Invalid recipients [25]","Not supported [26]"
        };

        private readonly IFileSystem _fileSystem;

        private readonly System.Collections.Generic.List<string> _attachments;

        /// <summary>
        ///     The _recipients list
        /// </summary>
        private readonly System.Collections.Generic.List<MapiRecipDesc> _recipients;

        /// <summary>
        ///     The _last error
        /// </summary>
        private int _lastError;
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="EmailSender" /> class.
        /// </summary>
        public EmailSender(IFileSystem fileSystem)
        {
            // Defaults for the SMTP-style properties; the MAPI send path in this class never reads
            // them.
            EmailServer = "smtp.mailhost.example";
            SmtpPort = 25;
            FromAddress = "sender@mailhost.example";
            _fileSystem = fileSystem;
            _attachments = new System.Collections.Generic.List<string>();
            _recipients = new System.Collections.Generic.List<MapiRecipDesc>();
        }
        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the name of the attachment file.
        /// </summary>
        /// <value>The name of the attachment file.</value>
        public string AttachmentFileName
        {
            get => _attachmentFileName;
            set => _attachmentFileName = value;
        }

        /// <summary>
        ///     Gets or sets the email server.
        /// </summary>
        /// <value>The email server.</value>
        public string EmailServer
        {
            get => _emailServer;
            set => _emailServer = value;
        }

        /// <summary>
        ///     Gets or sets from address.
        /// </summary>
        /// <value>From address.</value>
        public string FromAddress
        {
            get => _fromAddress;
            set => _fromAddress = value;
        }

        /// <summary>
        ///     Gets or sets the SMTP port.
        /// </summary>
        /// <value>The SMTP port.</value>
        public int SmtpPort
        {
            get => _smtpPort;
            set => _smtpPort = value;
        }

        /// <summary>
        ///     Gets or sets to address.
        /// </summary>
        /// <value>To address.</value>
        public string ToAddress
        {
            get => _toAddress;
            set => _toAddress = value;
        }
        #endregion

        /// <summary>
        ///     Sends the specified email.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns><c>true</c> if sent successfully, otherwise <c>false</c></returns>
        public bool Send(EmailDefinition email)
        {
            // Only a return of 0 counts as success. A user abort (1) returns false without
            // throwing, because InternalSend only throws for codes above 1.
            return InternalSend(email, 9) == 0;
        }

        /// <summary>
        ///     Gets the last error.
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            // Codes above 26 fall back to a generic text that still carries the number. A negative
            // code would fail the index lookup.
            if (_lastError <= 26)
            {
                return _errorMessages[_lastError];
            }

            return "MAPI error [" + _lastError + "]";
        }
        #region Private Methods

        /// <summary>
        ///     Adds the attachment.
        /// </summary>
        /// <param name="fileName">Filename</param>
        private void AddAttachment(string fileName)
        {
            // Files that are missing or have an empty name are skipped silently rather than
            // reported.
            if (!string.IsNullOrEmpty(fileName) && _fileSystem.File.Exists(fileName))
            {
                _attachments.Add(fileName);
            }
        }

        /// <summary>
        ///     Adds the attachments.
        /// </summary>
        /// <param name="filenames">The filenames.</param>
        private void AddAttachments(System.Collections.Generic.IList<string> filenames)
        {
            if (filenames != null)
            {
                foreach (var item in filenames)
                {
                    AddAttachment(item);
                }
            }
        }

        /// <summary>
        ///     Adds the recipient.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="recipientType">Type of the recipient.</param>
        private void AddRecipient(string emailAddress, RecipientType recipientType)
        {
            // Only the display name is set to the address; the MAPI client has to resolve it to a
            // recipient.
            MapiRecipDesc recipient = new()
            {
                RecipClass = (int)recipientType, Name = emailAddress
            };

            _recipients.Add(recipient);
        }

        /// <summary>
        ///     Adds the recipients.
        /// </summary>
        /// <param name="emailAddresses">The email addresses.</param>
        private void AddRecipients(System.Collections.Generic.IList<string> emailAddresses)
        {
            if (emailAddresses != null)
            {
                foreach (var item in emailAddresses)
                {
                    AddRecipientTo(item);
                }
            }
        }

        /// <summary>
        ///     Adds the recipient to.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        private void AddRecipientTo(string emailAddress)
        {
            AddRecipient(emailAddress, RecipientType.To);
        }

        /// <summary>
        ///     Creates the attachments array.
        /// </summary>
        /// <param name="mapiMessage">The mapi message.</param>
        /// <returns></returns>
        private IntPtr CreateAttachmentsArray(MapiMessage mapiMessage)
        {
            // Writes to the copy passed in; the caller's MapiMessage gets its counts only if
            // MapiMessage is a reference type.
            mapiMessage.FileCount = 0;

            // More than twenty attachments fail the send; with none, no file array is built and
            // the mail goes out with FileCount 0.
            if (_attachments is { Count: > 20 })
            {
                _lastError = 9;
                throw new SmtpException("Email sent failed" + GetLastError());
            }

            if ((_attachments == null) || (_attachments.Count <= 0) || (_attachments.Count > 20))
            {
                return IntPtr.Zero;
            }

            var size = Marshal.SizeOf(typeof(MapiFileDesc));
            var intPtr = Marshal.AllocHGlobal(_attachments.Count * size);

            // One descriptor is reused for every entry; only Name and Path change, and Position -1
            // is written into each copy.
            var fileDesc = new MapiFileDesc { Position = -1 };

            // The address is taken as a 64-bit integer, so the stepping holds wherever the block
            // lies.
            var address = intPtr.ToInt64();

            foreach (var attachment in _attachments)
            {
                var attachmentFileName = Path.GetFileName(attachment);
                fileDesc.Name = attachmentFileName;
                fileDesc.Path = attachment;

                // false because the block from AllocHGlobal holds no earlier structure whose
                // fields would need freeing first.
                Marshal.StructureToPtr(fileDesc, new IntPtr(address), false);

                address += size;
            }

            // FileCount must match the number of descriptors written, since CleanUp destroys
            // exactly that many.
            mapiMessage.FileCount = _attachments.Count;

            return intPtr;
        }

        /// <summary>
        ///     Creates the recipients array.
        /// </summary>
        /// <param name="mapiMessage">The mapi message.</param>
        /// <returns></returns>
        private IntPtr CreateRecipientsArray(MapiMessage mapiMessage)
        {
            // Same rule as for attachments: RecipCount is set only once the array is filled, and
            // CleanUp walks RecipCount entries.
            mapiMessage.RecipCount = 0;

            IntPtr result;
            if (_recipients is { Count: > 0 })
            {
                var size = Marshal.SizeOf(typeof(MapiRecipDesc));
                var intPtr = Marshal.AllocHGlobal(_recipients.Count * size);
                var address = intPtr.ToInt64();

                foreach (var recipient in _recipients)
                {
                    Marshal.StructureToPtr(recipient, new IntPtr(address), false);
                    address += size;
                }

                mapiMessage.RecipCount = _recipients.Count;
                result = intPtr;
            }
            else
            {
                result = IntPtr.Zero;
            }

            return result;
        }

        /// <summary>
        ///     Cleans up.
        /// </summary>
        /// <param name="mapiMessage">The mapi message.</param>
        private void CleanUp(ref MapiMessage mapiMessage)
        {
            var recipientSize = Marshal.SizeOf(typeof(MapiRecipDesc));
            long address = 0;

            // Each marshalled structure is destroyed before the block is freed so the strings
            // StructureToPtr allocated are released too; freeing the block alone would leak them.
            if (mapiMessage.Recips != IntPtr.Zero)
            {
                address = mapiMessage.Recips.ToInt64();
                var i = 0;

                while (i < mapiMessage.RecipCount)
                {
                    Marshal.DestroyStructure(new IntPtr(address), typeof(MapiRecipDesc));
                    address += recipientSize;
                    i++;
                }

                Marshal.FreeHGlobal(mapiMessage.Recips);
            }

            if (mapiMessage.Files != IntPtr.Zero)
            {
                var fileSize = Marshal.SizeOf(typeof(MapiFileDesc));
                address = mapiMessage.Files.ToInt64();
                var i = 0;

                while (i < mapiMessage.FileCount)
                {
                    Marshal.DestroyStructure(new IntPtr(address), typeof(MapiFileDesc));
                    address += fileSize;
                    i++;
                }

                Marshal.FreeHGlobal(mapiMessage.Files);
            }

            // The lists are per-send state. Clearing them here stops recipients and files from one
            // send leaking into the next.
            _recipients.Clear();
            _attachments.Clear();
        }

        /// <summary>
        ///     Sends the specified mail.
        /// </summary>
        /// <param name="email">The mail.</param>
        /// <param name="showDialog">The show dialog.</param>
        /// <returns></returns>
        /// <exception cref="SmtpException"></exception>
        private int InternalSend(EmailDefinition email, int showDialog)
        {
            // Reset so a failure in this call is never reported with the code from an earlier
            // send.
            _lastError = 0;
            var mapiMessage = new MapiMessage();

            AddRecipients(email.Recipients);
            AddAttachments(email.Attachments);
            mapiMessage.Subject = email.Subject;
            mapiMessage.NoteText = email.Body;
            // The recipient and file arrays are built only after the lists are filled from the
            // email, because they are copied from the lists at this point.
            try
            {
                mapiMessage.Recips = CreateRecipientsArray(mapiMessage);
                mapiMessage.Files = CreateAttachmentsArray(mapiMessage);
                _lastError = NativeMethods.MAPISendMail(new IntPtr(0), new IntPtr(0), mapiMessage, showDialog, 0);
            }
            finally
            {
                // Runs before the error check, so unmanaged memory is released even when the send
                // fails. It also runs when an exception is thrown above.
                CleanUp(ref mapiMessage);
            }

            // 0 is success and 1 is user abort; anything higher raises an SmtpException carrying
            // the readable text, e.g. code 14 gives "Email sent failedUnknown recipient [14]".
            if (_lastError > 1)
            {
                throw new SmtpException("Email sent failed" + GetLastError());
            }

            return _lastError;
        }
        #endregion
    }
}
