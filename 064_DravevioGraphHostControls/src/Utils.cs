/*
 * Static helpers for the graph host controls. It holds a degree-to-radian conversion, two
 * recursive trace dumps of WPF element trees, and three lookups that find a parameter in a graph
 * host context's DataSource. The lookups match group and parameter Index values, not list
 * positions, and call LoadParameters(false) on each matching group before reading its
 * ParameterList. A null context or null DataSource yields null, an empty string or no action.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics;
using Core.Lib.Interface;
using Core.Lib.BaseClass;

namespace Dravevio.GraphHost.Controls
{
    public static class Utils
    {
        public static double Deg2Rad(double degrees)
        {
            // For example, 90 degrees gives 0.5 × π, about 1.5708 radians.
            return (degrees / 180.0) * Math.PI;
        }

        /// <summary>
        /// Writes one trace line per node as "Type: Name", indented by two spaces per level, so
        /// level 0 starts at column 0 and level 2 at column 4.
        /// </summary>
        public static void DumpLogicalTree(object parent, int level)
        {
            var parentType = parent.GetType().Name;
            string parentName;
            DependencyObject parentObject = parent as DependencyObject;
            if (parentObject != null)
            {
                parentName = (string)(parentObject.GetValue(FrameworkElement.NameProperty) ?? String.Empty);
            }
            else
            {
                // Logical children that are not DependencyObjects, such as plain strings, are
                // printed with ToString and are not descended into.
                parentName = parent.ToString();
            }

            string indent = new string(' ',(level*2));
            Trace.WriteLine($"{indent}{parentType}: {parentName}");
            if (parentObject == null)
            {
                return;
            }

            foreach (object node in LogicalTreeHelper.GetChildren(parentObject))
            {
                DumpLogicalTree(node, level+1);
            }
        }

        /// <summary>
        /// Walks every visual child by index through VisualTreeHelper and prints the same indented
        /// "Type: Name" line as the logical dump.
        /// </summary>
        public static void DumpVisualTree(DependencyObject parent, int level)
        {
            var parentType = parent.GetType().Name;

            var parentName = (string)(parent.GetValue(FrameworkElement.NameProperty) ?? String.Empty);

            string indent = new string(' ', level * 2);
            Trace.WriteLine($"{indent}{parentType}: {parentName}");
            if (parent == null)
            {
                return;
            }

            for (int n = 0; n < VisualTreeHelper.GetChildrenCount(parent); n++)
            {
                DumpVisualTree(VisualTreeHelper.GetChild(parent, n),level+1);
            }
        }

        /// <summary>
        /// Returns the first parameter whose Index matches, inside a group whose Index matches. If
        /// one such group lacks the parameter, the search goes on to later groups with the same
        /// Index. Null when nothing matches.
        /// </summary>
        public static ParameterViewModel GetDravevioParameter(int groupIndex, int parameterIndex,  IGraphHostDataContext ghcontext)
        {
            if(ghcontext == null)
                return null;

            var source = ghcontext.DataSource;
            if(source == null)
                return null;

            for (int groupn = 0; groupn < source.GroupList.Count; groupn++)
            {
                var group = source.GroupList[groupn];
                if (group.Index == groupIndex)
                {
                    // Parameters are loaded on demand here, so the lookup can trigger loading for
                    // every group with a matching Index.
                    group.LoadParameters(false);
                    if (group.ParameterList != null)
                    {
                        for (int paramn = 0; paramn < group.ParameterList.Count; paramn++)
                        {
                            var param = group.ParameterList[paramn];
                            if (param.Index == parameterIndex)
                            {
                                // normal scenario
                                return param;
                            }
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// The path uses list positions, not Index values. A group with Index 5 at position 2
        /// holding a parameter with Index 10 at position 3 gives
        /// "DataSource.GroupList[2].ParameterList[3]". An empty string means no match.
        /// </summary>
        public static string GetDravevioParameterPath(int groupIndex, int parameterIndex, IGraphHostDataContext ghcontext)
        {
            if (ghcontext == null)
                return string.Empty;

            var source = ghcontext.DataSource;
            if (source == null)
                return string.Empty;

            for (int groupn = 0; groupn < source.GroupList.Count; groupn++)
            {
                var group = source.GroupList[groupn];
                if (group.Index == groupIndex)
                {
                    group.LoadParameters(false);
                    if (group.ParameterList != null)
                    {
                        for (int paramn = 0; paramn < group.ParameterList.Count; paramn++)
                        {
                            var param = group.ParameterList[paramn];
                            if (param.Index == parameterIndex)
                            {
                                // normal scenario
                                return String.Format("DataSource.GroupList[{0}].ParameterList[{1}]", groupn, paramn);
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Does not stop at the first match. Every matching parameter in every group with the
        /// requested Index is updated, and nothing reports whether any was found.
        /// </summary>
        public static void SetDravevioParameterAutoUpdate(int groupIndex, int parameterIndex, IGraphHostDataContext ghcontext, bool autoUpdate)
        {
            if (ghcontext == null)
                return;

            var source = ghcontext.DataSource;
            if (source == null)
                return;

            for (int groupn = 0; groupn < source.GroupList.Count; groupn++)
            {
                var group = source.GroupList[groupn];
                if (group.Index == groupIndex)
                {
                    group.LoadParameters(false);
                    if (group.ParameterList != null)
                    {
                        for (int paramn = 0; paramn < group.ParameterList.Count; paramn++)
                        {
                            var param = group.ParameterList[paramn];
                            if (param.Index == parameterIndex)
                            {
                                // normal scenario
                                if (param.Parameter.ContChanging || param.IsSignal)
                                {
                                    // Only continuously changing parameters or signals have their
                                    // Online flag set; other matches stay as they are.
                                    param.Parameter.Online = autoUpdate;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
