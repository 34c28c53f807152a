/*
 * Holds one monitored sample as a file-time tick count and a double value. Create builds it from a
 * MonitoringSample, using the current time when the sample's timestamp is zero and 0.0 when the
 * sample is flagged NoData.
 */
using System;

using Core.Lib.BaseClass;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring
{
    public class SampleValue
    {
        #region Properties

        /// <summary>
        /// Tick counts at or below MinValue.Ticks, or at or above MaxValue.Ticks, become those
        /// bounds without conversion. Any other count is read as a file time and converted to local
        /// time.
        /// </summary>
        public virtual DateTime Stamp => ( Ticks <= DateTime.MinValue.Ticks ) ? DateTime.MinValue : ( Ticks >= DateTime.MaxValue.Ticks ) ? DateTime.MaxValue : DateTime.FromFileTime( Ticks );

        public virtual long Ticks { get; private set; }

        public virtual double Value { get; private set; }

        #endregion Properties

        #region Constructor

        public SampleValue( long ticks, double value )
        {
            Ticks = ticks;
            Value = value;
        }

        #endregion Constructor

        #region Methods

        public static SampleValue Create( MonitoringSample sample )
        {
            var ticks = ( sample.TimeStamps == 0 ) ? DateTime.Now.ToFileTime() : sample.TimeStamps;
            var value = ( sample.NoData ) ? 0.0 : sample.Sample;

            return new SampleValue( ticks, value );
        }

        #endregion Methods
    }
}
