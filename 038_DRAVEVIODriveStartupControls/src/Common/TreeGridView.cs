/*
 * Turns a DataGridView into a tree view that runs in virtual mode. Nodes hang under a hidden root
 * node, and each grid row is mapped to a node by walking the tree depth-first: an expanded node
 * shows its children, and a partially expanded node shows its CheckedNodes as flat rows. Cell
 * values come from the node (its Text, or IGridDataProvider/IGridDataUpdater when it implements
 * them), and painting is handed to an IGridViewCellPainter. Node state changes come back through
 * the internal Before/After methods, which raise cancellable events and call RefreshView to
 * recount rows and reset the row-to-node cache. BeginUpdate/EndUpdate nest a counter that
 * suppresses value supply, invalidation and painting until the last EndUpdate refreshes the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    /// <summary>
    /// Represents a hierarchical tree data structure using a DataGridView control.
    /// </summary>
    public class TreeGridView : DataGridView
    {
        /// <summary>
        /// Hidden root whose Nodes collection holds the top-level rows; it has no row of its own,
        /// so row 0 is its first child.
        /// </summary>
        private readonly TreeGridViewNode _rootNode;
        private bool _cacheNodeRowIndices;
        private int _indent = 16;
        /// <summary>
        /// Row index to node cache, filled lazily by GetNodeAtRow and rebuilt by UpdateRowCount; it
        /// is null whenever CacheNodeRowIndices is false.
        /// </summary>
        private Dictionary<int, TreeGridViewNode> _indexedNodes;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; any non-zero value puts the grid in UpdateMode.
        /// </summary>
        private uint _updateCounter;
        private EventHandler<TreeGridViewEventArgs> _afterCheck;
        private EventHandler<TreeGridViewEventArgs> _afterCollapse;
        private EventHandler<TreeGridViewEventArgs> _afterExpand;
        private EventHandler<TreeGridViewEventArgs> _afterPartial;
        private EventHandler<TreeGridViewCancelEventArgs> _beforeCheck;
        private EventHandler<TreeGridViewCancelEventArgs> _beforeCollapse;
        private EventHandler<TreeGridViewCancelEventArgs> _beforeExpand;
        private EventHandler<TreeGridViewCancelEventArgs> _beforePartial;
        private bool _checkNodeOnDoubleClick;
        private Image _collapsedNodeImage;
        private bool _drawHorizontalLines;
        private bool _drawVerticalLines;
        private Image _expandedNodeImage;
        private TreeGridViewExpandOn _expandOn;
        private bool _fullRowFolders;
        private int _fullRowFoldersEndingColumnIndex;
        private bool _indentLeaves;
        private IGridViewCellPainter _painter;
        private Image _partiallyExpandedNodeImage;
        private string _pathSeparator;
        private TreeGridViewPlusMinusType _plusMinusType;
        private TreeGridViewSelectionAppearance _selectionAppearance;
        private bool _showImages;
        private bool _showLines;
        private bool _showPlusMinus;
        private bool _showRootLines;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TreeGridView()
        {
            // The root must exist before the property setters below run, because Indent's setter
            // calls RefreshView, which counts rows through Nodes and so through RootNode.
            _rootNode = new TreeGridViewNode(this);
            ShowImages = true;
            ShowLines = false;
            ShowRootLines = false;
            ShowPlusMinus = true;
            PathSeparator = "/";
            DrawHorizontalLines = true;
            DrawVerticalLines = true;
            Indent = 16;
            IndentLeaves = true;
            FullRowFoldersEndingColumnIndex = -1;
            PlusMinusType = TreeGridViewPlusMinusType.Icon;
            ExpandOn = TreeGridViewExpandOn.DoubleClick;
            // Virtual mode makes the grid ask for every cell value through OnCellValueNeeded
            // instead of storing values in rows, so the tree alone decides what each row shows.
            VirtualMode = true;
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            // Caching is switched on only after Indent has already run RefreshView with caching
            // off, so UpdateRowCount never touches the still-null dictionary.
            CacheNodeRowIndices = true;
            RowTemplate.DefaultHeaderCellType = typeof(EmptyRowHeaderCell);
            RowTemplate.HeaderCell = new EmptyRowHeaderCell();
            RowHeadersVisible = true;
            RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            // A 4-pixel header of empty cells keeps a thin row header strip, which
            // GetLeftOfFirstColumn falls back to when no column is displayed.
            RowHeadersWidth = 4;
            SetStyle(ControlStyles.DoubleBuffer, true);
            Painter = new TreeGridViewCellPainter(this);
        }

        /// <summary>
        /// Each event below keeps its handlers in a private delegate field, and the matching
        /// protected On method invokes that field.
        /// </summary>
        public virtual event EventHandler<TreeGridViewEventArgs> AfterCheck
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { _afterCheck += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { _afterCheck -= value; }
        }

        public virtual event EventHandler<TreeGridViewEventArgs> AfterCollapse
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { _afterCollapse += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { _afterCollapse -= value; }
        }

        public virtual event EventHandler<TreeGridViewEventArgs> AfterExpand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { _afterExpand += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { _afterExpand -= value; }
        }

        public virtual event EventHandler<TreeGridViewEventArgs> AfterPartial
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { _afterPartial += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { _afterPartial -= value; }
        }

        public virtual event EventHandler<TreeGridViewCancelEventArgs> BeforeCheck
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { _beforeCheck += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { _beforeCheck -= value; }
        }

        public virtual event EventHandler<TreeGridViewCancelEventArgs> BeforeCollapse
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { _beforeCollapse += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { _beforeCollapse -= value; }
        }

        public virtual event EventHandler<TreeGridViewCancelEventArgs> BeforeExpand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { _beforeExpand += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { _beforeExpand -= value; }
        }

        public virtual event EventHandler<TreeGridViewCancelEventArgs> BeforePartial
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { _beforePartial += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { _beforePartial -= value; }
        }

        /// <summary>
        /// Gets or sets a value for cacheing global row indexes of nodes.  If false, the global row index of all rows is calculated on each operation.  If true, the global row index of all nodes is cached for maximum performance while scrolling and selecting.  Defaults to true.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool CacheNodeRowIndices
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _cacheNodeRowIndices; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Returning on an unchanged value avoids replacing a filled cache with an empty
                // one.
                if (value == _cacheNodeRowIndices)
                    return;
                _cacheNodeRowIndices = value;
                // Turning the cache on starts an empty dictionary sized to the current row count;
                // turning it off drops the dictionary, so every lookup then walks the tree.
                if (_cacheNodeRowIndices)
                    _indexedNodes = new Dictionary<int, TreeGridViewNode>(RowCount);
                else
                {
                    _indexedNodes.Clear();
                    _indexedNodes = null;
                }
            }
        }

        /// <summary>
        /// Gets the union of the checked nodes and all their descendants.
        /// </summary>
        public virtual IEnumerable<TreeGridViewNode> CheckedNodes
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return RootNode.CheckedNodes; }
        }

        [DefaultValue(false)]
        public virtual bool CheckNodeOnDoubleClick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _checkNodeOnDoubleClick; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _checkNodeOnDoubleClick = value; }
        }

        public virtual Image CollapsedNodeImage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _collapsedNodeImage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _collapsedNodeImage = value; }
        }

        /// <summary>
        /// Gets or sets a value representing whether or not horizontal connecting lines should be drawn on the grid.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool DrawHorizontalLines
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _drawHorizontalLines; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _drawHorizontalLines = value; }
        }

        /// <summary>
        /// Gets or sets a value representing whether or not vertical connecting lines should be drawn on the grid.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool DrawVerticalLines
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _drawVerticalLines; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _drawVerticalLines = value; }
        }

        public virtual Image ExpandedNodeImage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _expandedNodeImage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _expandedNodeImage = value; }
        }

        /// <summary>
        /// Gets or sets a value representing the event that causes nodes to expand or collapse.
        /// </summary>
        [DefaultValue(TreeGridViewExpandOn.DoubleClick)]
        public virtual TreeGridViewExpandOn ExpandOn
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _expandOn; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _expandOn = value; }
        }

        /// <summary>
        /// When true, folder nodes (IsFolderNode) show the joined text of their visible columns in
        /// column 0 and have it painted across the columns before FullRowFoldersEndingColumnIndex,
        /// and mouse events in those later columns are remapped to column 0.
        /// </summary>
        public virtual bool FullRowFolders
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _fullRowFolders; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _fullRowFolders = value; }
        }

        /// <summary>
        /// A value of 0 or below (the default is -1) means the full-row span never stops; see
        /// CancelFullRow.
        /// </summary>
        [DefaultValue(-1)]
        public virtual int FullRowFoldersEndingColumnIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _fullRowFoldersEndingColumnIndex; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _fullRowFoldersEndingColumnIndex = value; }
        }

        /// <summary>
        /// Gets or sets a value representing the indent of rows at each level.
        /// </summary>
        [DefaultValue(16)]
        public virtual int Indent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _indent; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Changing the indent changes the layout of every row, so the view is refreshed at
                // once unless an update is in progress.
                _indent = value;
                RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets a value representing whether or not leaf (childless) nodes should be indented.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool IndentLeaves
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _indentLeaves; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _indentLeaves = value; }
        }

        public virtual TreeGridViewNodeCollection Nodes => RootNode.Nodes;

        public virtual IGridViewCellPainter Painter
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _painter; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _painter = value; }
        }

        public virtual Image PartiallyExpandedNodeImage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _partiallyExpandedNodeImage; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _partiallyExpandedNodeImage = value; }
        }

        [DefaultValue("/")]
        public virtual string PathSeparator
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _pathSeparator; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _pathSeparator = value; }
        }

        [DefaultValue(TreeGridViewPlusMinusType.Icon)]
        public virtual TreeGridViewPlusMinusType PlusMinusType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _plusMinusType; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _plusMinusType = value; }
        }

        /// <summary>
        /// Gets the node that is hidden but calculates the indent of all other nodes.
        /// </summary>
        public virtual TreeGridViewNode RootNode => _rootNode;

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual TreeGridViewSelectionAppearance SelectionAppearance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _selectionAppearance; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _selectionAppearance = value; }
        }

        [DefaultValue(true)]
        public virtual bool ShowImages
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _showImages; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _showImages = value; }
        }

        [DefaultValue(false)]
        public virtual bool ShowLines
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _showLines; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _showLines = value; }
        }

        [DefaultValue(true)]
        public virtual bool ShowPlusMinus
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _showPlusMinus; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _showPlusMinus = value; }
        }

        [DefaultValue(false)]
        public virtual bool ShowRootLines
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _showRootLines; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _showRootLines = value; }
        }

        /// <summary>
        /// True between a BeginUpdate and its matching EndUpdate; while true, cell values,
        /// invalidation, Refresh and OnPaint are all skipped.
        /// </summary>
        public virtual bool UpdateMode => _updateCounter != 0;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AddColumn(string name, string headerText)
        {
            Columns.Add(new DataGridViewTextBoxColumn {Name = name, HeaderText = headerText});
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void BeginUpdate()
        {
            // Calls nest: only the EndUpdate that brings the counter back to zero leaves
            // UpdateMode.
            _updateCounter++;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void CollapseAll()
        {
            // Runs inside a TreeGridViewUpdate scope that is disposed when the statement ends.
            using (new TreeGridViewUpdate(this))
                RootNode.CollapseAll();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void EndUpdate()
        {
            // Must be balanced with a BeginUpdate. RefreshView does nothing while outer updates
            // are still open, so only the outermost EndUpdate recounts rows and repaints.
            _updateCounter--;
            RefreshView();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ExpandAll()
        {
            using (new TreeGridViewUpdate(this))
                RootNode.ExpandAll();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void ExpandAllWithoutLastLevel()
        {
            // Expands every node that has at least one child which itself has children, so nodes
            // whose children are all leaves stay collapsed and the deepest level stays hidden.
            ExpandNodesWithoutLastLevel(RootNode);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual TreeGridViewNode GetNodeAtRow(int row)
        {
            TreeGridViewNode nd;
            var nrow = row;
            // With caching on, a hit returns at once; a miss walks the tree and stores the result,
            // a null result included, so the same row is not walked twice until UpdateRowCount
            // resets the cache.
            if (CacheNodeRowIndices)
            {
                if (_indexedNodes.TryGetValue(row, out nd))
                    return nd;
                // The walk decrements its ref argument, so it works on the copy nrow and leaves
                // row intact for use as the cache key.
                nrow = row;
                nd = GetNodeAtRow(ref nrow, Nodes);
                _indexedNodes[row] = nd;
                return nd;
            }
            return GetNodeAtRow(ref row, Nodes);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual int GetNodeCount(bool includeSubTrees)
        {
            return RootNode.GetNodeCount(includeSubTrees);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void InvalidateNode(TreeGridViewNode node)
        {
            int nr;
            // While updating there is nothing to repaint; the closing EndUpdate refreshes
            // everything.
            if (UpdateMode)
                return;
            // GetIndexOfNode returns -1 for a node hidden under a collapsed ancestor, and the
            // RowCount check skips an index past the rows the grid currently has, so only a row
            // that is shown is repainted.
            nr = GetIndexOfNode(node);
            if (nr >= RowCount)
                return;
            if (nr >= 0)
            {
                InvalidateRow(nr);
                return;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void PartialAll()
        {
            // Calls PartiallExpandAll on each top-level node inside one update scope.
            using (new TreeGridViewUpdate(this))
            using (var en = Nodes.GetEnumerator())
                while (en.MoveNext())
                    en.Current.PartiallExpandAll();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Refresh()
        {
            // Suppressed during updates so that repeated changes inside a BeginUpdate/EndUpdate
            // block do not each repaint the grid.
            if (!UpdateMode)
                base.Refresh();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void RefreshView()
        {
            if (UpdateMode)
                return;
            // The row count must be recomputed before repainting, since expanding or collapsing
            // changes how many rows exist and which node sits at each row.
            UpdateRowCount();
            Refresh();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetColumnHeaders(params string[] names)
        {
            // Replaces every existing column; with no names the grid ends up with no columns, and
            // UpdateRowCount then leaves RowCount unchanged.
            Columns.Clear();
            if (names.Length == 0)
            {
                RefreshView();
                return;
            }

            Columns.AddRange(names.Select(name => new DataGridViewTextBoxColumn
            {
                HeaderText = name
            }).ToArray());
            RefreshView();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void StretchColumnsToFitWidth()
        {
            int right;
            if (ColumnCount == 0)
                return;
            // Row index -1 measures in the column header row; when headers are hidden, row 0 is
            // used instead, so at least one row is required.
            var rowIndex = -1;
            if (!ColumnHeadersVisible)
            {
                if (RowCount == 0)
                    return;
                rowIndex = 0;
            }

            // The right edge of the column with the highest index is taken as the end of the used
            // width.
            right = GetCellDisplayRectangle(ColumnCount - 1, rowIndex, false).Right;
            var r = DisplayRectangle;
            if (right >= r.Width)
                return;
            // Only columns explicitly set to AutoSizeMode None are left out; NotSet and every
            // other mode share the spare width.
            var cols = Columns.OfType<DataGridViewColumn>().Where(col => col.AutoSizeMode != DataGridViewAutoSizeColumnMode.None);
            if (!cols.Any())
                return;
            r = DisplayRectangle;
            // Integer division spreads the spare width evenly and drops any leftover: with 61
            // spare pixels and 3 columns, each column grows by 20 and 1 pixel stays unused.
            var remainder = (r.Width - right) / cols.Count();
            foreach (var col in cols)
                col.Width = col.Width + remainder;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void AfterCellPlusMinusClickedInternal(TreeGridViewNode node)
        {
            // The toggle only happens when clicking the plus/minus glyph is the configured expand
            // trigger; OnCellMouseDown calls this after hit-testing the glyph.
            if (ExpandOn == TreeGridViewExpandOn.PlusMinusClick && node.IsExpandable)
                node.Toggle();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void AfterNodeCheckedChangedInternal(TreeGridViewNode node, bool check)
        {
            // Called after a node's checked state has changed; OnAfterCheck also repaints that
            // node's row.
            OnAfterCheck(new TreeGridViewEventArgs(node, check ? TreeGridViewAction.Check : TreeGridViewAction.UnCheck));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual void AfterNodeExpandStateChangedInternal(TreeGridViewNode node, ExpandedState state)
        {
            // The view is refreshed before the After events are raised, so handlers already see
            // the new row count and a reset row cache.
            RefreshView();
            // The state is converted to a TreeGridViewAction by its numeric value, so the two
            // enums' numbers must correspond.
            var args = new TreeGridViewEventArgs(node, (TreeGridViewAction)state);
            switch (state)
            {
                case ExpandedState.Collapsed:
                    OnAfterCollapse(args);
                    break;
                case ExpandedState.Expanded:
                    OnAfterExpand(args);
                    break;
                case ExpandedState.Partial:
                    OnAfterPartial(args);
                    break;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual bool BeforeNodeCheckedChangedInternal(TreeGridViewNode node, bool check)
        {
            // Returns true when a BeforeCheck handler cancelled the change.
            var args = new TreeGridViewCancelEventArgs(node, check ? TreeGridViewAction.Check : TreeGridViewAction.UnCheck);
            OnBeforeCheck(args);
            return args.Cancel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual bool BeforeNodeExpandStateChangedInternal(TreeGridViewNode node, ExpandedState state)
        {
            // Raises the Before event that matches the target state and returns true when a
            // handler set Cancel.
            var args = new TreeGridViewCancelEventArgs(node, (TreeGridViewAction)state);
            switch (state)
            {
                case ExpandedState.Collapsed:
                    OnBeforeCollapse(args);
                    break;
                case ExpandedState.Expanded:
                    OnBeforeExpand(args);
                    break;
                case ExpandedState.Partial:
                    OnBeforePartial(args);
                    break;
            }

            return args.Cancel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual bool CancelFullRow(int columnIndex)
        {
            // True for columns that lie past the full-row span. Example: with an ending index of
            // 3, columns 3 and higher show their own values; with the default -1, or 0, no column
            // is ever cancelled.
            return FullRowFoldersEndingColumnIndex > 0 && columnIndex >= FullRowFoldersEndingColumnIndex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal virtual Image GetImage(ExpandedState state)
        {
            // Expanded and Collapsed have their own images; any other state gets the partially
            // expanded image.
            if (state == ExpandedState.Expanded)
                return ExpandedNodeImage;
            if (state == ExpandedState.Collapsed)
                return CollapsedNodeImage;
            return PartiallyExpandedNodeImage;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal virtual int GetLeftOfFirstColumn()
        {
            DataGridViewColumn firstDisplayed;
            Rectangle cellRect;
            // Gives the client X where the first column would begin, which goes negative when the
            // grid is scrolled horizontally.
            var cols = Columns.OfType<DataGridViewColumn>().Where(col => col.Visible);
            // Picks the first visible column, in collection order, that is at least partly on
            // screen; with none displayed, the result is simply the row header width or 0.
            firstDisplayed = cols.FirstOrDefault(col => col.Displayed);
            if (firstDisplayed == null)
                if (RowHeadersVisible)
                    return RowHeadersWidth;
                else
                    return 0;
            // The unclipped right edge of that column, minus its width and the widths of all
            // visible columns before it in display order, gives the start of the column area.
            // Example: with a row header of 4 scrolled by 50, a displayed column of width 100 ends
            // at 134 and a width-80 column lies before it, so 134 - 180 = -46 = 4 - 50.
            cellRect = GetColumnDisplayRectangle(firstDisplayed.Index, false);
            var firstRight = cellRect.Right;
            var w = firstDisplayed.Width;
            var w2 = cols.Where(col => col.DisplayIndex < firstDisplayed.DisplayIndex).Sum(col => col.Width);
            w += w2;
            return firstRight - w;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal virtual int GetRowWidth()
        {
            // Total width of all visible columns, ignoring scrolling and clipping.
            return Columns.OfType<DataGridViewColumn>().Where(col => col.Visible).Sum(col => col.Width);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual int GetRowCount()
        {
            // The grid's row count is the number of nodes visible in the tree, not the number of
            // nodes in it.
            return GetVisibleRowCount(Nodes);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnAfterCheck(TreeGridViewEventArgs e)
        {
            // The node's row is repainted before the handlers run, so its checkbox shows the new
            // state even when nobody listens.
            InvalidateNode(e.Node);
            if (_afterCheck == null)
                return;
            _afterCheck(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnAfterCollapse(TreeGridViewEventArgs e)
        {
            _afterCollapse?.Invoke(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnAfterExpand(TreeGridViewEventArgs e)
        {
            _afterExpand?.Invoke(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnAfterPartial(TreeGridViewEventArgs e)
        {
            _afterPartial?.Invoke(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnBeforeCheck(TreeGridViewCancelEventArgs e)
        {
            _beforeCheck?.Invoke(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnBeforeCollapse(TreeGridViewCancelEventArgs e)
        {
            _beforeCollapse?.Invoke(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnBeforeExpand(TreeGridViewCancelEventArgs e)
        {
            _beforeExpand?.Invoke(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnBeforePartial(TreeGridViewCancelEventArgs e)
        {
            _beforePartial?.Invoke(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            IGridDataUpdater supplier;
            // Column 0 holds the tree glyphs and node text and is never editable.
            if (e.ColumnIndex == 0)
            {
                e.Cancel = true;
            }
            else
            {
                // Other cells are editable only when the row's node implements IGridDataUpdater
                // and its AllowEdit returns true for that column; a node without that interface
                // blocks editing.
                supplier = GetNodeAtRow(e.RowIndex) as IGridDataUpdater;
                e.Cancel = !(supplier != null && supplier.AllowEdit(e.ColumnIndex));
            }

            base.OnCellBeginEdit(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            TreeGridViewNode node;
            base.OnCellClick(e);
            // Negative indices mean a header cell, which has no node.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            if (ExpandOn != TreeGridViewExpandOn.SingleClick)
                return;
            node = GetNodeAtRow(e.RowIndex);
            // Only nodes with something to expand react; a single click toggles them only when
            // ExpandOn is SingleClick.
            if (node != null && node.IsExpandable)
                node.Toggle();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            TreeGridViewNode node;
            base.OnCellDoubleClick(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            node = GetNodeAtRow(e.RowIndex);
            if (node == null)
                return;
            // A double click on an expandable node only toggles it, and only when ExpandOn is
            // DoubleClick; it never checks it.
            if (node.IsExpandable)
            {
                if (ExpandOn == TreeGridViewExpandOn.DoubleClick)
                    node.Toggle();
                return;
            }

            // Leaf nodes toggle their checked state on double click only when
            // CheckNodeOnDoubleClick is set.
            if (!CheckNodeOnDoubleClick)
                return;
            node.Checked = !node.Checked;
            if (!IsNodeVisible(node))
                InvalidateRow(e.RowIndex);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            TreeGridViewNode node;
            Rectangle rowRect;
            Rectangle plusMinusBounds;
            // For a full-row folder, a press in a later column is moved into column 0 before the
            // base class sees it, so selection and hit-testing act as if the tree column was
            // clicked.
            if (e.RowIndex >= 0 && FullRowFolders && e.ColumnIndex > 0 && GetNodeAtRow(e.RowIndex)?.IsExpandable == true)
                e = EventPointAdjustedForTreeGlyphs(e);

            base.OnCellMouseDown(e);
            node = GetNodeAtRow(e.RowIndex);
            if (node == null || !node.IsExpandable)
                return;
            // Without full-row folders, glyph hit-testing only applies to presses in the tree
            // column.
            if (e.ColumnIndex > 0 && !FullRowFolders)
                return;
            // The row rectangle is moved to the true start of the column area, so the glyph
            // rectangle lines up with what the painter drew under horizontal scrolling.
            rowRect = GetRowDisplayRectangle(e.RowIndex, false);
            rowRect.X = GetLeftOfFirstColumn();
            plusMinusBounds = Painter.TreeGlyphsPainter.GetPlusMinusGlyphRectangle(rowRect, node);
            // The event point is relative to the cell, so adding the row rectangle's location
            // turns it into client coordinates comparable with the glyph rectangle.
            if (plusMinusBounds.Contains(e.Location + new Size(rowRect.Location)))
                AfterCellPlusMinusClickedInternal(node);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e)
        {
            // Applies the same column-0 remapping as OnCellMouseDown, so press and release reach
            // the base class in the same cell.
            if (e.RowIndex >= 0 && e.ColumnIndex > 0 && FullRowFolders && GetNodeAtRow(e.RowIndex)?.IsExpandable == true)
                e = EventPointAdjustedForTreeGlyphs(e);

            base.OnCellMouseUp(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            TreeGridViewNode node;
            base.OnCellPainting(e);
            // Header rows have index -1, which matches no node, so column headers keep the grid's
            // default painting.
            node = GetNodeAtRow(e.RowIndex);
            // Column -1 is the row header, which is also left to default painting.
            if (node == null || e.ColumnIndex <= -1)
                return;
            // The custom painter draws the whole cell, and Handled stops the grid from painting
            // over it.
            Painter.Paint(GetTreeDataGridViewCellPaintingEventArgs(e, node));
            e.Handled = true;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            TreeGridViewNode node;
            IGridDataProvider supplier;
            // No values are supplied during an update, so the tree can change freely without the
            // grid reading it half-built.
            if (UpdateMode)
                return;
            node = GetNodeAtRow(e.RowIndex);
            if (node == null)
                return;
            supplier = node as IGridDataProvider;
            if (supplier == null)
            {
                // A node that supplies no per-column data shows its Text, and every column asks
                // for the same Text.
                e.Value = node.Text;
            }
            else if (node.IsFolderNode && FullRowFolders && !CancelFullRow(e.ColumnIndex))
            {
                // For a full-row folder, the string values of all visible columns are joined in
                // display order, and values that are not strings are dropped. Example: "Drivers"
                // and "(3)" become "Drivers(3)".
                var texts = Columns.OfType<DataGridViewColumn>()
                    .Where(col => col.Visible)
                    .OrderBy(col => col.DisplayIndex)
                    .Select(col => supplier.GetValue(col.Index) as string)
                    .Where(val => val != null)
                    .ToArray();
                // Only column 0 receives the joined text; the other spanned columns are left
                // without a value, because their painting reuses column 0's value.
                if (e.ColumnIndex == 0)
                    e.Value = string.Join("", texts);
            }
            else
            {
                // Any other case reads the column's own value from the node.
                e.Value = supplier.GetValue(e.ColumnIndex);
            }

            base.OnCellValueNeeded(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
        {
            TreeGridViewNode node;
            IGridDataUpdater supplier;
            // Edits made during an update are not written back to nodes.
            if (UpdateMode)
                return;
            node = GetNodeAtRow(e.RowIndex);
            if (node == null)
                return;

            supplier = node as IGridDataUpdater;
            // The edited value goes back to the node only if it implements IGridDataUpdater;
            // otherwise the edit is dropped.
            if (supplier != null)
                supplier.SetValue(e.Value, e.ColumnIndex);

            base.OnCellValuePushed(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A right click on a cell first selects that row, then opens the node's own context
            // menu at the click point if the node has one.
            if (e.Button == MouseButtons.Right)
            {
                var hitTestInfo = HitTest(e.Location.X, e.Location.Y);
                if (hitTestInfo.Type == DataGridViewHitTestType.Cell)
                {
                    var rowIndex = hitTestInfo.RowIndex;
                    var node = GetNodeAtRow(rowIndex);
                    Rows[rowIndex].Selected = true;
                    if (node?.ContextMenuStrip != null)
                        node.ContextMenuStrip.Show(this, e.Location);
                }
            }

            // The whole grid is repainted after every mouse press, whatever button was used.
            Invalidate();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting is skipped entirely during updates; EndUpdate's refresh paints the final
            // state.
            if (!UpdateMode)
                base.OnPaint(e);
        }

        #region private methods

        /// <summary>
        /// Works bottom-up and returns the node's own child count. A parent expands only when its
        /// children's counts add up to more than 0, that is, when some child has children. Example:
        /// A holds A1 (with leaves x, y) and a leaf A2; A1 returns 2 and A2 returns 0, so A expands
        /// while A1 stays collapsed.
        /// </summary>
        private static int ExpandNodesWithoutLastLevel(TreeGridViewNode node)
        {
            var count = 0;
            using (var en = node.Nodes.GetEnumerator())
                while (en.MoveNext())
                    count += ExpandNodesWithoutLastLevel(en.Current);

            if (count > 0)
                node.Expand();
            return node.Nodes.Count;
        }

        /// <summary>
        /// Gets the node that is visible at this row index in the grid.  This is the expensive method.
        /// </summary>
        private static TreeGridViewNode GetNodeAtRow(ref int row, TreeGridViewNodeCollection nodes)
        {
            // Walks rows depth-first, using row as a countdown shared across the recursion: each
            // node shown uses one row. Example: with A expanded over A1 and A2, and B next, row 3
            // passes A, A1 and A2 and then finds B at 0.
            foreach (var child in nodes)
            {
                if (row == 0)
                    return child;

                row = row - 1;

                // An expanded child's subtree is searched next. On a miss, row has already been
                // reduced by every row in that subtree, so the walk continues with the next
                // sibling.
                if (child.State == ExpandedState.Expanded)
                {
                    var n = GetNodeAtRow(ref row, child.Nodes);
                    if (n != null)
                        return n;
                    continue;
                }

                // A collapsed child takes no more rows; a partially expanded child shows its
                // CheckedNodes as flat rows straight after its own row.
                if (child.State != ExpandedState.Partial)
                    continue;
                foreach (var checkedNode in child.CheckedNodes)
                {
                    if (row == 0)
                        return checkedNode;

                    row = row - 1;
                }
            }

            // Null means the rows ran out before the countdown reached 0, as for an index past the
            // end or a negative one.
            return null;
        }

        private static int GetVisibleRowCount(TreeGridViewNodeCollection nodes)
        {
            // Every node in the collection takes one row, plus the rows of its own subtree.
            // Example: A expanded with two collapsed children, plus a collapsed B, gives 2 + 2 =
            // 4.
            var count = nodes.Count;
            if (count <= 0)
                return count;
            foreach (var nd in nodes)
            {
                var nodeRowCount = 0;
                // Expanded nodes add their visible subtree, partially expanded nodes add one row
                // per entry in CheckedNodes, and collapsed nodes add nothing.
                if (nd.State == ExpandedState.Expanded)
                    nodeRowCount = GetVisibleRowCount(nd.Nodes);
                else if (nd.State == ExpandedState.Partial)
                    nodeRowCount = nd.CheckedNodes.Count();
                count += nodeRowCount;
            }

            return count;
        }

        private static int GetIndexOfNode(TreeGridViewNode node)
        {
            // A node not shown has no row, which callers get as -1.
            if (!IsNodeVisible(node))
                return -1;

            // Builds the ancestor chain and reverses it so branch[0] is the hidden root and the
            // walk goes top-down.
            var branch = new List<TreeGridViewNode>();
            var parent = node.Parent;
            while (parent != null)
            {
                branch.Add(parent);
                parent = parent.Parent;
            }

            branch.Reverse();

            var row = 0;
            for (var i = 0; i < branch.Count; i++)
            {
                // From the second level on, each ancestor's own row is counted once on the way
                // down.
                if (i != 0)
                    row++;
                var prev = branch[i];
                // Under a partially expanded ancestor, the node's row is its position among that
                // ancestor's CheckedNodes.
                if (prev.State == ExpandedState.Partial)
                    return row + prev.CheckedNodes.TakeWhile(nd => nd != node).Count();

                // At each level, the rows of the siblings before the next ancestor on the path (or
                // before the node itself at the last level) are added. Example: for A1 under
                // top-level A, the root level adds 0, the next level adds 1 for A's own row and 0
                // siblings, so the index is 1.
                var last = i == branch.Count - 1 ? node : branch[i + 1];
                row += prev.Nodes
                    .TakeWhile(nd => nd != last)
                    .Sum(nd => nd.State != ExpandedState.Collapsed
                        ? 1 + GetVisibleRowCount(nd.Nodes)
                        : 1);
            }

            return row;
        }

        private static bool IsNodeVisible(TreeGridViewNode node)
        {
            // Collects all ancestors up to the hidden root; the node is expected to sit somewhere
            // below that root.
            var branch = new List<TreeGridViewNode>();
            var parent = node.Parent;
            while (parent != null)
            {
                branch.Add(parent);
                parent = parent.Parent;
            }

            // The last entry is the hidden root, which is always treated as open, so it is removed
            // before reversing to a top-down order.
            branch.RemoveAt(branch.Count - 1);
            branch.Reverse();

            // An unchecked node is shown only when every ancestor below the root is fully
            // expanded.
            if (!node.Checked)
                return branch.All(nd => nd.State == ExpandedState.Expanded);

            // A checked node is also shown through a partially expanded ancestor. Reading
            // top-down, the first ancestor that is not Expanded decides: Partial makes the node
            // shown, Collapsed hides it.
            foreach (var nd in branch)
                switch (nd.State)
                {
                    case ExpandedState.Partial:
                        return true;
                    case ExpandedState.Collapsed:
                        return false;
                }

            return true;
        }

        private DataGridViewCellMouseEventArgs EventPointAdjustedForTreeGlyphs(DataGridViewCellMouseEventArgs e)
        {
            // Despite the name, this is the left edge of the clicked column: its unclipped right
            // edge minus its width.
            var cellRight =
                GetColumnDisplayRectangle(e.ColumnIndex, false).Right -
                Columns[e.ColumnIndex].Width;

            // Moves the point into column 0 by measuring X from the start of the column area
            // instead of from the clicked cell. Example: with the column area starting at 4, a
            // column starting at 204 and a click at X 10 in that cell, the new X is 210 in column
            // 0.
            return new DataGridViewCellMouseEventArgs(0, e.RowIndex,
                cellRight - GetLeftOfFirstColumn() + e.X, e.Y, e);
        }

        private TreeDataGridViewCellPaintingEventArgs GetTreeDataGridViewCellPaintingEventArgs(DataGridViewCellPaintingEventArgs e, TreeGridViewNode node)
        {
            var cancelFullRow = CancelFullRow(e.ColumnIndex);
            // Ordinary cells, and cells past the full-row span, are painted with their own value.
            if (!node.IsFolderNode || !FullRowFolders || cancelFullRow)
                return new TreeDataGridViewCellPaintingEventArgs(e, node, this);

            // Spanned cells of a full-row folder keep their own bounds, state and style but carry
            // column 0's value, formatted value and error text, which OnCellValueNeeded filled
            // with the joined text.
            var cell = this[0, e.RowIndex];
            return new TreeDataGridViewCellPaintingEventArgs(e.Graphics, e.ClipBounds, e.CellBounds,
                cell.RowIndex, cell.ColumnIndex, e.State,
                cell.Value, cell.FormattedValue,
                cell.ErrorText, e.CellStyle, e.AdvancedBorderStyle,
                e.PaintParts, node, this);
        }

        private void UpdateRowCount()
        {
            // Every change to expansion moves nodes to other rows, so the row to node cache is
            // thrown away along with the old count.
            var rowCount = GetRowCount();
            if (CacheNodeRowIndices)
            {
                _indexedNodes.Clear();
                _indexedNodes = new Dictionary<int, TreeGridViewNode>(rowCount);
            }

            // DataGridView does not accept rows while it has no columns, so the count is only
            // applied once columns exist.
            if (ColumnCount > 0)
                RowCount = rowCount;
        }
        #endregion
    }
}
