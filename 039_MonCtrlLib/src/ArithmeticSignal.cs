/*
 * Holds the settings of a signal derived from two other signals, SignalA and SignalB, combined by
 * one operator. The settings also cover a display range, alarm limits, a chart pen and a decimal
 * count, and the class converts text to and from doubles for display. One constructor fills in
 * defaults. The other copies every value from an existing IArithmeticSignal, but builds its own
 * ChartPen from the source's pen.
 */
using Core.Lib.Extensions;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    internal class ArithmeticSignal : IArithmeticSignal
    {
        internal ArithmeticSignal(IMessageWindowService messageWindowService)
        {
            Name = "";
            SignalA = null;
            SignalB = null;
            ArithmeticOper = ArithmeticOperator.Operator.ADD;
            SignalPen = new ChartPen(messageWindowService);
            MaxValue = 1000;
            MinValue = -1000;
            AlarmHigh = 500;
            // Offset and Scale are not set here, so they keep the double default of 0.
            AlarmLow = -500;
            NumberOfDecimals = 0;
        }

        internal ArithmeticSignal(IArithmeticSignal copyFrom, IMessageWindowService messageWindowService)
        {
            Name = copyFrom.Name;
            // Only the references are copied, so the copy and copyFrom point at the same two
            // source signals.
            SignalA = copyFrom.SignalA;
            SignalB = copyFrom.SignalB;
            ArithmeticOper = copyFrom.ArithmeticOper;
            SignalPen = new ChartPen(copyFrom.SignalPen, messageWindowService);
            MaxValue = copyFrom.MaxValue;
            MinValue = copyFrom.MinValue;
            Offset = copyFrom.Offset;
            Scale = copyFrom.Scale;
            AlarmHigh = copyFrom.AlarmHigh;
            AlarmLow = copyFrom.AlarmLow;
            NumberOfDecimals = copyFrom.NumberOfDecimals;
        }

        public double AlarmHigh { get; set; }
        public double AlarmLow { get; set; }
        public ArithmeticOperator.Operator ArithmeticOper { get; set; }
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
        public double Offset { get; set; }
        public double Scale { get; set; }
        public string Name { get; set; }
        public int NumberOfDecimals { get; set; }
        public ISignal SignalA { get; set; }
        public ISignal SignalB { get; set; }
        public IChartPen SignalPen { get; set; }

        /// <summary>
        /// Returns 0 on success. If ConvertToDouble throws for any reason, it returns -1 and sets
        /// value to 0.
        /// </summary>
        public int GetStringAsValue(string s, out double value)
        {
            int retVal = 0;
            try
            {
                value = s.ConvertToDouble();
            }
            catch
            {
                value = 0;
                retVal = -1;
            }
            return retVal;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetValueAsString(double value)
        {
            // Builds a custom numeric format: "0" followed by "." and one zero per decimal. For
            // example, NumberOfDecimals 2 gives "0.00", so 3.14159 prints as "3.14". A value of
            // zero or below leaves just "0", which rounds to a whole number. The decimal separator
            // follows the current culture.
            string formatStr = "";
            formatStr += "0";

            if (NumberOfDecimals > 0)
            {
                formatStr += ".";

                for (int i = 0; i < NumberOfDecimals; i++)
                {
                    formatStr += "0";
                }
            }

            return value.ToString(formatStr);
        }
    }
}
