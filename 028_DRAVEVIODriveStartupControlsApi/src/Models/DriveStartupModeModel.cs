/*
 * Plain holder pairing a display name with a DriveStartupMode value.
 */
using DRAVEVIO.Model;

namespace DRAVEVIO.DriveStartup.Controls.Api.Models
{
    public class DriveStartupModeModel
    {
        public string Name { get; set; }
        public DriveStartupMode Value { get; set; }
    }
}
