/*
 * A WPF row control lists the parameters attached to the IOParameter in its DataContext and lets
 * the user pick a new set in a selection dialog. The constructor copies the current set as (group,
 * index) pairs. The edit click replaces those pairs and raises HasChangedAttachedParameters. Each
 * grid layout pass and each edit rebuilds a one-line usage label, shortened to fit the grid's
 * fourth column.
 */
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Utils;
using Core.UserControls;
using DCS880_Assistant.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DCS880_Assistant.View.Components
{
    /// <summary>
    /// Interaction logic for DigitalInputSettings.xaml
    /// </summary>
    public partial class DigitalInputSettings : UserControl
    {
        public DigitalInputSettings(IOParameter parameter, int listIndex)
        {
            InitializeComponent();

            DataContext = parameter;
            // The Select query is deferred, so it re-reads parameter.AttachedParameters each time
            // it is enumerated, until an edit replaces it.
            AttachedParameters = parameter.AttachedParameters.Select(c => Tuple.Create(c.Group, c.Index));
            HasChangedAttachedParameters = false;

            ((Grid)Content).LayoutUpdated += (s, e) => UpdateUsageLabel();

            UpdateLanguage();
            AssistantExtensions.SetRowBackground(this, listIndex);
        }

        public IEnumerable<Tuple<int, int>> AttachedParameters { get; private set; }

        public bool HasChangedAttachedParameters { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLanguage()
        {
            var l = FactoryInstanceContainer.Localization;
            if (l == null)
                return;

            EditButton.Content = l.Translate(
                "Outputs/DCS880_IO_Controlword.xaml_GroupLabelText_AttachedParameters",
                "Explanations:Description",
                "Common/String:Edit",
                "word:Help");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new AttachedParameterSelectionDialog();

            var p = (IOParameter)DataContext;
            dialog.DataContext = p.AttachableParameters;
            dialog.InitialSelection = AttachedParameters.Select(c => GetParameter(c.Item1, c.Item2)).ToList();
            // Returns before changing any state when the dialog reports false.
            if (!dialog.CreateCustomWindow(null, true, true))
                return;

            var allParameters = p.AttachableParameters.Select(d => Tuple.Create(d.Group, d.Index));
            AttachedParameters = AssistantExtensions.ContainedIn(dialog.SelectedParameters, allParameters);
            // Set after every confirmed dialog, even when the selection ends up the same.
            HasChangedAttachedParameters = true;
            UpdateUsageLabel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ParameterViewModel GetParameter(int group, int index)
        {
            // First throws InvalidOperationException when no attachable parameter matches the
            // pair, so every stored pair must exist in AttachableParameters.
            return ((IOParameter)DataContext).AttachableParameters.First(p => p.Group == group && p.Index == index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string TruncateInfoText(string text, double availableWidth, TextBlock textBlock)
        {
            FormattedText formattedText;
            var length = text.Length;

            // Each pass measures the text at the block's font. If it is too wide, the pass keeps
            // one fewer character of the original and appends "...". For example, "ABCDEF" becomes
            // "ABCDE...", then "ABCD...". When length reaches 0, the loop returns "..." without
            // measuring it.
            do
            {
                formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    textBlock.GetTypeface(), textBlock.FontSize, textBlock.Foreground, Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip());

                if (formattedText.Width <= availableWidth)
                    break;

                text = text.Substring(0, --length) + "...";
            }
            while (length > 0);

            return text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowHelp(object sender, RoutedEventArgs args)
        {
            AssistantExtensions.ShowHelp("TemperatureModel", ((IOParameter)DataContext).Id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateUsageLabel()
        {
            string usageString;
            ParameterViewModel p;
            string paramName;

            // With no attached pairs, FirstOrDefault returns null and the label falls back to "0
            // Parameter".
            var attachedParameter = AttachedParameters.FirstOrDefault();
            if (attachedParameter != null)
            {
                p = GetParameter(attachedParameter.Item1, attachedParameter.Item2);
                paramName = p.Name;
                // Before the first layout pass ActualWidth is 0, so the label truncates down to
                // "...".
                var maxWidth = ((Grid)Content).ColumnDefinitions[3].ActualWidth;

                usageString = $"Parameter {attachedParameter.Item1}.{attachedParameter.Item2}: {paramName}"
                    + (AttachedParameters.Count() > 1 ? "+" : "");
                usageString = TruncateInfoText(usageString, maxWidth, AttachedParameter);
            }
            else
                usageString = "0 Parameter";

            // Text is written only when it differs, because a changed Text can invalidate layout
            // and raise LayoutUpdated again.
            if (AttachedParameter.Text != usageString)
                AttachedParameter.Text = usageString;
        }
    }
}
