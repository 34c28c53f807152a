/*
 * Validates package details. The drive serial number, firmware name and product loading package
 * must be present. The attached file must exist, and its bytes must hash to the MD5 checksum sent
 * with it. Every problem becomes a Result with MessageCode "1", so an empty list means the package
 * passed.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using NLog;


namespace DRAVEVIO.Drives.DriveBase.Validation
{
    public class PackageValidation : IPackageValidation
    {
        private readonly ILogger _logger;

        public PackageValidation(ILogger logger)
        {            
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }            

            _logger = logger;            
        }

        /// <summary>
        /// Validates the package details.
        /// </summary>
        /// <param name="packageDetails">The package details.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>List of Results.</returns>
        public List<Result> ValidatePackageDetails(PackageDetails packageDetails, string serialNumber)
        {
            var validationResult = new List<Result>();

            if (string.IsNullOrEmpty(serialNumber))
            {
                validationResult.Add(new Result
                {
                    MessageCode = "1",
                    Description = "Serial number missing"
                });
            }            
            // packageDetails must not be null, since it is read without a check.
            if (string.IsNullOrEmpty(packageDetails.FirmwareName))
            {                
                validationResult.Add(new Result
                {
                    MessageCode = "1",
                    Description = "Firmware name missing"
                });                
            }
            if (string.IsNullOrEmpty(packageDetails.ProductLoadingPackage))
            {                
                validationResult.Add(new Result
                {
                    MessageCode = "1",
                    Description = "Product loading package missing"
                });                
            }
            // The checksum is tested only when a file is present; a missing file gives the single
            // "File missing" result.
            if (packageDetails.File != null)
            {
                if (!ValidateFile(packageDetails.File))
                {                    
                    validationResult.Add(new Result
                    {
                        MessageCode = "1",
                        Description = "File checksum invalid"
                    });                    
                }
            }
            else
            {
                validationResult.Add(new Result
                {
                    MessageCode = "1",
                    Description = "File missing"
                });                
            }
            return validationResult;
        }

        /// <summary>
        /// Validates the file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>Boolean. True if file checksum is valid.</returns>
        public bool ValidateFile(PackageFile file)
        {
            using (var md5 = MD5.Create())
            {
                // BitConverter.ToString gives uppercase hex pairs joined by dashes, which are then
                // stripped. For example, bytes 0x0A and 0xFF become "0A-FF" and then "0AFF", and a
                // full MD5 digest becomes 32 characters.
                string md5Checksum = BitConverter.ToString(md5.ComputeHash(file.Bytes)).Replace("-", string.Empty);
                // The comparison ignores case, so a supplied "0aff..." matches "0AFF...".
                // Md5Checksum and Bytes must be non-null, or this throws instead of returning
                // false.
                if (file.Md5Checksum.Equals(md5Checksum, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
