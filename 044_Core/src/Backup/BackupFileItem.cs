using System;

namespace Core.Backup
{
    // klasa służąca do przechowywania pojedynczego pliku do kopii zapasowej
    public class BackupFileItem
    {
        /// <summary>Nazwa komendy, na podstawie której wygenerowana została zawartość pliku.</summary>
        private string mCommandName;

        /// <summary>Id komendy, na podstawie której wygenerowana została zawartość pliku.</summary>
        private readonly int mCommandId;

        /// <summary>Zawartość pliku.</summary>
        private byte[] mContent;

        /// <summary>Nazwa pliku.</summary>
        private readonly string mFileName;

        /// <summary>Id grupy komend dla pliku.</summary>
        private readonly int mGroupId;

        /// <summary>Nazwa grupy komend dla pliku.</summary>
        private readonly string mGroupName;

        /// <summary>Informacja, czy plik jest nagłówkiem grupy.</summary>
        private readonly bool mIsGroupHeader;

        /// <summary>Informacja, czy plik jest pojedynczym elementem do odczytu z grupy.</summary>
        private bool mIsSingleRestoreItem;

        /// <summary>Informacja, czy plik obsługuje operację odczytu.</summary>
        private bool mRestoreSupported;

        /// <summary>
        /// Ids arrive as bytes and are widened to int, so CommandId and GroupId are always in the
        /// range 0 to 255.
        /// </summary>
        public BackupFileItem(byte commandId, byte groupId, string file, byte[] data, string commandName, string groupName, bool isGroupHeader)
        {
            mCommandId = commandId;
            mGroupId = groupId;
            mFileName = file;
            if (data != null)
            {
                // The input array is copied, so later changes to the caller's array do not reach
                // this item; with null data Content stays null.
                Content = new byte[data.Length];
                Array.Copy(data, Content, data.Length);
            }

            // Goes through the setter, so a null or empty command name leaves CommandName null.
            CommandName = commandName;
            mGroupName = groupName;
            mIsGroupHeader = isGroupHeader;
        }

        /// <summary>
        /// Id komendy, na podstawie której wygenerowana została zawartość pliku.
        /// </summary>
        public int CommandId { get { return mCommandId; } }

        /// <summary>
        /// Nazwa komendy, na podstawie której wygenerowana została zawartość pliku.
        /// </summary>
        public string CommandName
        {
            get { return mCommandName; }
            set
            {
                // Null or empty values are ignored and the previous name is kept, so the name
                // cannot be cleared once set.
                if (string.IsNullOrEmpty(value))
                    return;
                mCommandName = value;
            }
        }

        /// <summary>
        /// Zawartość pliku.
        /// </summary>
        public byte[] Content
        {
            get { return mContent; }
            // The setter stores the given array itself without a copy, unlike the constructor.
            set { mContent = value; }
        }

        /// <summary>
        /// Nazwa pliku.
        /// </summary>
        public string FileName { get { return mFileName; } }

        /// <summary>
        /// Id grupy komend dla pliku.
        /// </summary>
        public int GroupId { get { return mGroupId; } }

        /// <summary>
        /// Nazwa grupy komend dla pliku.
        /// </summary>
        public string GroupName { get { return mGroupName; } }

        /// <summary>
        /// Informacja, czy plik jest nagłówkiem grupy.
        /// </summary>
        public bool IsGroupHeader { get { return mIsGroupHeader; } }

        /// <summary>
        /// Informacja, czy plik jest pojedynczym elementem do odczytu z grupy.
        /// </summary>
        public bool IsSingleRestoreItem
        {
            get { return mIsSingleRestoreItem; }
            set { mIsSingleRestoreItem = value; }
        }

        /// <summary>
        /// Informacja, czy plik obsługuje operację odczytu.
        /// </summary>
        public bool RestoreSupported
        {
            get { return mRestoreSupported; }
            set { mRestoreSupported = value; }
        }
    }
}
