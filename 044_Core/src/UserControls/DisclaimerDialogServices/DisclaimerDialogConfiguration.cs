/*
 * Carries the settings a disclaimer dialog is configured with: XPath strings for the caption,
 * checkbox text and button texts, cancel-button visibility, and optional bullet-point and
 * paragraph content. DisclaimerDialogService passes an instance to the view model's Configure.
 */
using System.Collections.Generic;

namespace Core.UserControls.DisclaimerDialogServices
{
    public class DisclaimerDialogConfiguration
    {
        /// <summary>
        /// Only the caption XPath is required; every other setting defaults to null, except
        /// CancelButtonVisible, which defaults to true.
        /// </summary>
        public DisclaimerDialogConfiguration(string captionXPath,
            string confirmationCheckboxTextXPath = null,
            string confirmButtonTextXPath = null,
            string cancelButtonTextXPath = null,
            bool cancelButtonVisible = true,
            IBulletPointListViewModel bulletPointList = null,
            List<Paragraph> paragraphs = null)
        {
            CaptionXPath = captionXPath;
            ConfirmationCheckboxTextXPath = confirmationCheckboxTextXPath;
            ConfirmButtonTextXPath = confirmButtonTextXPath;
            CancelButtonTextXPath = cancelButtonTextXPath;
            CancelButtonVisible = cancelButtonVisible;
            BulletPointList = bulletPointList;
            Paragraphs = paragraphs;
        }

        public IBulletPointListViewModel BulletPointList { get; set; }

        public string CancelButtonTextXPath { get; set; }

        public bool CancelButtonVisible { get; set; }

        public string CaptionXPath { get; set; }

        public string ConfirmationCheckboxTextXPath { get; set; }

        public string ConfirmButtonTextXPath { get; set; }

        public List<Paragraph> Paragraphs { get; set; }
    }
}
