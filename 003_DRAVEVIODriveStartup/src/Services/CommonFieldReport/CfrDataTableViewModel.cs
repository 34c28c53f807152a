/*
 * Keeps an editable table for a grid: rows are held in a DataTable behind a BindingSource, and the
 * table's content is stored as an XML fragment of header and row values in Value.
 * SetValueInDataSource reads that fragment into columns and rows, and each edit writes the table
 * back into Value through GetValueFromDataSource. Every row carries an auto-incremented hidden
 * RowNo column. The selected row is tracked by its RowNo string rather than by position, so the
 * selection can be found again after rows are added, removed or re-sorted. Call Connect to start
 * tracking BindingSource position changes; Disconnect or Dispose detaches the handler.
 */
namespace DRAVEVIO.DriveStartup.Services.CommonFieldReport
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml;
	using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
	using DRAVEVIO.WizardEngine.Api;
	using global::Core.Lib.Utils;

	public class CfrDataTableViewModel : IDisposable
	{
		/// <summary>
		/// Name of the hidden, read-only, auto-incremented int column that gives every row a stable
		/// identity; it is never written to Value and never takes a caller value.
		/// </summary>
		public const string HiddenColumnName = "RowNo";

		private readonly HashSet<string> columnsToHide;

		private BindingSource bindingSource;

		private bool ignoreValueChanged;

		private DataTable table;

		private string tableValue;

		/// <summary>
		/// RowNo of the selected row as a string, or empty when nothing is selected; GetSelectedRow
		/// and RefreshSelectedRow look rows up by this value.
		/// </summary>
		private string tableValueSelectedRow;

		private bool valueWasChanged;

		public CfrDataTableViewModel(string value)
		{
			this.columnsToHide = new HashSet<string>();
			this.tableValueSelectedRow = string.Empty;
			this.tableValue = string.Empty;
			this.table = new DataTable();
			this.bindingSource = new BindingSource();
			this.bindingSource.DataSource = table;
			this.tableValue = value;
			// Value was just assigned from the argument, so this parses the caller's XML fragment
			// into columns and rows.
			SetValueInDataSource(this.Value);
			this.columnsToHide.Add(HiddenColumnName);
		}

		public BindingSource BindingSource
		{
			get
			{
				return bindingSource;
			}
		}

		/// <summary>
		/// Gets list of DataTable columns which should be hidden in data grids (e.g. DataGridView)
		/// </summary>
		public ICollection<string> ColumnsToHide
		{
			get
			{
				return this.columnsToHide;
			}
		}

		public bool IsEditing
		{
			get
			{
				return valueWasChanged;
			}

			set
			{
				valueWasChanged = value;
			}
		}

		public string Value
		{
			get
			{
				return tableValue;
			}

			set
			{
				tableValue = value;
			}
		}

		public void AddRow(IList<string> valueList)
		{
			var row = this.InternalAddRow(valueList);
			if (row != null)
			{
				// Makes the new row the selected one and moves the BindingSource to it before
				// Value is rebuilt.
				this.tableValueSelectedRow = GetRowNoFromRow(row);
				RefreshSelectedRow();
			}
			this.Value = this.GetValueFromDataSource();
		}

		public void Clear()
		{
			table.Clear();
			table.Columns.Clear();
			columnsToHide.Clear();
			// Only the hidden column name is kept; the RowNo column itself was removed and is
			// added again by the next SetValueInDataSource.
			columnsToHide.Add(HiddenColumnName);
		}

		public void Connect()
		{
			if (bindingSource == null)
			{
				return;
			}
			// Removing the handler before adding it keeps repeated Connect calls from subscribing
			// it twice.
			bindingSource.PositionChanged -= this.BindingSource_PositionChanged;
			bindingSource.PositionChanged += this.BindingSource_PositionChanged;
		}

		public int CurrentIndex()
		{
			return BindingSource.Position;
		}

		public void Disconnect()
		{
			if (bindingSource != null)
			{
				bindingSource.PositionChanged -= this.BindingSource_PositionChanged;
			}
		}

		public void Dispose()
		{
			if (table != null)
			{
				table.Dispose();
				table = null;
			}
			if (bindingSource != null)
			{
				bindingSource.PositionChanged -= this.BindingSource_PositionChanged;
				bindingSource.Dispose();
				bindingSource = null;
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// columnIndex counts only visible columns, as GetValues returns them, and the match is an
		/// exact string comparison. The first matching row's values are returned; if no row matches
		/// or the index is out of range, the result is empty.
		/// </summary>
		public IEnumerable<string> Find(int columnIndex, string value)
		{
			foreach (var row in this.table.Rows.OfType<DataRow>())
			{
				var values = this.GetValues(row);
				if (values != null && values.Count > 0 && columnIndex >= 0 && columnIndex < values.Count)
				{
					if (values[columnIndex] == value)
					{
						return values;
					}
				}
			}

			return Enumerable.Empty<string>();
		}

		public int GetColumnCount()
		{
			var count = 0;
			// Returns 0 whenever the table has no rows, even if columns are defined.
			if (this.GetRowCount() <= 0 || this.table.Columns == null)
			{
				return count;
			}

			foreach (DataColumn col in this.table.Columns)
			{
				if (this.IsColumnToHide(col))
				{
					continue;
				}
				count++;
			}
			return count;
		}

		public int GetRowCount()
		{
			if (table == null || table.Rows == null)
			{
				return 0;
			}
			return this.table.Rows.Count;
		}

		public List<string> GetRowValues(int rowIndex)
		{
			var result = new List<string>();

			var rowCount = this.GetRowCount();
			if (rowCount <= 0 || rowIndex < 0 || rowCount <= rowIndex)
			{
				return result;
			}

			var newRow = table.Rows[rowIndex];
			return this.GetValues(newRow);
		}

		public List<string> GetSelectedValues()
		{
			var row = this.GetSelectedRow();

			return this.GetValues(row);
		}

		/// <summary>
		/// Builds a header element per visible column and a row element per row with one cell per
		/// visible column, so RowNo is left out. Only the inner XML of the table element is
		/// returned, and SetValueInDataSource wraps it again when reading.
		/// </summary>
		public string GetValueFromDataSource()
		{
			if (table == null)
			{
				return string.Empty;
			}
			var document = new XmlDocument();
			var tableNode = document.CreateElement(CfrTableDefinitions.XmlTableTag);
			document.AppendChild(tableNode);
			var headerValuesCollection = document.CreateElement(CfrTableDefinitions.HeaderValuesCollection);
			tableNode.AppendChild(headerValuesCollection);

			foreach (DataColumn col in this.table.Columns)
			{
				if (this.IsColumnToHide(col))
				{
					continue;
				}
				var headerValue = document.CreateElement(CfrTableDefinitions.HeaderValue);
				headerValue.InnerText = col.ColumnName;
				headerValuesCollection.AppendChild(headerValue);
			}

			var rowValuesCollection = document.CreateElement(CfrTableDefinitions.RowValuesCollection);
			tableNode.AppendChild(rowValuesCollection);

			foreach (DataRow row in table.Rows)
			{
				var rowValue = document.CreateElement(CfrTableDefinitions.RowValue);
				foreach (DataColumn col in this.table.Columns)
				{
					if (this.IsColumnToHide(col))
					{
						continue;
					}
					XmlElement cellValue;
					cellValue = document.CreateElement(CfrTableDefinitions.CellValue);
					cellValue.InnerText = row[col.ColumnName]?.ToString() ?? string.Empty;
					rowValue.AppendChild(cellValue);
				}
				rowValuesCollection.AppendChild(rowValue);
			}

			return tableNode.InnerXml;
		}

		public List<string> GetValues(DataRow row)
		{
			var result = new List<string>();
			if (row == null)
			{
				return result;
			}

			foreach (DataColumn col in this.table.Columns)
			{
				if (this.IsColumnToHide(col))
				{
					continue;
				}

				result.Add(row[col.ColumnName]?.ToString() ?? string.Empty);
			}

			return result;
		}

		/// <summary>
		/// Walks the rows in BindingSource order and sets Position to the index of the row whose
		/// RowNo matches the stored selection. The flag stops BindingSource_PositionChanged from
		/// calling this method again while Position is being set; if no row matches, Position is
		/// left unchanged.
		/// </summary>
		public void RefreshSelectedRow()
		{
			try
			{
				this.ignoreValueChanged = true;

				var index = 0;
				foreach (var obj in this.bindingSource)
				{
					var rowValue = this.GetRowNoFromBindingSourceObject(obj);
					if (rowValue != this.tableValueSelectedRow)
					{
						index++;
						continue;
					}

					this.bindingSource.Position = index;
					break;
				}
			}
			finally
			{
				this.ignoreValueChanged = false;
			}
		}

		public void RemoveCurrentRow()
		{
			var dataRow = this.GetSelectedRow();
			if (dataRow == null)
			{
				return;
			}

			this.table.Rows.Remove(dataRow);
			// After the removal the selection becomes whatever row the BindingSource now reports
			// as current, or empty if none.
			this.tableValueSelectedRow = this.GetRowNoFromBindingSourceObject(this.bindingSource.Current);
			this.Value = this.GetValueFromDataSource();
		}

		public void SetValueInDataSource(string newValue, IEnumerable<IGridViewColumnConfig> additionalColumns = null)
		{
			// The RowNo column is added first, so it sits at table column index 0 unless Clear
			// removed it while other columns stayed.
			if (!this.table.Columns.Contains(HiddenColumnName))
			{
				var hiddenCol = new DataColumn
				{
					ColumnName = HiddenColumnName,
					DataType = typeof(int),
					AutoIncrement = true,
					ReadOnly = true,
				};
				this.table.Columns.Add(hiddenCol);
			}

			if (string.IsNullOrEmpty(newValue))
			{
				this.AddAdditionalColumns(additionalColumns);
				return;
			}

			// Stored values have no root element, so the fragment is wrapped in the table tag to
			// make it a loadable document.
			var rowTable = $"<{CfrTableDefinitions.XmlTableTag}>{newValue}</{CfrTableDefinitions.XmlTableTag}>";

			var document = new XmlDocument();
			// With no resolver, the parser does not fetch external resources that the text refers
			// to.
			document.XmlResolver = null;
			document.LoadXml(rowTable);
			var columns = document.SelectNodes(CfrTableDefinitions.XPathForHeaderValuesCollection());
			foreach (XmlNode column in columns)
			{
				// Header names that already exist are skipped, so loading the same fragment twice
				// adds no duplicate columns.
				if (!this.table.Columns.Contains(column.InnerText))
				{
					var col = new DataColumn(column.InnerText);
					this.table.Columns.Add(col);
				}
			}

			// Extra columns are added after the XML header columns. Rows are then filled by
			// position, so for headers A, B plus an extra column C, a row with two cells sets A
			// and B and leaves C as an empty string.
			this.AddAdditionalColumns(additionalColumns);

			var rows = document.SelectNodes(CfrTableDefinitions.XPathForRowsCollection());
			foreach (XmlNode row in rows)
			{
				this.InternalAddRow((from XmlNode childNode in row.ChildNodes
									 select childNode.InnerText).ToList());
			}
			tableValueSelectedRow = this.GetRowNoFromBindingSourceObject(bindingSource.Current);
		}

		public void Sort(int columnIndex, SortOrder order)
		{
			// columnIndex indexes the table's columns directly, hidden RowNo included, not the
			// visible column order used by Find and GetRowValues.
			int orderFactor = order == SortOrder.Descending ? -1 : 1;

			Comparison<DataRow> comparison = (r1, r2) =>
					this.CompareAndTakeInvariantSorting(r1[columnIndex]?.ToString(), r2[columnIndex]?.ToString())
					* orderFactor;
			this.Sort(comparison);
		}

		public void Sort(Comparison<DataRow> comparison)
		{
			// Clone copies the schema only. The rows are copied into the new table in sorted
			// order, and the new table replaces the old one as the BindingSource data source.
			var dataRows = this.table.Clone();
			var rowList = new List<DataRow>();
			foreach (DataRow row in this.table.Rows)
			{
				rowList.Add(row);
			}
			rowList.Sort(comparison);

			foreach (DataRow row in rowList)
			{
				dataRows.Rows.Add(row.ItemArray);
			}
			this.table = dataRows;
			bindingSource.DataSource = dataRows;
			bindingSource.ResetBindings(true);
		}

		public void UpdateCurrentRow(IList<string> valueList)
		{
			var row = this.GetSelectedRow();
			if (row == null || valueList == null || valueList.Count == 0)
			{
				return;
			}

			this.SetRowValues(row, valueList);
			this.Value = this.GetValueFromDataSource();
		}

		public void UpdateGivenRow(int rowIndex, IList<string> valueList)
		{
			var rowCount = this.GetRowCount();
			if (rowCount <= 0 || rowIndex < 0 || rowCount <= rowIndex)
			{
				return;
			}

			var newRow = table.Rows[rowIndex];
			if (newRow == null || valueList == null || valueList.Count == 0)
			{
				return;
			}

			this.SetRowValues(newRow, valueList);
			this.Value = this.GetValueFromDataSource();
		}

		private DataRow InternalAddRow(IList<string> valueList)
		{
			var row = this.table.NewRow();
			this.SetRowValues(row, valueList);
			table.Rows.Add(row);

			return row;
		}

		private int CompareAndTakeInvariantSorting(string valA, string valB)
		{
			// Null values should be first
			if (valA == null)
			{
				// string.Compare places null before any string and returns 0 for two nulls, so
				// nulls sort first in ascending order.
				return //treat (null, null) as equal
					string.Compare(valA, valB, false, CultureInfo.InvariantCulture);
			}

			if (valB == null)
			{
				return string.Compare(valA, valB, false, CultureInfo.InvariantCulture);
			}

			// Try to compare as datetimes
			var formatList = new[]
			{
				"yyyy'-'MM'-'dd':'HH':'mm':'ss","yyyy-MM-dd HH:mm:ss",
			};
			DateTime dt1, dt2;
			// Dates are compared only when both values match one of the two formats. Numbers are
			// tried next, and two strings that are neither fall back to an invariant-culture
			// string comparison; for example, "10" and "9" compare as numbers, so 9 sorts first.
			if (DateTime.TryParseExact(valA, formatList, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt1) &&
				DateTime.TryParseExact(valB, formatList, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt2))
			{
				return DateTime.Compare(dt1, dt2);
			}

			// Try to compare as numbers
			double x = 0, y = 0;
			if (StringUtils.TryParseDouble(valA, out x) && StringUtils.TryParseDouble(valB, out y))
			{
				return x.CompareTo(y);
			}

			// Otherwise compare as strings
			return string.Compare(valA, valB, false, CultureInfo.InvariantCulture);
		}

		private void AddAdditionalColumns(IEnumerable<IGridViewColumnConfig> additionalColumns)
		{
			if (additionalColumns == null)
			{
				return;
			}
			if (!additionalColumns.Any())
			{
				return;
			}

			foreach (var column in additionalColumns)
			{
				// Entries that are null or have no name are skipped.
				if (string.IsNullOrEmpty(column?.Name))
				{
					continue;
				}

				if (!column.Visible)
				{
					// The name is only added to the set returned by ColumnsToHide. IsColumnToHide
					// checks RowNo alone, so such a column is still serialized and still filled by
					// SetRowValues.
					this.columnsToHide.Add(column.Name);
				}

				if (!table.Columns.Contains(column.Name))
				{
					var col = new DataColumn(column.Name);
					this.table.Columns.Add(col);
				}
			}
		}

		private string GetRowNoFromBindingSourceObject(object currentBindingSourceObject)
		{
			if (currentBindingSourceObject is DataRowView data)
			{
				return this.GetRowNoFromRow(data.Row);
			}
			return string.Empty;
		}

		/// <summary>
		/// Expects the row to have a RowNo column and returns that value as a string, such as "3".
		/// </summary>
		private string GetRowNoFromRow(DataRow current) => current == null ? string.Empty : current[CfrDataTableViewModel.HiddenColumnName].ToString();

		/// <summary>
		/// Searches BindingSource rows for the stored RowNo instead of using the current position,
		/// so the selection follows the row's identity. Returns null if no row matches.
		/// </summary>
		private DataRow GetSelectedRow()
		{
			foreach (var currentObject in this.bindingSource)
			{
				var rowValue = this.GetRowNoFromBindingSourceObject(currentObject);
				if (rowValue != this.tableValueSelectedRow)
				{
					continue;
				}
				return (currentObject as DataRowView)?.Row;
			}
			return null;
		}

		private bool IsColumnToHide(DataColumn col)
		{
			return col == table.Columns[HiddenColumnName];
		}

		private void BindingSource_PositionChanged(object sender, EventArgs e)
		{
			// While not editing, the selection follows the grid's current row. While editing, a
			// position change is undone by moving back to the stored row, unless
			// RefreshSelectedRow is the one moving it.
			if (!this.IsEditing)
			{
				this.tableValueSelectedRow = GetRowNoFromBindingSourceObject(this.bindingSource.Current);
			}
			else if (!this.ignoreValueChanged)
			{
				this.RefreshSelectedRow();
			}
		}

		private void SetRowValues(DataRow row, IList<string> valueList)
		{
			if (row == null)
			{
				return;
			}

			var i = 0;
			foreach (DataColumn col in this.table.Columns)
			{
				if (this.IsColumnToHide(col))
				{
					continue;
				}

				// Values map by position onto the visible columns in table order. Missing values
				// become empty strings and extra values are ignored; for example, with visible
				// columns A, B, C and values ["x", "y"], C is set to "".
				row[col.ColumnName] = i < valueList.Count ? valueList[i] : string.Empty;
				i++;
			}
		}
	}
}
