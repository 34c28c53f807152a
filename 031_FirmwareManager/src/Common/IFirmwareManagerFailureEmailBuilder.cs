/*
 * Extends IEmailBuilder with two settable inputs: a subject module-name XPath and a drive serial
 * number.
 */
using Core.Lib.Interface;

namespace FirmwareManager.Common
{
    public interface IFirmwareManagerFailureEmailBuilder : IEmailBuilder
    {
        string SubjectModuleNameXPath { get; set; }

        string DriveSerialNumber { get; set; }
    }
}
