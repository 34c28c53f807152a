/*
 * Immutable event data holding two user-set identifiers and an AddNewUserSetMode value, all set
 * once in the constructor and exposed only through read-only getters.
 */
namespace Core.Modules.ParameterBrowser.UserSets
{
    using System;

    public class AddNewUserSetEventArgs : EventArgs
    {
        private readonly AddNewUserSetMode addNewUserSetMode;

        private readonly int newUserSetIdentifier;

        /// <summary>
        /// Kept apart from the new set's identifier; neither int is range-checked, so zero or
        /// negative values pass through unchanged.
        /// </summary>
        private readonly int selectedUserSetIdentifier;

        public AddNewUserSetEventArgs(int newUserSetIdentifier, AddNewUserSetMode addNewUserSetMode, int selectedUserSetIdentifier)
        {
            this.newUserSetIdentifier = newUserSetIdentifier;
            this.addNewUserSetMode = addNewUserSetMode;
            this.selectedUserSetIdentifier = selectedUserSetIdentifier;
        }

        public AddNewUserSetMode AddNewUserSetMode
        {
            get
            {
                return addNewUserSetMode;
            }
        }

        public int NewUserSetIdentifier
        {
            get
            {
                return newUserSetIdentifier;
            }
        }

        public int SelectedUserSetIdentifier
        {
            get
            {
                return selectedUserSetIdentifier;
            }
        }
    }
}
