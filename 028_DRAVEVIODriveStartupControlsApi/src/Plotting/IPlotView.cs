using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Provides access and manipulation to the plot
    /// </summary>
    public interface IPlotView
    {
        /// <summary>
        /// Occurs when collection of data item has changed
        /// </summary>
        event NotifyCollectionChangedEventHandler DataItemsCollectionChanged;
        /// <summary>
        /// Instance of the chart
        /// </summary>
        Chart Chart { get; }
        /// <summary>
        /// Instance of the chart area
        /// </summary>
        ChartArea ChartArea { get; }
        /// <summary>
        /// Provide access to user's comments recorded for this plot
        /// </summary>
        string Comments { get; }
        /// <summary>
        /// Determines whether data are being loaded.
        /// </summary>
        bool IsLoadingData { get; }
        /// <summary>
        /// Determines whether data are being unloaded.
        /// </summary>
        bool IsUnLoadingData { get; }
        /// <summary>
        /// Name of the plot
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Readonly collection of data items
        /// </summary>
        ReadOnlyObservableCollection<DataItem> ReadOnlyDataItems { get; }

        /// <summary>
        /// Timestamp for this plot
        /// Used when plot is saved in the file
        /// </summary>
        DateTime Stamp { get; }
        /// <summary>
        /// Title of the plot
        /// Used when plot is saved in the file
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Adds the data item.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        void AddDataItem(DataItem dataItem);
        /// <summary>
        /// Adds the menu items.
        /// </summary>
        /// <param name="value">The value.</param>
        void AddMenuItems(IEnumerable<System.Windows.Forms.ToolStripItem> value);
        /// <summary>
        /// Adds the range data items.
        /// </summary>
        /// <param name="items">The items.</param>
        void AddRangeDataItems(IEnumerable<DataItem> items);
        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();
        /// <summary>
        /// Clears the whole plot.
        /// </summary>
        void ClearWholePlot();
        /// <summary>
        /// Deserializes as.
        /// </summary>
        /// <param name="arg">The argument.</param>
        void DeserializeAsync(DeserializeArgument arg);

        /// <summary>
        /// Estimates the size of the plot in memory in mb.
        /// </summary>
        /// <param name="dataPointEstimatedSizeInByte">The data point estimated size in byte.</param>
        /// <returns></returns>
        int EstimatePlotSizeInMemoryInMB(int dataPointEstimatedSizeInByte = 60);
        /// <summary>
        /// Called when [data item added].
        /// </summary>
        /// <param name="item">The item.</param>
        void OnDataItemAdded(DataItem item);
        /// <summary>
        /// Called when [data item removed].
        /// </summary>
        /// <param name="item">The item.</param>
        void OnDataItemRemoved(DataItem item);
        /// <summary>
        /// Called when [data items cleared].
        /// </summary>
        void OnDataItemsCleared();
        /// <summary>
        /// Removes the data item.
        /// </summary>
        /// <param name="item">The item.</param>
        void RemoveDataItem(DataItem item);
        /// <summary>
        /// Removes the range data items.
        /// </summary>
        /// <param name="items">The items.</param>
        void RemoveRangeDataItems(IEnumerable<DataItem> items);
        /// <summary>
        /// Serializes the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        void SerializeAsync(SerializeArgument arg);
        /// <summary>
        /// Serializes to.
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        void SerializeTo(string filepath);
    }
}
