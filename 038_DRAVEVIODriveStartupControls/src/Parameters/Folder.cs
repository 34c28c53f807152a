/*
 * Holds a folder name; ToString returns Name unchanged, even null.
 */
namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    internal class Folder
    {

        public virtual string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }

    }
}
