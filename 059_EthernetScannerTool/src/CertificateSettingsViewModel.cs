/*
 * Keeps the HTTPS certificate choice stored in an ini file in step with a settings screen. The
 * certificate type is either "None", which leaves only a placeholder entry in the list, or another
 * value, which loads the local machine's personal certificate store into Certificates and matches
 * the saved issued-to, issued-by and thumbprint against it. The customCert fields hold the
 * candidate that SaveAll writes, while CertificateInfo tracks the displayed info text so that
 * edits can be told apart from saved state. After each change SetSaveButtonEnable recomputes
 * ChangesPending and publishes TrackedChangedEvent; SaveAll writes all keys and ResetAll reloads
 * them.
 */
using Core.Common;
using Core.Lib.IniParsing;
using Core.Lib.ViewModel;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Threading;

namespace EthernetScannerTool
{
    public class CertificateSettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Ini handler for the Https section; every read and write of the certificate settings goes
        /// through it, and SetSaveButtonEnable rereads the stored type from it on each change.
        /// </summary>
        internal readonly IIniFileHandler dacEthSecureiniHandler;
        /// <summary>
        /// Candidate certificate fields: filled from the saved ini keys or from the selected list
        /// entry, cleared by InitDefaultCertificate, and written as they are by SaveAll.
        /// </summary>
        internal string customCertIssuedTo;
        internal string customCertIssuedBy;
        internal string customCertExpiryDate;
        internal string customCertThumbprint;
        internal string customCertificateInfo;
        internal bool isCertificateFound;

        private const string certificateLoadCaption = "Certificate load error";
        /// <summary>
        /// Placeholder text for the first list entry; the leading space is part of the value, and
        /// the CertificateType setter compares SelectedCertificate.IssuedTo against it to detect
        /// that no real certificate is selected.
        /// </summary>
        private const string selectcertificate = " Select the certificate";
        private const string httpsSection = "Https";
        private const string certificateTypeSetting = "CertificateType";
        private const string certificateTypeCustom = "Custom";
        private const string customCertificateIssuedToSetting = "CustomCertificateIssuedTo";
        private const string customCertificateIssuedBySetting = "CustomCertificateIssuedBy";
        private const string customCertificateExpirationDateSetting = "CustomCertificateExpirationDate";
        private const string customCertificateThumbprintSetting = "CustomCertificateThumbprint";
        private const string saveErrorCaption = "Save error";
        private const string initializationErrorCaption = "Initialization error";
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Info text shown for a matched certificate: the short expiry date, then the thumbprint.
        /// </summary>
        private readonly string certificateInfoFormat = "Expiration date: {0} | Thumbprint: {1}";
        private ChangeTracked<string> certificateInfo;
        private List<Certificate> certificates;
        private string certificateType;
        private Certificate selectedCertificate;

        public CertificateSettingsViewModel(IIniFileHandler dacEthSecureiniFileHandler, IEventAggregator eventAggregator)
        {
            dacEthSecureiniHandler = dacEthSecureiniFileHandler;
            this.eventAggregator = eventAggregator;
            Certificates = new List<Certificate>();
            // Certificates and eventAggregator must be assigned before this call, because the
            // CertificateType setter iterates Certificates and SetSaveButtonEnable publishes
            // through eventAggregator.
            InitializeData();
        }

        /// <summary>
        ///     Gets or sets a value indicating whether certificate information has been modified by the user
        /// </summary>
        public ChangeTracked<string> CertificateInfo
        {
            get
            {
                return certificateInfo;
            }

            set
            {
                certificateInfo = value;
                // SetValue receives the new tracker converted to its CurrentValue string and
                // applies it to that same tracker, so the value stays the same; the call raises
                // PropertyChanged under CertificateInfo and recomputes ChangesPending. A null
                // tracker makes SetValue return early.
                SetValue(value, CertificateInfo);
            }
        }

        /// <summary>
        /// Gets or sets the list of certificates.
        /// </summary>
        public List<Certificate> Certificates
        {
            get
            {
                return certificates;
            }

            set
            {
                certificates = value;
                NotifyPropertyChanged(nameof(Certificates));
            }
        }

