/*
 * Decides whether a drive's memory chipset type is supported, using its ControlBoardType string.
 * An injected converter decodes that string into a board family and a numeric version. A ZCON
 * board is rejected when its version is in EepromChipsetValues. A BCON board at version 0x0C is
 * rejected when the drive's ControlBoardVersion string is in unsupportedBconVersions. Every other
 * family and version is accepted, and missing properties or an empty type give false.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;

namespace Core.Lib.Utils
{
    class DriveFeaturesVerifier : IDriveFeaturesVerifier
    {
        /// <summary>
        /// These are ControlBoardVersion strings, compared with the default case-sensitive ordinal
        /// equality, and they are checked only for BCON boards whose decoded version is 0x0C.
        /// </summary>
        private readonly HashSet<string> unsupportedBconVersions = new HashSet<string>
                                                {
                                                    StringExtensions.getTxtFor(6), 
                                                    StringExtensions.getTxtFor(10),
                                                    StringExtensions.getTxtFor(11)
                                                };
        private IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter;
        /// <summary>
        /// These are decoded ZCON versions 11 and 13. For example, a ZCON board that decodes to
        /// 0x0D matches here, so the method returns false.
        /// </summary>
        private HashSet<int> EepromChipsetValues = new HashSet<int>
                        {
                            0x0B,
                            0x0D,
                        };

        public DriveFeaturesVerifier(IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter)
        {
            this.controlBoardAndUnitNameConverter = controlBoardAndUnitNameConverter;
        }

        public bool IsMemoryChipsetTypeSupported(IDeviceDrive drive)
        {
            if (drive?.Properties == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(drive.Properties.ControlBoardType))
            {
                return false;
            }

            var controlBoardFamily = controlBoardAndUnitNameConverter.DecodeControlBoardFamily(drive.Properties.ControlBoardType);
            int cbVersion = controlBoardAndUnitNameConverter.DecodeControlBoardVersion(drive.Properties.ControlBoardType);
            switch (controlBoardFamily)
            {
                case ControlBoardFamily.ZCON:
                    return !EepromChipsetValues.Contains(cbVersion);
                case ControlBoardFamily.BCON:
                    // Other BCON versions, such as 0x0B, skip the string check and are accepted.
                    if (cbVersion == 0x0c)
                    {
                        return !unsupportedBconVersions.Contains(drive.Properties.ControlBoardVersion);
                    }
                    return true;
                default:
                    return true;
            }
        }
    }
}
