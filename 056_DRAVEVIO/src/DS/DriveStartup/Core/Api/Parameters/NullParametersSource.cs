/*
 * Provides an empty parameter source that reports no capabilities and a single English language.
 * It holds no items and silently ignores additions, removals, commits and loads. Every lookup
 * filters the empty result of GetParameterItems, so lookups by address yield null or an empty
 * sequence. NullParameterSourceItem is a matching item whose getters return empty, null or fixed
 * defaults and whose setters throw NotSupportedException.
 */
namespace DRAVEVIO.DS.DriveStartup.Core.Api.Parameters
{
    using DRAVEVIO.DriveStartup.DriveConnectivity;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.Parameters;
    using System.Collections.Generic;
    using System.Linq;
    
    public class NullParametersSource : IParameterSource
    {
        #region Overrides of IParameterLoader

        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Any object whose runtime type is exactly NullParametersSource counts as equal, so two
        /// separate instances compare equal. A derived type falls through to base.Equals, which
        /// compares references.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (typeof(NullParametersSource) == obj.GetType())
            {
                return true;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Overrides of IParameterSource

        public ParameterSourceCapabilities Capabilities
        {
            get { return ParameterSourceCapabilities.None; }
        }

        public bool IsMultilanguageSource
        {
            get => false;
        }

        /// <summary>
        /// A new list holding only English is built on every read, so changes made to a returned
        /// list are not seen by later reads.
        /// </summary>
        public IList<IDriveLanguageSourceItem> SupportedDriveLanguagesList => new List<IDriveLanguageSourceItem>()
        { new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true)) };

        /// <summary>
        /// The item is discarded, so GetParameterItems stays empty afterwards.
        /// </summary>
        public void Add(IParameterSourceItem paremeter)
        {
        }

        public void CommitChanges()
        {
        }

        public IParameterSourceItem GetParameterItem(string address, DriveLanguageEnum driveLanguage)
        {
            // This filters the always-empty list from GetParameterItems, so the result is null for
            // any address and language.
            return GetParameterItems(driveLanguage).Where(q => q.Address == address).FirstOrDefault();
        }

        public IEnumerable<IParameterSourceItem> GetParameterItemForAllLanguages(string address)
        {
            // This flattens the items of each supported language, which here is only English, then
            // matches the address. The result is always empty.
            return this.SupportedDriveLanguagesList.SelectMany(a => GetParameterItems(a.DriveLanguageEnum)).Where(q => q.Address == address);
        }

        public IEnumerable<IParameterSourceItem> GetParameterItems(DriveLanguageEnum driveLanguage)
        {
            // A fresh empty list is returned for every language. Every lookup in this class builds
            // on it.
            return new List<IParameterSourceItem>();
        }

        public IEnumerable<IParameterSourceItem> GetParameterItemsForAllLanguages()
        {
            return SupportedDriveLanguagesList.SelectMany(a =>GetParameterItems(a.DriveLanguageEnum));
        }


        public void Remove(IParameterSourceItem paremeter)
        {
        }

        #endregion


        #region Implementation of IParameterLoader

        /// <summary>
        /// The url is ignored, and nothing is loaded.
        /// </summary>
        public void Load(string url)
        { }

        #endregion
    }

    /// <summary>
    /// This is a placeholder item. Every virtual setter throws NotSupportedException, so code that
    /// edits items must not be handed this type unless a subclass overrides the setters.
    /// </summary>
    public class NullParameterSourceItem : IParameterSourceItem
    {
        #region Implementation of IParameterSourceItem

        /// <summary>
        /// This is a get-only auto-property initialized to an empty string, and derived types may
        /// override it.
        /// </summary>
        public virtual string Address
        {
            get;
        } = string.Empty;

        [System.ComponentModel.DisplayName("Bit Descriptions")]
        public virtual BitDescription[] BitDescriptions
        {
            // The getter returns null rather than an empty array, so callers must check it before
            // enumerating.
            get { return null; }
            set { throw new System.NotSupportedException(); }
        }

        public virtual string DefaultValue
        {
            get { return string.Empty; }
            set { throw new System.NotSupportedException(); }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual DriveLanguageEnum DriveLanguage
        {
            get { return DriveLanguageEnum.English; }
            set { throw new System.NotSupportedException(); }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual string LanguageId
        {
            get { return "UNREADABLE_LANGUAGE_ID"; }
            set { throw new System.NotSupportedException(); }
        }

        public virtual string Max
        {
            get { return null; }
            set { throw new System.NotSupportedException(); }
        }

        public virtual string Min
        {
            get { return null; }
            set { throw new System.NotSupportedException(); }
        }

        public virtual string Name
        {
            get { return string.Empty; }
            set { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// The property has no setter, initializer or constructor assignment, so it is always null
        /// here.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public IParameter Parameter { get; }

        [System.ComponentModel.DisplayName("Possible Values")]
        public virtual EnumValue[] PossibleValues
        {
            get { return null; }
            set { throw new System.NotSupportedException(); }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual ParameterState State
        {
            // NotConfigured is the fixed state for every instance unless a subclass overrides it.
            get { return ParameterState.NotConfigured; }
            set { throw new System.NotSupportedException(); }
        }

        public virtual string Unit
        {
            get { return null; }
            set { throw new System.NotSupportedException(); }
        }

        public virtual void Accept()
        { }

        /// <summary>
        /// This returns a new empty array, unlike PossibleValues and BitDescriptions, which return
        /// null.
        /// </summary>
        public virtual string[] GetSubKeys()
        {
            return new string[0];
        }

        #endregion
    }
}
