/*
 * Exposes an IParametersProvider through the parameter-source and loader interfaces by wrapping
 * each provider parameter in a new ParameterSourceItem. Single-language lookups go straight to the
 * provider. The all-language lookups loop over SupportedDriveLanguagesList instead, and that list
 * starts empty, so they return nothing until a subclass fills it. Capabilities starts as None and
 * IsMultilanguageSource starts false, and derived classes supply Load.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Parameters
{
    public abstract class ParametersSourceAdapter : IParameterSource, IParameterLoader
    {

        /// <summary>
        /// Nothing in this class calls Load; how the url is read is left entirely to the subclass.
        /// </summary>
        public abstract void Load(string url);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ParametersSourceAdapter(IParametersProvider parametersProvider)
        {
            // The provider is stored without a null check, so a null provider only fails on the
            // first lookup.
            ParametersProvider = parametersProvider;
            Capabilities = ParameterSourceCapabilities.None;
            // This list is the only thing that drives both all-language queries, so while it is
            // empty they yield empty sequences.
            SupportedDriveLanguagesList = new List<IDriveLanguageSourceItem>();
        }

        public ParameterSourceCapabilities Capabilities { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set; }
        public bool IsMultilanguageSource { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected set; }
        public IList<IDriveLanguageSourceItem> SupportedDriveLanguagesList { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected set; }

        protected IParametersProvider ParametersProvider { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Add(IParameterSourceItem paremeter)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CommitChanges()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IParameterSourceItem GetParameterItem(string address, DriveLanguageEnum driveLanguage)
        {
            // A null from the provider is passed back as null rather than wrapped, so callers must
            // check for it.
            var param = ParametersProvider.GetParameter(address, driveLanguage);
            if (param == null)
                return null;
            return new ParameterSourceItem(param);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<IParameterSourceItem> GetParameterItemForAllLanguages(string address)
        {
            // This scans every parameter of every listed language instead of calling GetParameter
            // per language. For example, with two languages listed it lists both full sets and
            // keeps items whose Address matches exactly (ordinal, case-sensitive). The result is
            // usually one item per language that has the address. The query is lazy and hits the
            // provider again on each enumeration.
            return SupportedDriveLanguagesList.SelectMany(q => GetParameterItems(q.DriveLanguageEnum)).Where(q => string.Equals(q.Address, address));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<IParameterSourceItem> GetParameterItems(DriveLanguageEnum driveLanguage)
        {
            // ListParameters runs when this method is called, but the wrappers are created only as
            // the result is enumerated, and each enumeration creates new ones.
            return ParametersProvider.ListParameters(driveLanguage).Select(x => new ParameterSourceItem(x));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<IParameterSourceItem> GetParameterItemsForAllLanguages()
        {
            // Results come language by language in list order, keeping the provider's order within
            // each language.
            return SupportedDriveLanguagesList.SelectMany(q => GetParameterItems(q.DriveLanguageEnum));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Remove(IParameterSourceItem paremeter)
        {
            throw new NotImplementedException();
        }
    }
}
