/*
 * Collects the files chosen in the service wizard and returns them as a list of attachments.
 * GetTargetedAttachments picks the file-chooser components bound to the attachment data target,
 * the manager loads each chosen value against the offline report file path, and IsValid drops
 * incomplete results. Create returns null, never an empty list, when the factory is not
 * initialized, nothing is targeted or nothing valid loads.
 */
using DRAVEVIO.Drives.DriveBase;
using Core.CustomWizard.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    /// <summary>
    /// Represents a factory for a list of service attachments.
    /// </summary>
    internal class AttachmentFactory
        : BaseDibServiceDataFactory, Interfaces.ExternalTypes.IAttachmentFactory
    {
        #region Fields

        /// <summary>
        /// Loads each chosen file in Create; released and cleared in Dispose.
        /// </summary>
        private Interfaces.IAttachmentsManager _manager;

        #endregion Fields

        #region Methods

        /// <inheritdoc />
        public List<Attachment> Create()
        {
            if (!Initialized)
            {
                return null;
            }

            var targetedFileChoosers = GetTargetedAttachments();
            // The query is lazy, so Any runs it once here and the foreach below runs it again.
            if (!targetedFileChoosers.Any())
            {
                return null;
            }

            var attachments = new List<Attachment>();
            foreach (var fileChooser in targetedFileChoosers)
            {
                // Only non-empty values reach this call, because GetTargetedAttachments filters
                // them out beforehand.
                var file = _manager.Load(fileChooser?.Value, inputData.OfflineReportFilePath);
                if (IsValid(file))
                {
                    attachments.Add(file);
                }
            }

            // All loads failed validation, so this keeps the null-for-nothing contract.
            if (attachments.Count <= 0)
            {
                return null;
            }

            return attachments;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the field makes a second Dispose call a no-op for the manager.
                _manager?.Dispose();
                _manager = null;
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override string GetDataBinding(string propertyName)
        {
            // Every property name maps to the same attachment binding.
            return DibServiceDataBinding.AttachmentNameAndValue;
        }

        /// <summary>
        /// Validates the attachment.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <returns>true if the attachment is valid; otherwise, false.</returns>
        private static bool IsValid(object attachment)
        {
            // A null argument passes the cast and is rejected below; a non-Attachment object
            // throws InvalidCastException.
            var value = (Attachment)attachment;
            if (value == null)
            {
                return false;
            }

            // Checked before the Length test so that test cannot dereference null.
            if (value.FileBytes == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(value.FileName))
            {
                return false;
            }

            if (value.FileBytes.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the targeted attachments.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{WizardFileChooserConfiguration}"/> from the service wizard input.</returns>
        private IEnumerable<WizardFileChooserConfiguration> GetTargetedAttachments()
        {
            // Components of all pages are flattened; the data target is compared ignoring case.
            return inputData.Configuration.Pages
                .SelectMany(page => page.Components)
                .OfType<WizardFileChooserConfiguration>()
                .Where(component => string.Equals(
                    component.DataTarget, DibServiceDataBinding.AttachmentNameAndValue, StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(component.Value));
        }
        #endregion Methods
    }
}
