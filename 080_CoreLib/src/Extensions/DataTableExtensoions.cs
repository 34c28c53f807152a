using Core.Lib.BaseClass;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Core.Lib.Extensions
{
    public static class DataTableExtensoions
    {
        /// <summary>
        /// Converts a DataTable to a list with generic objects
        /// </summary>
        /// <typeparam name="T">Generic object</typeparam>
        /// <param name="table">DataTable</param>
        /// <returns>List with generic objects</returns>
        public static List<T> ToList<T>(this DataTable table) where T : new()
        {
            // Properties are matched to columns by exact name; properties with no matching column
            // keep their default value.
            IList<PropertyInfo> properties = typeof(T).GetProperties().ToList();
            List<T> result = new List<T>();

            foreach (DataRow row in table.Rows)
            {
                T item = Activator.CreateInstance<T>();
                foreach (var pro in properties)
                {
                    if (table.Columns.Contains(pro.Name) && pro.CanWrite)
                    {
                        // DBNull becomes null, so a value-type property without Nullable fails
                        // here when its column holds DBNull.
                        pro.SetValue(item, row[pro.Name] == DBNull.Value ? null : row[pro.Name], null);
                    }
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Converts a DataTable to a list of drive parameters
        /// </summary>
        /// <param name="table">The source Datatable</param>
        /// <returns>List with drive parameters</returns>
        public static List<DriveParameter> ToDriveParameters(this DataTable table)
        {
            IList<PropertyInfo> properties = typeof(DriveParameter).GetProperties().ToList();
            List<DriveParameter> result = new List<DriveParameter>();

            foreach (DataRow row in table.Rows)
            {
                DriveParameter item = new DriveParameter();
                foreach (var pro in properties)
                {
                    // Integer-typed properties are parsed from the cell's text instead of being
                    // assigned directly, because the column types need not match the property
                    // types.
                    if (table.Columns.Contains(pro.Name) && pro.CanWrite && (pro.PropertyType == typeof(int) || pro.PropertyType == typeof(int?) || pro.PropertyType == typeof(uint) || pro.PropertyType == typeof(uint?)))
                    {
                        if (row[pro.Name] != null)
                        {
                            if (pro.PropertyType == typeof(int) || pro.PropertyType == typeof(int?))
                            {
                                // int and int? properties are filled through an Int32 parse, so
                                // text outside the Int32 range or non-numeric text yields null.
                                pro.SetValue(item, row[pro.Name] == DBNull.Value ? null : ConvertToInt32(row[pro.Name]), null);
                            }
                            else
                            {
                                // uint properties go through a UInt32 parse, so "-1" or "abc"
                                // yields null.
                                pro.SetValue(item, row[pro.Name] == DBNull.Value ? null : DriveUserConverter.ConvertToUInt32(row[pro.Name]), null);
                            }
                        }
                    }
                    else
                    {
                        // Every other property is looked up by name without a column check, so the
                        // table must contain a column for each remaining writable property, or the
                        // row lookup throws.
                        if (pro.PropertyType != typeof(DriveParameterType))
                        {
                            pro.SetValue(item, row[pro.Name] == DBNull.Value ? null : row[pro.Name], null);
                        }
                        else
                        {
                            // The enum column must hold the exact member name as a string; the
                            // cast throws if the cell is not a string.
                            pro.SetValue(item, row[pro.Name] == DBNull.Value ? null : Enum.Parse(typeof(DriveParameterType), (string)row[pro.Name]));
                        }
                    }
                }
                result.Add(item);
            }
            return result;
        }



        /// <summary>
        /// Parses a cell value as Int32, returning null if it cannot be parsed
        /// </summary>
        private static int? ConvertToInt32(object value)
        {
            int parsed;
            return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : (int?)null;
        }

        /// <summary>
        /// check if the DataTable contains column with name
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <returns>true it contains the column, false - it does not contain the column</returns>
        public static bool ContainsColumn(this DataTable dataTable, string columnName)
        {
            foreach (DataColumn column in dataTable.Columns)
            {
                // The comparison is case-sensitive, unlike Columns.Contains, which ignores case.
                if (column.ColumnName == columnName)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
