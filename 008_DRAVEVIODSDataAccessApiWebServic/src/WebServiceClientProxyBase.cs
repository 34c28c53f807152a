/*
 * Base for typed WCF client proxies. It creates its channel lazily on first access to Channel: it
 * builds the binding with the abstract CreateBinding, builds the factory with the overridable
 * CreateChannelFactory, and opens a channel to _serviceUri. Creation and disposal share one lock
 * object. Dispose closes the channel, aborts it if closing fails, disposes the factory, and clears
 * both fields.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices
{
    public abstract class WebServiceClientProxyBase<T> : IDisposable
        where T : class
    {
        private readonly Uri _serviceUri;
        private readonly object _syncDisposeObject;
        private bool _isDiposed;
        private T _channel;
        private IChannelFactory<T> _channelFactory;

        /// <summary>
        /// The finalizer passes false, so only the disposed flag is set and the channel and factory
        /// are left alone.
        /// </summary>
        ~WebServiceClientProxyBase()
        {
            Dispose(false);
        }

        protected T Channel
        {
            get 
            {
                InitializeChannel();
                return _channel;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void CloseChannel()
        {
            if (_channel != null)
            {
                (_channel as ICommunicationObject).Close();
            }
        }

        /// <summary>
        /// Subclasses can override this to configure the factory, for example its credentials or
        /// behaviors, before any channel is created from it.
        /// </summary>
        protected virtual ChannelFactory<T> CreateChannelFactory(Binding binding)
        {
            return new ChannelFactory<T>(binding);
        }

        protected abstract Binding CreateBinding();

        private void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls, or a finalizer after Dispose, a no-op.
            if (this._isDiposed)
            {
                return;
            }
            if (disposing)
            {
                lock (this._syncDisposeObject)
                {
                    // Close can fail with a CommunicationException or a TimeoutException when the
                    // channel is faulted or slow. In that case Abort tears it down without
                    // waiting.
                    try
                    {
                        this.CloseChannel();
                    }
                    catch (Exception exception) when (exception is CommunicationException || exception is TimeoutException)
                    {
                        (this._channel as ICommunicationObject).Abort();
                    }
                    if (this._channelFactory != null)
                    {
                        ((IDisposable)this._channelFactory).Dispose();
                    }
                    this._channel = default(T);
                    this._channelFactory = null;
                }
            }
            this._isDiposed = true;
        }

        private void InitializeChannel()
        {
            // Fast path without taking the lock once the channel exists.
            if (this._channel != null)
            {
                return;
            }
            lock (this._syncDisposeObject)
            {
                // Checked again under the lock so that two threads racing here create only one
                // factory and one channel.
                if (this._channel == null)
                {
                    Binding binding = this.CreateBinding();
                    EndpointAddress remoteAddress = new EndpointAddress(_serviceUri, new AddressHeader[0]);
                    this._channelFactory = this.CreateChannelFactory(binding);
                    this._channel = this._channelFactory.CreateChannel(remoteAddress);
                }
            }
        }
    }
}
