/*
 * Rewrites parameter address strings by replacing each dictionary key with its value, returning
 * either the rewritten text or a parsed drive address. CanChange reports whether any key occurs in
 * an address. Change and ChangeRelativeToDirectAddress apply every replacement in enumeration
 * order, so a later key can match text produced by an earlier replacement. Equality compares
 * key/value pairs regardless of their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.WizardEngine.Api.Configuration
{
    public class ParameterAddressMapping : IEquatable<ParameterAddressMapping>
    {
        public static ParameterAddressMapping None = new ParameterAddressMapping(null);

        public ParameterAddressMapping()
            :this(null)
        {
        }

        public ParameterAddressMapping(IDictionary<string, string> addresses)
        {
            Addresses = addresses ?? new Dictionary<string, string>();
        }

        public virtual IDictionary<string, string> Addresses { get; set; }

        /// <summary>
        /// A mapping counts as empty when it has no entries or when any key or value is null or
        /// whitespace, so one blank entry disables the whole mapping for CanChange and Change.
        /// </summary>
        private bool IsEmpty()
        {
            return Addresses == null
                   || Addresses.Count <= 0
                   || Addresses.Any(k => string.IsNullOrWhiteSpace(k.Key))
                   || Addresses.Any(v => string.IsNullOrWhiteSpace(v.Value));
        }

        public virtual bool CanChange(string relativeAddress)
        {
            if (string.IsNullOrEmpty(relativeAddress))
            {
                return false;
            }

            if (IsEmpty())
            {
                return false;
            }

            // This is a substring test, so the key "P1" matches both "P1.2" and "P10.2".
            return Addresses.Select(x => x.Key).Any(relativeAddress.Contains);
        }

        public virtual string Change(string designTimeAddress)
        {
            string result = designTimeAddress;
            if (IsEmpty())
            {
                return designTimeAddress;
            }
            if (string.IsNullOrEmpty(designTimeAddress))
            {
                return designTimeAddress;
            }
            result = designTimeAddress;

            foreach (var item in Addresses)
            {
                // Replacements run one after another: with entries "A"->"B" and "B"->"C", and "A"
                // enumerated first, "A.1" becomes "B.1" and then "C.1".
                result = result.Replace(item.Key, item.Value);
            }
            return result;
        }

        /// <summary>
        /// Unlike Change, this does not check IsEmpty first, and it passes the rewritten string to
        /// DriveAddress.Parse.
        /// </summary>
        public virtual IAddress ChangeRelativeToDirectAddress(string relativeAddress)
        {
            string result;
            if (relativeAddress == null)
            {
                throw new ArgumentNullException("relativeAddress");
            }
            result = relativeAddress;

            foreach (KeyValuePair<string, string> item in Addresses)
            {
                result = result.Replace(item.Key, item.Value);
            }
            return DriveAddress.Parse(result);
        }

        public virtual bool Equals(ParameterAddressMapping other)
        {
            if (other == null)
                return false;

            if (Addresses == null || other.Addresses == null)
                return false;

            if (Addresses.Count != other.Addresses.Count)
                return false;

            // With equal counts, requiring every key here to exist in the other mapping with an
            // equal value means both mappings hold the same pairs.
            if (Addresses.Any(k => !other.Addresses.ContainsKey(k.Key) || !string.Equals(k.Value, other.Addresses[k.Key])))
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as ParameterAddressMapping;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            if (Addresses != null)
            {
                // Summing the per-entry hashes makes the result independent of enumeration order,
                // which matches the order-insensitive Equals.
                Addresses.ToList().ForEach(q => hash += q.Key.GetHashCode() + q.Value.GetHashCode());                
            }

            return hash;
        }
    }
}
