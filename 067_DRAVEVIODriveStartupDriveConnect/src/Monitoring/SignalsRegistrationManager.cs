/*
 * Keeps a reference-counted registry of monitored parameters, keyed by each parameter's
 * ParameterForm, so the same signal can be requested several times and stays registered until
 * every request is withdrawn. Register and Unregister adjust the counts and then rebuild
 * BoardIdentyfiers, the distinct boards of the signals now held. GetParametersByBoard filters the
 * stored addresses by board, and Dispose empties both the registry and the board list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Monitoring
{
    public class SignalsRegistrationManager : ISignalsRegistrationManager, IDisposable
    {
        /// <summary>
        /// Maps a ParameterForm to the first address registered under it, plus how many
        /// registrations are outstanding for that form.
        /// </summary>
        private readonly Dictionary<string, ParameterSignalNumber> _signals;

        public SignalsRegistrationManager()
        {
            this._signals = new Dictionary<string, ParameterSignalNumber>();
            this.BoardIdentyfiers = new string[] { };
        }

        /// <inheritdoc />
        public string[] BoardIdentyfiers { get; private set; }

        /// <summary>
        /// Returns a new array of the ParameterForm keys, so later registrations do not change an
        /// array already handed out.
        /// </summary>
        public string[] ParameterAddresses => this._signals.Keys.ToArray();

        /// <inheritdoc />
        public uint SignalsCount => (uint)this._signals.Count;

        #region IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            if (this._signals != null)
            {
                this._signals.Clear();
            }

            if (this.BoardIdentyfiers != null)
            {
                this.BoardIdentyfiers = new string[] { };
            }
        }

        #endregion IDisposable

        /// <summary>
        /// The board comes from BoardIdentyfierOPC when present, otherwise from the address read as
        /// a DriveAddress; an unmatched board gives an empty list.
        /// </summary>
        public List<ParameterAddress> GetParametersByBoard(string boardIdentyfier)
        {
            var parameters = this._signals?.Values.Where(x => x != null && x.SignalIdentity != null && (x.SignalIdentity.BoardIdentyfierOPC?.BoardIdentyfier ?? ((DriveAddress)x.SignalIdentity).BoardIdentyfier) == boardIdentyfier).Select(x => x.SignalIdentity).ToList();
            return parameters ?? new List<ParameterAddress>();
        }

        public void Register(IEnumerable<ParameterAddress> parameters)
        {
            if (parameters == null)
            {
                return;
            }

            foreach (var parameter in parameters)
            {
                if (parameter == null)
                {
                    continue;
                }

                var form = parameter.ParameterForm;
                // A repeated form only raises the count; the address stored by the first
                // registration is kept.
                if (this._signals.ContainsKey(form))
                {
                    this._signals[form].SignalCount = this._signals[form].SignalCount + 1;
                }
                else
                {
                    this._signals[form] = new ParameterSignalNumber(parameter);
                }
            }

            this.OnSignalsChange();
        }

        public void Unregister(IEnumerable<ParameterAddress> parameters)
        {
            if (parameters == null)
            {
                return;
            }

            foreach (var parameter in parameters)
            {
                if (parameter == null)
                {
                    continue;
                }

                var form = parameter.ParameterForm;
                if (this._signals.ContainsKey(form))
                {
                    // Example: registering form A twice gives count 2; one Unregister leaves count
                    // 1 and A stays; a second one removes A. Forms never registered are ignored.
                    if (this._signals[form].SignalCount == 1)
                    {
                        this._signals.Remove(form);
                    }
                    else
                    {
                        this._signals[form].SignalCount = this._signals[form].SignalCount - 1;
                    }
                }
            }

            this.OnSignalsChange();
        }

        private void OnSignalsChange()
        {
            // Rebuilt after every Register or Unregister call, even when nothing was added or
            // removed.
            this.BoardIdentyfiers = this._signals?.Values.Select(x => x.SignalIdentity.BoardIdentyfierOPC?.BoardIdentyfier ?? ((DriveAddress)x.SignalIdentity).BoardIdentyfier).Distinct().ToArray() ?? new string[] { };
        }

        /// <summary>
        /// One registry entry: the address that identifies the signal and its outstanding
        /// registration count, which starts at 1.
        /// </summary>
        private class ParameterSignalNumber
        {
            public ParameterSignalNumber(ParameterAddress parameter)
            {
                this.SignalIdentity = parameter;
                this.SignalCount = 1;
            }

            public ParameterAddress SignalIdentity { get; private set; }

            public int SignalCount { get; set; }
        }
    }
}
