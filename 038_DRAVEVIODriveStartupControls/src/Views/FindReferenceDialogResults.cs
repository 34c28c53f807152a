/*
 * Shows search hits in a grid of phrase and wizard step, and moves the wizard to a step when its
 * link cell is clicked. Search hands the text to a presenter built with this form as its view.
 * AddResult and ClearResults edit a BindingList bound to the grid, so rows appear and vanish as
 * the list changes. The constructor must create the list and the grid before the presenter,
 * binding and column setup use them. A language-change subscription later re-applies the title and
 * the text of child controls.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Action = System.Action;
using DataGridViewLinkColumn = DRAVEVIO.DriveStartup.Forms.DataGridViewLinkColumn;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    public class FindReferenceDialogResults : ScalableForm, IFindReferenceResultsView, IComponentTextInitialization
    {
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        private readonly INavigationService _navigationService;
        private FindReferencPresenter _presenter;
        /// <summary>
        /// Data source of the grid. Adding or clearing items raises list-change notifications, so
        /// the grid redraws without further calls.
        /// </summary>
        private BindingList<SearchResult>  _dataBinding;


        #region Inner classes
        private class SearchResult
        {

            [LocalizedDisplayName("DS.FindReferenceDialogResults.SearchResult.Phrase")]
            public virtual string Phrase { get; private set; }

            /// <summary>
            /// Hidden from binding, so the step object gets no column of its own but stays
            /// reachable for navigation.
            /// </summary>
            [Browsable(false)]
            public virtual IWizardStep RelatedStep { get; private set; }

            [LocalizedDisplayName("DS.FindReferenceDialogResults.SearchResult.RelatedStep")]
            public virtual string RelatedStepName
            {
                get
                {
                    // A null step gives an empty cell instead of failing.
                    if (RelatedStep != null)
                        return RelatedStep.ToString();

                    return String.Empty;
                }
            }

            public SearchResult(string phrase, IWizardStep relatedStep)
            {
                Phrase = phrase;
                RelatedStep = relatedStep;
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindReferenceDialogResults(IMetaDataProvider<IWizardStep> metaDataProvider, INavigationService navigationService, ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
        {
            _dataBinding = new BindingList<SearchResult>();
            _navigationService = navigationService;

            InitializeComponent();

            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;

            _presenter = new FindReferencPresenter(this, metaDataProvider);

            // Binding here auto-generates the columns that InitializeGrid then edits, so this step
            // must come before it.
            _gridView.DataSource = _dataBinding;

            InitializeGrid();
            InitializeComponentText();
            // Prism delivers the event on the UI thread. The true argument keeps a strong
            // reference to the handler, so it can still run after this form is disposed.
            _applicationLanguageChangedEvent.Subscribe(args => ((Action)(() =>
                                 {
                                     InitializeComponentText();

                                     // Refreshes text in every nested control that supports it,
                                     // not just this form's title.
                                     foreach (IComponentTextInitialization component in this.GetAllSubControls<IComponentTextInitialization>())
                                     {
                                         component.InitializeComponentText();
                                     }
                                 }))(), Microsoft.Practices.Prism.PubSubEvents.ThreadOption.UIThread, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddResult(string widerPhrase, IWizardStep step)
        {
            _dataBinding.Add(new SearchResult(widerPhrase, step));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ClearResults()
        {
            _dataBinding.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InitializeComponentText()
        {
            // Because the language handler may fire after disposal, the title is updated only
            // while the form is alive.
            if (IsDisposed)
            {
                return;
            }

            // The source text serves as the translation key.
            Text = "Drive start-up workflow validation".Translate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InitializeGrid()
        {
            // Alternate rows are shaded and whole rows are selected, which makes long result lists
            // easier to scan.
            _gridView.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.Beige;

            _gridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            _gridView.BorderStyle = BorderStyle.None;
            _gridView.CellBorderStyle = DataGridViewCellBorderStyle.None;

            AddGridColumns();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Search(string text)
        {
            _presenter.Search(text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataGridViewLinkColumn GetLinkColumn()
        {

            var dataGridViewLinkColumn = new DataGridViewLinkColumn();
            dataGridViewLinkColumn.Name = "RelatedStep";
            dataGridViewLinkColumn.DataPropertyName = "RelatedStepName";
            dataGridViewLinkColumn.ActiveLinkColor = Color.Black;
            dataGridViewLinkColumn.LinkBehavior = LinkBehavior.HoverUnderline;
            dataGridViewLinkColumn.LinkColor = Color.Black;
            // Normal, active and visited colours are all black, so the link reads as plain text
            // and only the hover underline marks it.
            dataGridViewLinkColumn.TrackVisitedState = true;
            dataGridViewLinkColumn.VisitedLinkColor = Color.Black;
            dataGridViewLinkColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewLinkColumn.HeaderText = "Related step".Translate();

            return dataGridViewLinkColumn;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddGridColumns()
        {
            _gridView.Columns.RemoveAt(1);
            _gridView.Columns.Add(GetLinkColumn());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _gridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks in the step link column navigate. Clicks on the phrase column are
            // ignored.
            if (e.ColumnIndex != 1)
                return;

            // Header clicks report a row index of -1 and are dropped here.
            if (e.RowIndex < 0 || e.RowIndex > _dataBinding.Count)
                return;

            var search = _dataBinding[e.RowIndex];

            // Jumps the wizard to the step bound to the clicked row.
            _navigationService.MoveTo(search.RelatedStep);
        }
        #region Component Designer

        private System.ComponentModel.IContainer components = null;
        private DRAVEVIO.DriveStartup.Forms.DataGridView _gridView;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Frees designer-created components before the base form cleans up its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this._gridView = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridView
            // 
            this._gridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._gridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridView.Location = new System.Drawing.Point(0, 0);
            this._gridView.Name = "_gridView";
            this._gridView.Size = new System.Drawing.Size(284, 262);
            this._gridView.TabIndex = 0;
            this._gridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._gridView_CellContentClick);
            // 
            // FindReferenceDialogResults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this._gridView);
            this.Name = "FindReferenceDialogResults";
            this.Text = "FindReferenceDialogResults";
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
