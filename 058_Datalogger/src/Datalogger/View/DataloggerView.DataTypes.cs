/*
 * Declares the data shapes the datalogger view works with: a private logger record nested in the
 * view, plain settable property bags for combo box entries, trigger data and trigger configuration
 * rows, and a WPF converter that turns a value into a Visibility. The classes share no state.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Datalogger.View
{
    public partial class DataloggerView : UserControl, IView
    {
        /// <summary>
        /// Being a struct, a LoggerEntry is copied on assignment, so changing a copy taken from a
        /// collection leaves the stored entry unchanged.
        /// </summary>
        private struct LoggerEntry
        {
            public int Index;
            public uint Id;
            public string Name;
            public DataloggerType LoggerType;
        }
    }

    public class TimelevelComboData
    {
        public string name { get; set; }
        public uint timeVal { get; set; }

        public TimelevelComboData()
        {
        }
    }

    public class TriggedImageConverter : IValueConverter
    {
        /// <summary>
        /// Null and false both give Hidden, which keeps the element's layout space, and only values
        /// converting to true give Visible; System.Convert.ToBoolean throws on text other than
        /// "True" or "False", for example "yes".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            System.Windows.Visibility visible = System.Windows.Visibility.Visible;
            if (value == null)
            {
                visible = System.Windows.Visibility.Hidden;
            }
            else if (System.Convert.ToBoolean(value) == true)
            {
                visible = System.Windows.Visibility.Visible;
            }
            else
            {
                visible = System.Windows.Visibility.Hidden;
            }

            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands the incoming value back unchanged, with no mapping from Visibility back to a
            // boolean.
            return value;
        }
    }

    public class TriggerComboType
    {
        public TriggerType ID { get; set; }
        public string name { get; set; }

        public TriggerComboType()
        {
        }
    }

    /// <summary>
    /// Every field is text except Triggered, which is a boolean.
    /// </summary>
    public class TriggerConfigurationItem
    {
        public string Hysteresis { get; set; }
        public string ID { get; set; }
        public string Level { get; set; }
        public string Logger { get; set; }
        public string Timelevel { get; set; }
        public bool Triggered { get; set; }
        public string Type { get; set; }
        public string Variable { get; set; }

        public TriggerConfigurationItem()
        {
        }
    }

    public class TriggerData
    {
        public uint ID { get; set; }
        public string name { get; set; }
        public TriggerType type { get; set; }

        public TriggerData()
        {
        }
    }
}