        /// <summary>
        /// Get type of certificate (custom, default)
        /// </summary>
        public string CertificateType
        {
            get
            {
                return certificateType;
            }

            set
            {
                certificateType = value;
                // Exact, case-sensitive match: only "None" selects the placeholder path; any other
                // value reloads the certificate store.
                if (certificateType == "None")
                {
                    InitDefaultCertificate(Certificates);
                    // Passes the tracker explicitly; while InitializeData runs CertificateInfo is
                    // still null, so SetValue returns without effect.
                    SetValue(string.Empty, CertificateInfo, nameof(CertificateInfo));
                }
                else
                {
                    LoadCustomCertificates();
                    // LoadCustomCertificates has just selected the placeholder, so the saved
                    // certificate is looked up again without an error message; if it is not in the
                    // store the placeholder stays selected.
                    if (SelectedCertificate != null && selectedCertificate.IssuedTo == selectcertificate)
                    {
                        SelectSavedCustomCertificate(false);
                    }
                }

                NotifyPropertyChanged(nameof(CertificateType));
                // Runs for both branches, so switching the type alone enables saving whenever it
                // differs from the stored type.
                SetSaveButtonEnable();
            }
        }

        /// <summary>
        /// Gets a value indicating whether any changes were made by the user
        /// </summary>
        public bool ChangesPending { get; internal set; }

        public Certificate SelectedCertificate
        {
            get
            {
                return selectedCertificate;
            }

            set
            {
                selectedCertificate = value;
                // Copies the entry's fields into the customCert fields and refreshes the info
                // text; setCertificate is false, so SelectedCertificate is not assigned again.
                // Matching compares field values, so the entry need not be the same object as one
                // in Certificates.
                SelectCertificateFromList(false, false, selectedCertificate);
                NotifyPropertyChanged(nameof(SelectedCertificate));
            }
        }


        /// <summary>
        /// Resets internal properties
        /// </summary>
        public void ResetAll()
        {
            // Reassigning through the setter rereads the store and the saved certificate, which
            // can call SetValue on CertificateInfo; the Reset that follows brings the info text
            // back to its last saved value.
            CertificateType = dacEthSecureiniHandler.Get(httpsSection, certificateTypeSetting);

            CertificateInfo?.Reset();

            // Clears ChangesPending directly instead of recomputing it.
            DisableSaveCancel();
        }

