/*
 * Extends the email builder with a drive serial number and a subject module XPath.
 */
using Core.Lib.Interface;

namespace FirmwareManager.Common
{
    public interface IFirmwareManagerFailureEmailBuilder : IEmailBuilder
    {
        string DriveSerialNumber { get; set; }
        string SubjectModuleNameXPath { get; set; }
    }
}
