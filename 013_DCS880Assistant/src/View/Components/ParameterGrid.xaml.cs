/*
 * Lays out parameter controls in a WPF Grid, which is this control's Content, with an optional
 * header row and optional minimum/maximum limit columns. The Parameters, ShowHeaderRow and
 * ShowLimits dependency properties drive it. Setting ShowHeaderRow or ShowLimits to false removes
 * elements or columns from that Grid. Setting either back to true only returns, so removed parts
 * are not rebuilt. UpdateLanguage fills the header texts from the shared localization provider.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Localization;
using Core.Lib.Utils;

namespace DCS880_Assistant.View.Components
{
	/// <summary>
	/// Interaction logic for ParameterGrid.xaml
	/// </summary>
	public partial class ParameterGrid : UserControl
	{
		#region Fields

		/// <summary>
		/// Each ParameterGrid sets its own collection in the constructor, so this default instance
		/// is not shared.
		/// </summary>
		public static readonly DependencyProperty ParametersProperty = DependencyProperty.Register(
			nameof(ParameterGrid.Parameters),
			typeof(ObservableCollection<Control>),
			typeof(ParameterGrid),
			new FrameworkPropertyMetadata(new ObservableCollection<Control>(), ParameterGrid.ChangeParametersCallback));

		/// <summary>
		/// Setting this to false removes every child in row 0 of the content Grid.
		/// </summary>
		public static readonly DependencyProperty ShowHeaderRowProperty = DependencyProperty.Register(
			nameof(ParameterGrid.ShowHeaderRow),
			typeof(bool),
			typeof(ParameterGrid),
			new FrameworkPropertyMetadata(true, ParameterGrid.ChangeShowHeaderRowCallback));

		/// <summary>
		/// Setting this to false removes the min/max header texts and two grid columns.
		/// </summary>
		public static readonly DependencyProperty ShowLimitsProperty = DependencyProperty.Register(
			nameof(ParameterGrid.ShowLimits),
			typeof(bool),
			typeof(ParameterGrid),
			new FrameworkPropertyMetadata(true, ParameterGrid.ChangeShowLimitsCallback));

		/// <summary>
		/// Fixed width given to column 1 once the limit columns are gone.
		/// </summary>
		private static readonly GridLength ValueColumnWidth = new GridLength(130d);

		#endregion


		#region Constructors

		public ParameterGrid()
		{
			this.SetValue(ParameterGrid.ParametersProperty, new ObservableCollection<Control>());
			this.InitializeComponent();
			// Header texts are filled once here, so UpdateLanguage must be called again after the
			// UI language changes.
			this.UpdateLanguage();
		}

		#endregion


		#region Methods

		/// <summary>
		///   Sets all components of this <see cref="UserControl" /> to the current UI language.
		/// </summary>
		public void UpdateLanguage()
		{
			LocalizationProvider l = FactoryInstanceContainer.Localization;
			// With no localization provider, the header texts keep their XAML values.
			if (l != null)
			{
				this.ActualValueHeaderRow.Text = this.GetLocalizedString(l, "ParameterGrid", "ActualValue");
				this.UnitHeaderRow.Text = this.GetLocalizedString(l, "ParameterGrid", "Unit");
				// These fields are set to null when limits are hidden while the header row is
				// shown, so they are skipped then.
				if (this.MinHeaderRow != null && this.MaxHeaderRow != null)
				{
					this.MinHeaderRow.Text = this.GetLocalizedString(l, "ParameterGrid", "Minimum");
					this.MaxHeaderRow.Text = this.GetLocalizedString(l, "ParameterGrid", "Maximum");
				}
			}
		}

		private string GetLocalizedString(LocalizationProvider l, params string[] path)
		{
			// Every key gets the same three leading segments. For example, ("ParameterGrid",
			// "Unit") is translated as a five-segment path.
			var fullPath = new List<string>(new[] { "PathSegment1", "PathSegment2", "PathSegment3" });
			fullPath.AddRange(path);
			return l.Translate(fullPath.ToArray());
		}

		#endregion


		#region Properties and Indexers

		public ObservableCollection<Control> Parameters
		{
			get => (ObservableCollection<Control>)this.GetValue(ParameterGrid.ParametersProperty);
			set => this.SetValue(ParameterGrid.ParametersProperty, value);
		}

		public bool ShowHeaderRow
		{
			get => (bool)this.GetValue(ParameterGrid.ShowHeaderRowProperty);
			set => this.SetValue(ParameterGrid.ShowHeaderRowProperty, value);
		}

		public bool ShowLimits
		{
			get => (bool)this.GetValue(ParameterGrid.ShowLimitsProperty);
			set => this.SetValue(ParameterGrid.ShowLimitsProperty, value);
		}


		private static void ChangeParametersCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var p = (ParameterGrid)o;
			// The cast throws InvalidCastException if Content is not a Grid; its result is
			// discarded.
			_ = (Grid)p.Content;
			var par = (ObservableCollection<Control>)e.NewValue;
			// This assigns the value the property already holds, so WPF raises no further change
			// callback.
			p.Parameters = par;
		}

		private static void ChangeShowHeaderRowCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var p = (ParameterGrid)o;
			var grid = (Grid)p.Content;

			var showHeaderRow = (bool)e.NewValue;
			// Showing the header row only returns; header elements removed earlier are not
			// recreated.
			if (showHeaderRow)
			{
				if (!p.ShowHeaderRow)
				{
					Logger.Instance.Error("grid is null.");
				}

				return;
			}

			p.ShowHeaderRow = false;

			// remove header row from ParameterControls grid
			foreach (UIElement child in new HashSet<UIElement>(grid.Children.Cast<UIElement>().Where(element => Grid.GetRow(element) == 0)))
			{
				// The loop runs over a HashSet snapshot, because grid.Children cannot change while
				// it is being enumerated.
				grid.Children.Remove(child);
			}
		}

		private static void ChangeShowLimitsCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var p = (ParameterGrid)o;
			var grid = (Grid)p.Content;

			var showLimits = (bool)e.NewValue;
			var oldShowLimits = (bool)e.OldValue;

			if (showLimits)
			{
				if (!oldShowLimits)
				{
					Logger.Instance.Error("e.OldValue is not a boolean.");
				}

				return;
			}

			// When limits were already hidden, this return keeps two more columns from being
			// removed.
			if (!oldShowLimits)
			{
				return;
			}

			p.ShowLimits = false;

			// The min/max header texts are still in the grid only while the header row exists;
			// otherwise they went with the other row-0 children.
			if (p.ShowHeaderRow)
			{
				// remove the limit header row from the ParameterControls grid
				grid.Children.Remove(p.MinHeaderRow);
				grid.Children.Remove(p.MaxHeaderRow);

				// Nulling the fields makes UpdateLanguage skip the min/max headers from now on.
				p.MinHeaderRow = null;
				p.MaxHeaderRow = null;
			}

			// remove the limit columns
			grid.ColumnDefinitions.RemoveRange(4, 2);

			// RemoveRange(4, 2) drops the fifth and sixth columns, so a six-column grid keeps
			// four. It throws if fewer than six exist. The value column then gets the fixed 130
			// width.
			grid.ColumnDefinitions[1].Width = ParameterGrid.ValueColumnWidth;
		}

		#endregion
	}
}
