using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using ParameterConverter.View;

namespace ParameterConverter.Common
{
    class ReportGenerator
    {
        /// <summary>
        /// Writes one CSV row per item. The columns are the public properties of the first item's
        /// runtime type.
        /// </summary>
        public static void CreateCSVFromGenericList<T>(List<T> list, string csvNameWithExt)
        {
            // A null or empty list writes nothing, not even a header, and creates no file.
            if (list == null || list.Count == 0) return;

            //get type from 0th member
            Type t = list[0].GetType();
            string newLine = Environment.NewLine;

            try
            {
                // An existing file is overwritten. The first item's type needs a public
                // parameterless constructor, because an instance is created only to read its
                // properties. Without one, the catch below runs.
                using (StreamWriter sw = new StreamWriter(csvNameWithExt))
                {
                    //make a new instance of the class name we figured out to get its props
                    object o = Activator.CreateInstance(t);
                    //gets all properties
                    PropertyInfo[] props = o.GetType().GetProperties();

                    //foreach of the properties in class above, write out properties
                    //this is the header row
                    foreach (PropertyInfo pi in props)
                    {
                        // Every header and value is followed by a comma, so each line ends with an
                        // empty column. A null value is written as an empty field.
                        sw.Write(pi.Name.ToUpper(CultureInfo.InvariantCulture) + ",");
                    }
                    sw.Write(newLine);

                    //this acts as datarow
                    foreach (T item in list)
                    {
                        //this acts as datacolumn

                        foreach (PropertyInfo pi in props)
                        {
                            //this is the row+col intersection (the value)
                            string whatToWrite =
                                Convert.ToString(item.GetType()
                                                     .GetProperty(pi.Name)
                                                     .GetValue(item, null)).Replace(',', ' ') + ',';
                            // .Replace(',',' ') replaces commas with empty char - otherwise will disturb your csv format
                            sw.Write(whatToWrite);
                        }
                        sw.Write(newLine);
                    }
                }
            }
            catch
            {
                // Every failure lands here and shows the same message, whether the file is locked
                // or the type cannot be created. Any lines already written stay in the file.
                MessageBox.Show(MainWindow.LocalizeText("FileOpenOverWriteError"), MainWindow.LocalizeText("Title"),
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
    }
}
