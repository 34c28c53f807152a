/*
 * Converts a FormattedValue to a double for plotting, choosing a converter by a key of type T
 * taken from the value. The constructor builds the converter table and has the subclass fill it
 * through RegisterConverters. Decode(T, value) then uses the registered function, or falls back to
 * CommonDecoder for unknown keys. RawValueDecoder is a ready-made converter that subclasses can
 * register.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public abstract class BaseValueToPlotDecoder<T>
    {
        protected readonly global::DRAVEVIO.DriveStartup.Utils.IDSLoggerManager m_loggerManager;

        /// <summary>
        /// One converter per key, filled by RegisterConverters while the object is being
        /// constructed.
        /// </summary>
        protected Dictionary<T, Func<FormattedValue, double>> converters;

        protected abstract void RegisterConverters();

        protected BaseValueToPlotDecoder()
        {
            converters = new Dictionary<T, Func<FormattedValue, double>>();
            // This runs before the subclass constructor body, so overrides must not rely on fields
            // set in that body.
            RegisterConverters();
        }

        public abstract double Decode(FormattedValue value);

        public abstract bool IsRegistered(FormattedValue value);

        /// <summary>Decodes with the converter registered for the key; an unregistered key is decoded as a common value.</summary>
        protected virtual double Decode(T key, FormattedValue value)
        {
            return converters.TryGetValue(key, out var converter) ? converter(value) : CommonDecoder(value);
        }

        protected virtual double CommonDecoder(FormattedValue value)
        {
            if (value == null)
            {
                return 0d;
            }

            object rawValue = value.RawValue;
            if (rawValue == null)
            {
                return 0d;
            }

            double result;
            try
            {
                Type rawType = rawValue.GetType();
                // A double or float raw value is converted directly. Any other raw type goes
                // through the display Value, so a raw integer is read from its formatted form. A
                // FormatException gives 0, while other conversion exceptions propagate.
                if (rawType == typeof(double) || rawType == typeof(float))
                {
                    result = Convert.ToDouble(rawValue);
                }
                else
                {
                    result = Convert.ToDouble(value.Value);
                }
            }
            catch (FormatException ex)
            {
                m_loggerManager?.LogError(ex);
                result = 0d;
            }
            return result;
        }

        protected virtual bool IsRegistered(T key)
        {
            return converters.ContainsKey(key);
        }

        protected virtual double RawValueDecoder(FormattedValue value)
        {
            if (value == null)
            {
                return 0d;
            }

            object rawValue = value.RawValue;
            if (rawValue == null)
            {
                return 0d;
            }

            // Converts the raw value whatever its type. Only a FormatException is caught and
            // mapped to 0.
            try
            {
                return Convert.ToDouble(rawValue);
            }
            catch (FormatException ex)
            {
                m_loggerManager?.LogError(ex);
                return 0d;
            }
        }

        protected virtual void RegisterConverter(T type, Func<FormattedValue, double> converter)
        {
            // Dictionary.Add throws ArgumentException if the key is already registered.
            converters.Add(type, converter);
        }
    }
}
