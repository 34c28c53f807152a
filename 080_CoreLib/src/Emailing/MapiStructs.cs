using System;
using System.Runtime.InteropServices;

namespace Core.Lib.Emailing
{
    /// <summary>
    /// Simple MAPI message as MAPISendMail takes it. A class, so it goes to the call as a pointer
    /// and the counts set on it by the array builders reach the caller.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal class MapiMessage
    {
        public int Reserved;
        public string Subject;
        public string NoteText;
        public string MessageType;
        public string DateReceived;
        public string ConversationID;
        public int Flags;
        public IntPtr Originator;
        public int RecipCount;
        public IntPtr Recips;
        public int FileCount;
        public IntPtr Files;
    }

    /// <summary>One recipient of a simple MAPI message.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal class MapiRecipDesc
    {
        public int Reserved;
        public int RecipClass;
        public string Name;
        public string Address;
        public int EIDSize;
        public IntPtr EntryID;
    }

    /// <summary>One attached file of a simple MAPI message.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal class MapiFileDesc
    {
        public int Reserved;
        public int Flags;
        public int Position;
        public string Path;
        public string Name;
        public IntPtr Type;
    }

    /// <summary>Recipient classes of simple MAPI.</summary>
    internal enum RecipientType
    {
        To = 1,
        Cc = 2,
        Bcc = 3
    }
}
