/*
 * Gives a group of drive data a name that can be read and written.
 */
namespace Core.Lib.Interface {
    public interface IDriveDataGroup {

        #region Public Properties

        string Name { get; set; }

        #endregion Public Properties
    }
}
