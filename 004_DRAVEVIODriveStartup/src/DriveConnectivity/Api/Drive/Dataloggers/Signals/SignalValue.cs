namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
    using System;

    /// <summary>
    /// Represents value of a signal.
    /// </summary>
    public class SignalValue : ISignalValue
    {
        /// <summary>
        /// Gets the array of values.
        /// </summary>
        /// <value>
        /// The array of values.
        /// </value>
        public virtual double[] Samples { get; private set; }

        /// <summary>
        /// Gets the start time of sampling.
        /// </summary>
        /// <value>
        /// The start time of sampling.
        /// </value>
        public virtual DateTime SampleTimeStart { get; private set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SignalValue" /> class.
        /// </summary>
        /// <param name="startTime">The time of first sampling.</param>
        /// <param name="samples">The sample values.</param>
        public SignalValue(DateTime startTime, double[] samples)
        {
            this.SampleTimeStart = startTime;
            // A null sample array becomes an empty array, so Samples is never null.
            if(samples == null)
            {
                this.Samples = new double[0];
                return;
            }

            // The samples are copied element by element, so later changes to the caller's array do
            // not alter this value.
            this.Samples = new double[samples.Length];
            for(var i = 0; i < samples.Length; i++)
            {
                this.Samples[i] = samples[i];
            }
        }
    }
}
