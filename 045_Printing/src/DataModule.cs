/*
 * Builds fifty sample rows and turns them into print pages, one control per page. For each page,
 * GetVisuals loads a XAML template from file, sizes it to the printable area and finds its named
 * content region. It then fits as many 30-unit rows into that region as its height allows and
 * fills them with labels taken in order from a queue. The loop stops once the queue is empty, and
 * the list of page controls is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
namespace Printing {
	public class DataModule : Core.Lib.Interface.IPrintable {        
		public DataModule() {
                        // Ids run 0 to 49. Each description is the Sample resource string with the
                        // index appended, and Data1 and Data2 are random values in [0, 1).
                        int i = 0;
                        Rows = new System.Collections.ObjectModel.ObservableCollection<Datarow>();
                        Random random = new Random();
                        while (i < 50) {
				Rows.Add(new Datarow { Id = i, Description = (Resources.Items.Sample as string) + i, Data1 = (float)random.NextDouble(), Data2 = (float)random.NextDouble() });
                                i++;
			}
		}
                public System.Collections.Generic.List<System.Windows.Media.Visual> GetVisuals(System.Windows.Size printableArea, string templateFile, string customData) {
                        int rowHeight = 30;
                        System.Collections.Generic.List<Visual> list = new System.Collections.Generic.List<Visual>();
                        int remainingRows = Rows.Count;
			// The queue is a copy, so dequeuing rows for pages leaves Rows untouched and keeps its
			// order.
			Queue<Datarow> queue = new Queue<Datarow>(Rows);
			while (remainingRows > 0) {
                                // The template is reopened and parsed for every page, so each page
                                // gets its own control tree.
                                using (FileStream fileStream = new System.IO.FileStream(templateFile, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                                Control item = (Control)XamlReader.Load(fileStream);
                                item.Width = printableArea.Width;
                                item.Height = printableArea.Height;
                                item.UpdateLayout();
                                ContentControl contentControl = item.FindName((Resources.Items.ContentRegion as string)) as ContentControl;
                                // Measure and Arrange fill in ActualHeight and ActualWidth, which
                                // the row count and label width use.
                                item.Measure(printableArea);
                                item.Arrange(new Rect(0.0, 0.0, printableArea.Width, printableArea.Height));
                                // Example: a region 700 high gives 700 / 30 = 23 rows, so fifty
                                // rows become pages of 23, 23 and 4. Math.Max keeps at least one
                                // row per page, so the loop still advances when the region is
                                // shorter than a row.
                                int rowsPerPage = Math.Max(1, (int)(contentControl.ActualHeight / rowHeight));
                                StackPanel stackPanel = new StackPanel();
                                stackPanel.Width = contentControl.Width;
                                stackPanel.Height = contentControl.Height;
                                stackPanel.Orientation = System.Windows.Controls.Orientation.Vertical;
                                for (int i = 0; i < rowsPerPage; i++) {
					if (queue.Count == 0) break;
					Datarow datarow = queue.Dequeue();
					// A null row ends filling for this page.
					if (datarow == null) { break; }
                                        // Each label is five units narrower than the region and
                                        // shows "Id: Description".
                                        Label element = new System.Windows.Controls.Label() {
                                                Width = contentControl.ActualWidth - 5.0,
						Height = rowHeight,
						Content = datarow.Id.ToString() + (": " + datarow.Description)
					};
                                        stackPanel.Children.Add(element);
				}
				contentControl.Content = stackPanel;
				// The outer loop ends when this count reaches zero.
				remainingRows =queue.Count;
                                list.Add(item);
                                }
			}
                        return list;    
                }
                public System.Collections.ObjectModel.ObservableCollection<Datarow> Rows { get; set; }
	}
	public class Datarow {
		public float Data1 { get; set; }
		public float Data2 { get; set; }
		public string Description { get; set; }
		public int Id { get; set; }
	}
}
