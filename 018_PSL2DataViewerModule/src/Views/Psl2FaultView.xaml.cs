/*
 * Provides a fault text panel that callers fill paragraph by paragraph, bold for headings and
 * normal weight for body lines, and that raises faultClose when Closing is called. On construction
 * it looks up a LocalizationProvider stored under the "loc" resource key and initializes it with
 * the event aggregator and this control.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PSL2DataViewerModule.Views
{
    public partial class Psl2FaultView : UserControl
    {
        public Psl2FaultView(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            InitializeLocalizationProvider(eventAggregator);
        }

        public event CloseEventHandler faultClose;

        public delegate void CloseEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Looks the resource up on every access; null when no "loc" resource is found.
        /// </summary>
        public LocalizationProvider Localization => TryFindResource("loc") as LocalizationProvider;

        public string Title { get; internal set; }

        /// <summary>
        /// Each call appends a new paragraph, so lines build up until clearText empties the
        /// document.
        /// </summary>
        public void addText(string text)
        {
            var pgT = new Paragraph(new Run(text))
            {
                Foreground = Brushes.Black,
                Margin = new Thickness(0),
                FontSize = 13,
                FontWeight = FontWeights.Normal
            };
            faultTextBox.Document.Blocks.Add(pgT);
        }

        public void addTitleText(string text)
        {
            var pgT = new Paragraph(new Run(text))
            {
                Foreground = Brushes.Black,
                Margin = new Thickness(0),
                FontSize = 13,
                FontWeight = FontWeights.Bold
            };
            faultTextBox.Document.Blocks.Add(pgT);
        }

        public void clearText()
        {
            faultTextBox.Document.Blocks.Clear();
        }

        public void Closing()
        {
            // Handlers receive null as the event args, so they must not read e.
            faultClose(this, null);
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            if (Localization is null)
                return;

            Localization.Initialize(eventAggregator, this);
        }
    }
}
