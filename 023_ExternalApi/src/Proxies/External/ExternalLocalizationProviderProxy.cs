/*
 * Wraps the core localization provider for external callers, forwarding translation lookups, the
 * language properties and Initialize, and re-raising the core LanguageChanging event from this
 * proxy. The constructor subscribes to the core event. Dispose undoes that subscription and then
 * disposes the core provider itself, so the proxy owns the provider it is given, and clearing the
 * field ends the link.
 */
using ExternalApi.Events;
using ExternalApi.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ExternalApi.Proxies.External
{
    internal class ExternalLocalizationProviderProxy : ILocalizationProvider, IDisposable
    {
        private Core.Lib.Interface.ILocalizationProvider m_localizationProvider;
        private bool m_disposed;

        #region events

        /// <summary>
        /// Backing delegate for the public event; the explicit accessors below only add to and
        /// remove from it, and OnInternalLanguageChanging invokes it.
        /// </summary>
        private event EventHandler<LanguageChangedEventArgs> _LanguageChanging;

        public event EventHandler<LanguageChangedEventArgs> LanguageChanging
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                _LanguageChanging += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                _LanguageChanging -= value;
            }
        }

        #endregion events

        #region properties

        public List<string> ClientApplicationLanguages { [MethodImpl(MethodImplOptions.NoInlining)]get => m_localizationProvider.ClientApplicationLanguages; }

        public string Language => m_localizationProvider.Language;

        #endregion properties

        #region methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExternalLocalizationProviderProxy(Core.Lib.Interface.ILocalizationProvider localizationProvider)
        {
            m_localizationProvider = localizationProvider;

            // A null provider is accepted here, and then no core event can reach external
            // handlers.
            if (m_localizationProvider != null)
            {
                m_localizationProvider.LanguageChanging += OnInternalLanguageChanging;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTranslation(string xpath)
        {
            return m_localizationProvider.GetTranslation(xpath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTranslation(object userControl, string entry)
        {
            return m_localizationProvider.GetTranslation(userControl, entry);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(IEventAggregator e, object userControl)
        {
            m_localizationProvider.Initialize(e, userControl);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (m_disposed)
            {
                return;
            }

            if (disposing && m_localizationProvider != null)
            {
                // Unsubscribing first drops the core provider's reference to this proxy before
                // that provider is disposed.
                m_localizationProvider.LanguageChanging -= OnInternalLanguageChanging;
                m_localizationProvider.Dispose();
                m_localizationProvider = null;
            }

            m_disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnInternalLanguageChanging(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            // The core args are cast to the external args type, and this proxy, not the core
            // provider, is passed as sender; with no external handlers the null-conditional call
            // does nothing.
            _LanguageChanging?.Invoke(this, (LanguageChangedEventArgs)e);
        }

        #endregion methods
    }
}
