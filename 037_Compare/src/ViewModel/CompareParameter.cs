/*
 * Pairs a master and a slave parameter view model under one key or group index, then compares them
 * or prints them as one report row. IsSameValue converts both raw values to double, rounds both to
 * the master's display decimals and compares them. If that conversion or rounding fails, it
 * compares the display strings instead. GetPrintLine builds a tab-separated row that mirrors the
 * two sides around their values and pads a missing side with empty columns.
 */
using System;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System.Runtime.CompilerServices;

namespace Compare.ViewModel
{
    public class CompareParameter
    {
        /// <summary>
        /// Printed in place of Key at both ends of the row when IsGroup is set.
        /// </summary>
        int groupIndex;
        string groupName;
        int index;
        bool isGroup;
        bool isSameValue;
        bool isVisible;
        string key;
        ParameterViewModel master;
        ParameterViewModel slave;

        public int GroupIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return groupIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                groupIndex = value;
            }
        }

        public string GroupName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return groupName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                groupName = value;
            }
        }

        public int Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return index;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                index = value;
            }
        }

        public bool IsGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isGroup;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isGroup = value;
            }
        }

        public bool IsSameValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stays false when either side is missing, so a row with only one side never
                // counts as matching.
                Boolean retVal = false;

                if ((Master != null) && (Slave != null))
                {
                    try
                    {
                        // Any exception here or in the rounding below, such as an unconvertible
                        // raw value or a decimal count outside 0 to 15, drops to the string
                        // comparison in the catch.
                        double masterValue = Convert.ToDouble(Master.Parameter.RawValue);
                        double slaveValue = Convert.ToDouble(Slave.Parameter.RawValue);

                        // Both sides use the master's decimals. With 2 decimals, 1.234 and 1.2349
                        // both round to 1.23 and match.
                        masterValue = Math.Round(masterValue, Master.Parameter.DisplayDecimals);
                        slaveValue = Math.Round(slaveValue, Master.Parameter.DisplayDecimals);

                        retVal = (masterValue == slaveValue);
                    }
                    catch
                    {
                        // This compares the display strings exactly, so "1.0" and "1" count as
                        // different here.
                        retVal = Master.Value == Slave.Value;
                    }
                }

                return retVal;
            }
        }

        public bool IsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isVisible = value;
            }
        }

        public string Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return key;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                key = value;
            }
        }

        public ParameterViewModel Master
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return master;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                master = value;
            }
        }

        public ParameterViewModel Slave
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return slave;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                slave = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetPrintLine()
        {
            string line = string.Empty;

            if (Master != null)
            {
                // Groups are labelled by their index and other rows by their key. The slave side
                // repeats the same label at the end of the row.
                if (IsGroup)
                    line += GroupIndex + "\t";
                else
                    line += Key + "\t";

                // Master columns run label, name, unit, value, and slave columns mirror them as
                // value, unit, name, label, so the two values sit side by side. With key A, name
                // P, unit V and values 1 and 2, the row reads A, P, V, 1, 2, V, P, A, separated by
                // tabs.
                line += Master.Name + "\t";
                line += Master.Unit + "\t";
                line += Master.Value + "\t";
            }
            else
            {
                // Four tabs stand in for the four master fields, so a row without a master keeps
                // the slave value in its column.
                line += "\t";
                line += "\t";
                line += "\t";
                line += "\t";
            }

            if (Slave != null)
            {
                line += Slave.Value + "\t";
                line += Slave.Unit + "\t";
                line += Slave.Name + "\t";

                if (IsGroup)
                    line += GroupIndex;
                else
                    line += Key;
            }
            else
            {
                // Three tabs stand in for a missing slave's value, unit and name. The last label
                // column stays empty, with no tab after it.
                line += "\t";
                line += "\t";
                line += "\t";
            }


            return line;
        }

    }
}
