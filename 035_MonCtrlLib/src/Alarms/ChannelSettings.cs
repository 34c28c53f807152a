/*
 * Holds one alarm channel's settings: two drive-parameter signals combined by an arithmetic
 * operation, a value range, high and low alarm thresholds, a chart pen style, a name and a decimal
 * count. Both constructors first call PrepareDevice and then InitializeInstance, and only after
 * that set every setting, either to defaults or from another instance. FormatValue builds a
 * numeric format string from indexed resource strings, and TryParseValue turns text into a double
 * with an error code. The static Read helpers take an untyped object, cast it to ChannelSettings
 * and return one setting, so any other type throws InvalidCastException.
 */
using System;
using System.Runtime.CompilerServices;
using App.Charting;
using App.Drives.Parameters;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Text;

namespace Alarms
{
    internal partial class ChannelSettings
    {
    	/// <summary>
    	/// Defaults are a symmetric range of -1000 to 1000 with alarm thresholds at -500 and 500
    	/// inside it, no signals, the ADD operation, a new pen style, an empty name and no
    	/// decimals.
    	/// </summary>
    	internal ChannelSettings()
        {
            PrepareDevice();
            InitializeInstance(this);
            SignalA = null;
            SignalB = null;
            MinValue = -1000;
            MaxValue = 1000;
            AlarmHigh = 500;
            AlarmLow = -500;
            WriteOperation(MonCtrlLib.ArithmeticOprator.ADD);
            WriteMeasurement(new ChartAppearance.PenStyle());
            Name = "";
            NumberOfDecimals = 0;
        }


        /// <summary>
        /// Copies each setting from o, but the pen style is built anew through the PenStyle
        /// constructor that takes o's pen style, while both signals are assigned as they are.
        /// </summary>
        internal ChannelSettings(ChannelSettings o)
        {
            PrepareDevice();
            InitializeInstance(this);
            SignalB = o.SignalB;
            Name = o.Name;
            SignalA = o.SignalA;
            MinValue = o.MinValue;
	        AlarmHigh = o.AlarmHigh;
	        AlarmLow = o.AlarmLow;
	        WriteOperation(o.ReadOperation());
	        WriteMeasurement(new ChartAppearance.PenStyle(o.ReadMeasurement()));
	        NumberOfDecimals = o.NumberOfDecimals;
	        MaxValue = o.MaxValue;
        }        


        internal double AlarmHigh
        {get;set;}
        internal double AlarmLow
        {get;set;}


        /// <summary>
        /// Backing field for ReadOperation and WriteOperation.
        /// </summary>
        MonCtrlLib.ArithmeticOprator operation;


        internal MonCtrlLib.ArithmeticOprator ReadOperation()
        {        	
            return operation;
        }


        internal void WriteOperation(MonCtrlLib.ArithmeticOprator o)
        {
            operation = o;
        }


        internal double MaxValue
        {get;set;}
        internal double MinValue
        {get;set;}
        internal string Name
        {get;set;}
        internal int NumberOfDecimals
        {get;set;}
        internal DriveParameterView SignalA
        {get;set;}
        internal DriveParameterView SignalB
        {get;set;}


        ChartAppearance.PenStyle measurement;


        internal ChartAppearance.PenStyle ReadMeasurement()
        {        	
            return measurement;
        }


        internal void WriteMeasurement(ChartAppearance.PenStyle o)
        {
            measurement = o;
        }


        internal int TryParseValue(string o,out double s)
        {
	        int u = 0;
	        try
	        {
	            s = Convert.ToDouble(o);
	        }
	        catch
	        {
	            s = 0;
	            u = -1;
	        }
	        return u;


        }


        /// <summary>
        /// Builds the format string from resource strings. If NumberOfDecimals is zero or negative,
        /// only resource 0 is used. Otherwise it uses resource 0, then resource 6, then one more
        /// resource 0 per decimal, so 2 decimals appends resource 0 twice after resource 6.
        /// </summary>
        internal string FormatValue(double o)
        {        	
            string s;
            s = (string)BoxInt(0);
	        if (NumberOfDecimals <= 0)
            {
                return o.ToString(s);
            }

            s += (string)BoxInt(6);
            for (int u=0; u < NumberOfDecimals; u++)
           	{
           		s += (string)BoxInt(0);
	        }        		
            return o.ToString(s);
        }



        internal static void PrepareDevice()
        {
            Bootstrap.Startup.Warmup();
        }


        /// <summary>
        /// Both status checks return constants: IsReady is always true and IsBlocked is always
        /// false.
        /// </summary>
        internal static bool IsReady()
        {
            return true;
        }


        internal static bool IsBlocked()
        {
            return false;
        }


        internal static object ReadName(object o)
        {
            return ((ChannelSettings) o).Name;
        }


        internal static object ReadSignalA(object o)
        {
            return ((ChannelSettings) o).SignalA;
        }


        internal static object ReadSignalB(object o)
        {
            return ((ChannelSettings) o).SignalB;
        }


        internal static MonCtrlLib.ArithmeticOprator ReadOperationOf(object o)
        {
            return ((ChannelSettings) o).ReadOperation();
        }


        internal static object ReadMeasurementOf(object o)
        {
            return ((ChannelSettings) o).ReadMeasurement();
        }


        internal static double ReadMinValue(object o)
        {
            return ((ChannelSettings) o).MinValue;
        }


        internal static double ReadMaxValue(object o)
        {
            return ((ChannelSettings) o).MaxValue;
        }


        internal static double ReadAlarmHigh(object o)
        {
            return ((ChannelSettings) o).AlarmHigh;
        }


        internal static double ReadAlarmLow(object o)
        {
            return ((ChannelSettings) o).AlarmLow;
        }


        internal static int ReadNumberOfDecimals(object o)
        {
            return ((ChannelSettings) o).NumberOfDecimals;
        }


        /// <summary>
        /// Casts to string first, so a non-string argument throws InvalidCastException, while a
        /// null argument converts to 0.
        /// </summary>
        internal static double ConvertToDouble(object o)
        {
            return Convert.ToDouble((string) o);
        }


        /// <summary>
        /// Returns the resource string at index o; FormatValue casts the result to string.
        /// </summary>
        internal static object BoxInt(int o)
        {
            return ResourceStrings.ResourceStrings.GetString(o);
        }


        /// <summary>
        /// Casts both operands to string before joining them, and a null operand acts as empty.
        /// </summary>
        internal static object ConcatStrings(object o,object s)
        {
            return ((string) o) + ((string) s);
        }
    }
}
