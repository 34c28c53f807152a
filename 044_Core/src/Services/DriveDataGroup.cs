/*
 * Carries only a drive data group's name, as a settable string.
 */
using Core.Lib.Interface;
using System.Diagnostics.CodeAnalysis;

namespace Core.Services
{
    public class DriveDataGroup: IDriveDataGroup
    {
        public string Name { get; set; }
    }
}