        /// <summary>
        /// Save certificate settings to ini file
        /// </summary>
        /// <returns>Returns False</returns>
        public bool SaveAll()
        {
            try
            {
                // With nothing pending no key is written; the method returns false on every path,
                // success and error alike.
                if (!ChangesPending)
                {
                    return false;
                }

                // certificateInfo converts implicitly to its CurrentValue, so a custom type with
                // empty info text, meaning no certificate matched, is refused.
                if (CertificateType == certificateTypeCustom && string.IsNullOrWhiteSpace(certificateInfo))
                {
                    MessageBox.Show("Certificate information cannot be empty! Please select a certificate.", saveErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // The five keys take the customCert fields, which are null when the placeholder
                // was selected; the file is written only after all updates.
                dacEthSecureiniHandler.Update(httpsSection, certificateTypeSetting, CertificateType, true);
                dacEthSecureiniHandler.Update(httpsSection, customCertificateIssuedToSetting, customCertIssuedTo, true);
                dacEthSecureiniHandler.Update(httpsSection, customCertificateIssuedBySetting, customCertIssuedBy, true);
                dacEthSecureiniHandler.Update(httpsSection, customCertificateExpirationDateSetting, customCertExpiryDate, true);
                dacEthSecureiniHandler.Update(httpsSection, customCertificateThumbprintSetting, customCertThumbprint, true);
                dacEthSecureiniHandler.SaveWithUnicodeEncoding();
                DisableSaveCancel();

                // Makes the current text the original, so IsModified turns false;
                // DisableSaveCancel has already cleared ChangesPending and notified listeners.
                CertificateInfo.Save();
            }
            catch (Exception ex)
            {
                // An exception from the ini handler occurs before DisableSaveCancel, so
                // ChangesPending and the tracked text stay as they were.
                MessageBox.Show(ex.Message, saveErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return false;
        }

        internal static string GetShortDateTimeString(string datestring)
        {
            string getShortDateTimeString = null;
            // Returns null when the text does not parse in the invariant culture, which leaves
            // the expiration date blank in the info text.
            if (DateTime.TryParse(datestring, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out var dateForConversion))
            {
                // ToShortDateString formats the parsed date in the current culture, so the info
                // text follows the user's locale while the stored value stays invariant.
                dateForConversion = DateTime.Parse(datestring, CultureInfo.InvariantCulture);

                getShortDateTimeString = dateForConversion.ToShortDateString();
            }

            return getShortDateTimeString;
        }

        internal void InitializeData()
        {
            try
            {
                CertificateType = dacEthSecureiniHandler.Get(httpsSection, certificateTypeSetting);
                // Created after CertificateType is set, so the setter's SetValue calls are skipped
                // at startup and ChangesPending reflects only the type comparison.
                CertificateInfo = new ChangeTracked<string>(string.Empty);
                if (CertificateType == certificateTypeCustom && SelectSavedCustomCertificate(true))
                {
                    customCertificateInfo = string.Format(certificateInfoFormat, GetShortDateTimeString(customCertExpiryDate), customCertThumbprint);
                    // SelectSavedCustomCertificate has just written the info into the first
                    // tracker, which makes it look modified. A new tracker built from the text
                    // holds it as the original value, so IsModified is false and loaded settings
                    // do not count as pending.
                    CertificateInfo = new ChangeTracked<string>(customCertificateInfo);
                }
            }
            catch (Exception ex)
            {
                // A failure is only shown; the view model keeps whatever state it had reached.
                MessageBox.Show(ex.Message, initializationErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Pushes newvalue as both the user value and the trimmed value. For unchanged text
        /// SetCurrentValue returns early, but PropertyChanged and ChangesPending are still
        /// refreshed. CallerMemberName supplies the property name when a property setter calls
        /// this.
        /// </summary>
        internal void SetValue(string newvalue, ChangeTracked<string> trackedItem, [CallerMemberName]string propertyName = null)
        {
            if (trackedItem == null)
            {
                return;
            }

            trackedItem.SetCurrentValue(newvalue, newvalue);
            NotifyPropertyChanged(propertyName);
            SetSaveButtonEnable();
        }

        protected override void Dispose(bool disposing)
        {
            if (CertificateInfo != null)
            {
                CertificateInfo.Dispose();
                // The assignment goes through the setter, and SetValue then sees a null tracker
                // and returns, so no notifications follow disposal.
                CertificateInfo = null;
            }
        }

        private void DisableSaveCancel()
        {
            ChangesPending = false;
            // The event carries null, so it serves only as a signal that the pending state
            // changed.
            eventAggregator.GetEvent<TrackedChangedEvent>().Publish(null);
        }

        private void InitDefaultCertificate(List<Certificate> certificateList)
        {
            var defaultcertificate = new Certificate
            {
                IssuedTo = selectcertificate
            };
            // The null-conditional calls allow a null list, but SelectedCertificate is set either
            // way.
            certificateList?.Clear();
            certificateList?.Add(defaultcertificate);
            // Setting the selection copies the placeholder into the customCert fields and can
            // clear the info text, because the placeholder has no thumbprint; the next line nulls
            // those fields so that no placeholder value is saved.
            SelectedCertificate = defaultcertificate;
            customCertIssuedTo = customCertIssuedBy = customCertExpiryDate = customCertThumbprint = null;
        }

        private void LoadCustomCertificates()
        {
            var certificateList = new List<Certificate>();
            // The placeholder goes into a local list that replaces Certificates only after the
            // store has been read; if reading fails, Certificates keeps its previous contents.
            InitDefaultCertificate(certificateList);
            X509Store store = null;
            try
            {
                // Opens the local machine's personal (My) store read-only; if opening throws, the
                // catch shows a message and empties the info text.
                store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                var x509Certificate2Enumerator = store.Certificates.GetEnumerator();

                while (x509Certificate2Enumerator.MoveNext())
                {
                    X509Certificate2 x509Certificate2 = x509Certificate2Enumerator.Current;
                    if (string.IsNullOrEmpty(CertificateManager.GetFormattedString(x509Certificate2.Subject)))
                    {
                        continue;
                    }

                    // ExpiryDate is stored with the invariant culture and later parsed with the
                    // invariant culture by GetShortDateTimeString.
                    var certificate = new Certificate
                    {
                        IssuedBy = CertificateManager.GetFormattedString(x509Certificate2.Issuer),
                        IssuedTo = CertificateManager.GetFormattedString(x509Certificate2.Subject),
                        ExpiryDate = x509Certificate2.NotAfter.ToString(CultureInfo.InvariantCulture),
                        Thumbprint = x509Certificate2.Thumbprint
                    };
                    certificateList.Add(certificate);
                }

                var ordered = certificateList.OrderBy(x => x.IssuedTo).ToList();
                Certificates = ordered;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, certificateLoadCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetValue(string.Empty, CertificateInfo, nameof(CertificateInfo));
            }
            finally
            {
                // Disposes the store whether or not reading succeeded; store is null only if
                // construction failed.
                store?.Dispose();
            }
        }

        /// <summary>
        /// Returns true when an entry of Certificates equals the customCert values on IssuedTo,
        /// IssuedBy and Thumbprint, compared case-insensitively; ExpiryDate is not compared. A
        /// given certificate first overwrites the customCert fields, so a later save uses it.
        /// Example: a saved thumbprint "ab12" matches an entry with "AB12".
        /// </summary>
        private bool SelectCertificateFromList(bool setCertificate, bool showError, Certificate certificate = null)
        {
            if (certificate != null)
            {
                customCertIssuedTo = certificate.IssuedTo;
                customCertIssuedBy = certificate.IssuedBy;
                customCertExpiryDate = certificate.ExpiryDate;
                customCertThumbprint = certificate.Thumbprint;
            }

            foreach (var item in Certificates)
            {
                // Null on both sides compares equal; this is how the placeholder, with null
                // IssuedBy and Thumbprint, matches itself.
                if (customCertIssuedTo?.ToLower() == item?.IssuedTo?.ToLower())
                {
                    if (customCertIssuedBy?.ToLower() == item?.IssuedBy?.ToLower())
                    {
                        if (customCertThumbprint?.ToLower() == item?.Thumbprint?.ToLower())
                        {
                            // Uses the entry's expiry but the stored thumbprint, which equals the
                            // entry's one apart from letter case.
                            string custstring = string.Format(certificateInfoFormat, GetShortDateTimeString(item.ExpiryDate), customCertThumbprint);
                            if (setCertificate)
                            {
                                // Assigning SelectedCertificate re-enters this method once with
                                // setCertificate false, which refreshes the customCert fields from
                                // the entry.
                                SelectedCertificate = item;
                            }

                            // An entry without a thumbprint, such as the placeholder, empties the
                            // info text instead of showing a blank thumbprint.
                            if (string.IsNullOrWhiteSpace(item.Thumbprint))
                            {
                                SetValue(string.Empty, CertificateInfo, nameof(CertificateInfo));
                            }
                            else
                            {
                                SetValue(custstring, CertificateInfo, nameof(CertificateInfo));
                            }

                            // Stops at the first match, so when several entries have the same
                            // field values the later ones are never selected.
                            return true;
                        }
                    }
                }
            }

            // The error appears only when requested and only for a certificate with a non-null
            // thumbprint; the placeholder fails silently.
            if (showError && certificate?.Thumbprint != null)
            {
                MessageBox.Show("Custom certificate " + certificate.IssuedTo + " does not exist in Trusted Root Certification Authorities store. Please install the certificate.", certificateLoadCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetValue(string.Empty, CertificateInfo, nameof(CertificateInfo));
            }

            return false;
        }

        private bool SelectSavedCustomCertificate(bool showError)
        {
            // Overwrites the customCert fields with the saved keys before matching, so on a miss
            // they hold the saved values rather than the previous selection.
            customCertIssuedTo = dacEthSecureiniHandler.Get(httpsSection, customCertificateIssuedToSetting);
            customCertIssuedBy = dacEthSecureiniHandler.Get(httpsSection, customCertificateIssuedBySetting);
            customCertExpiryDate = dacEthSecureiniHandler.Get(httpsSection, customCertificateExpirationDateSetting);
            customCertThumbprint = dacEthSecureiniHandler.Get(httpsSection, customCertificateThumbprintSetting);

            var certificate = new Certificate
            {
                IssuedTo = customCertIssuedTo,
                IssuedBy = customCertIssuedBy,
                ExpiryDate = customCertExpiryDate,
                Thumbprint = customCertThumbprint
            };
            return SelectCertificateFromList(true, showError, certificate);
        }

        private void SetSaveButtonEnable()
        {
            // Compares the stored type with the current one on every call, so switching the type
            // back to its saved value clears the pending state again unless the info text is
            // modified.
            if (dacEthSecureiniHandler.Get(httpsSection, certificateTypeSetting) != CertificateType ||
                (CertificateInfo != null && CertificateInfo.IsModified))
            {
                ChangesPending = true;
            }
            else
            {
                ChangesPending = false;
            }

            eventAggregator.GetEvent<TrackedChangedEvent>().Publish(null);
        }
    }
}
