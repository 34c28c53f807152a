/*
 * Parameter choices are held as display strings of the form Name (Group.Index), and this code
 * converts between those strings and group/index pairs. InitialSelection writes the strings into
 * Options.SelectedItems, and SelectedParameters reads them back by parsing the bracketed numbers,
 * so both depend on the same text format.
 */
using Core.Lib.BaseClass;
using Core.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DCS880_Assistant.View
{
    /// <summary>
    /// Interaction logic for AttachedParameterSelectionDialog.xaml
    /// </summary>
    public partial class AttachedParameterSelectionDialog : ModalDialogControl
    {
        public AttachedParameterSelectionDialog()
        {
            InitializeComponent();

            // A background thread waits 100 ms and then marshals the focus call onto the UI
            // thread, so keyboard focus is requested after construction has finished rather than
            // during it.
            new Thread(() =>
            {
                Thread.Sleep(100);
                Dispatcher.Invoke(() =>
                {
                    Keyboard.Focus(Options);
                });
            }).Start();
        }

        public IEnumerable<ParameterViewModel> InitialSelection
        {
            set
            {
                // Clearing first makes each assignment replace the selection instead of adding to
                // it.
                Options.SelectedItems.Clear();
                foreach (ParameterViewModel pvm in value)
                {
                    // SelectedParameters parses back the bracketed group and index, so this format
                    // must stay in step with its regex.
                    Options.SelectedItems.Add($"{pvm.Name} ({pvm.Group}.{pvm.Index})");
                }
            }
        }

        public HashSet<Tuple<int, int>> SelectedParameters
        {
            get
            {
                HashSet<Tuple<int, int>> selectedParameters = new HashSet<Tuple<int, int>>();
                Regex regex = new Regex(@"\((\d+)\.(\d+)\)");

                foreach (string selection in Options.SelectedItems.Cast<string>())
                {
                    // For an entry such as "Speed (30.2)", the first match yields group 30 and
                    // index 2.
                    Match match = regex.Match(selection);
                    int group = Convert.ToInt32(match.Groups[1].Value);
                    int index = Convert.ToInt32(match.Groups[2].Value);
                    // Tuple compares by value, so entries with the same group and index become one
                    // set member.
                    selectedParameters.Add(Tuple.Create(group, index));
                }

                return selectedParameters;
            }
        }
    }
}
