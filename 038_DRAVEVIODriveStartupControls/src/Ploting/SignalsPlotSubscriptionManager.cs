/*
 * Turns live signal samples from a monitoring service into X/Y points on plot data items. A caller
 * passes data items and a sampling interval. The manager groups the items by the OPC-format text
 * of their parameter address, starts the service on the distinct addresses and handles its
 * OnDataRead event. Each event is routed by key to the matching items, with X measured in seconds
 * from the earliest sample stamp seen. Release detaches the handler and stops the service; restart
 * and update release first, then build a new subscription from the stored items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
	/// <summary>
	/// The class is a Facade for <see cref="ISignalsMonitoringService"/>.
	/// Manage data plotting (registration, finalization data plotting).
	/// </summary>
	public class SignalsPlotSubscriptionManager : ISignalsPlotSubscriptionManager
	{
		#region Members

		private readonly IDeviceConnectivityService _deviceConnectivityService;
		private readonly IDSLoggerManager _loggerManager;
		private readonly IUIService _uiService;

		/// <summary>
		/// Being static, this lock is shared by every instance, so starting and stopping in all
		/// managers is serialized against each other.
		/// </summary>
		private static readonly object daqLockObject = new object();

		/// <summary>
		/// Rebuilt on each subscription so event keys can be matched to data items; items with the
		/// same key text share one list.
		/// </summary>
		private Dictionary<string, List<DataItem>> _dataItemsWithoutParametersNames;

		/// <summary>
		/// DateTime.MaxValue means no origin yet, so the first sample with non-zero ticks becomes
		/// time zero.
		/// </summary>
		private DateTime _firstTimeStamp;

		private ISignalsMonitoringService _iSignalsMonitoringService;

		/// <summary>
		/// Null until the first start or restart, which UpdateMonitoringSubscription treats as
		/// nothing to monitor.
		/// </summary>
		private List<DataItem> _items;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="SignalsPlotSubscriptionManager"/> class.
		/// </summary>
		public SignalsPlotSubscriptionManager(
			IDeviceConnectivityService deviceConnectivityService,
			IUIService uiService,
			ISignalsMonitoringService signalsMonitoringService,
			IDSLoggerManager loggerManager)
		{
			// Only the connectivity and UI services go through the null check; the monitoring
			// service and logger are stored unchecked.
			global::Core.Lib.Extensions.Extensions.CheckNotNull(new { deviceConnectivityService, uiService });

			_deviceConnectivityService = deviceConnectivityService;
			_uiService = uiService;
			_iSignalsMonitoringService = signalsMonitoringService;

			_loggerManager = loggerManager;

			_firstTimeStamp = DateTime.MaxValue;
		}

		#endregion

		#region Properties

		/// <see cref="ISignalsPlotSubscriptionManager.IsPlotting"/>
		public virtual bool IsPlotting
		{
			get;
			private set;
		}

		#endregion

		#region Methods

		/// <see cref="ISignalsPlotSubscriptionManager.GetNotValidDataItems"/>
		public virtual IList<DataItem> GetNotValidDataItems(IEnumerable<DataItem> dataItems)
		{
			List<DataItem> resultList = new List<DataItem>();
			foreach (DataItem item in dataItems)
			{
				// An item counts as not valid when it is not readable now or when the check
				// throws; empty input gives an empty list.
				try
				{
					if (!_deviceConnectivityService.
						IsReadableNow(item.ParameterAddress))
					{
						resultList.Add(item);
					}
				}
				catch
				{
					resultList.Add(item);
				}
			}
			return resultList;
		}

		/// <see cref="ISignalsPlotSubscriptionManager.PlotMonitoringStarted"/>
		public virtual void PlotMonitoringStarted(IEnumerable<DataItem> readOnlyDataItems, int samplingInterval,
			bool resetStartTime = true)
		{
			// A new list is built here, so later removals in RestartPlotMonitoring leave the
			// caller's sequence untouched.
			_items = new List<DataItem>(readOnlyDataItems);

			// Resetting lets the next sample define time zero, while keeping it continues the
			// existing X axis.
			if (resetStartTime)
			{
				_firstTimeStamp = DateTime.MaxValue;
			}

			UpdateMonitoringSubscription(samplingInterval);
		}

		/// <see cref="ISignalsPlotSubscriptionManager.ReleaseSubscribtion"/>
		public virtual void ReleaseSubscribtion()
		{
			if (!IsPlotting)
			{
				return;
			}

			lock (daqLockObject)
			{
				// Checked again under the lock, since another thread may have released between the
				// first check and taking the lock.
				if (IsPlotting)
				{
					// The handler is detached before stopping, so no samples are added once the
					// service is told to stop.
					_iSignalsMonitoringService.OnDataRead -= UpdateListItems;
					_iSignalsMonitoringService.Stop(_items.Select(x => x.ParameterAddress).Distinct(x => x.ParameterForm));
					IsPlotting = false;
				}
			}
		}

		/// <see cref="ISignalsPlotSubscriptionManager.RestartPlotMonitoring"/>
		public virtual void RestartPlotMonitoring(IEnumerable<DataItem> readOnlyDataItems, int samplingInterval)
		{
			// Null or empty input leaves any running subscription as it is.
			if (readOnlyDataItems == null || readOnlyDataItems.Count() == 0)
			{
				return;
			}

			this.ReleaseSubscribtion();

			if (_items == null)
			{
				_items = new List<DataItem>(readOnlyDataItems);
			}
			else
			{
				// Update _items list by removing not existing items.
				List<DataItem> resultList = _items
					.Except(readOnlyDataItems, new LINQExtensions.KeyComparer<DataItem, string>(item => item.ParameterAddress.ToOpcFormat(null).ToString()))
					.ToList();

				if (resultList != null && resultList.Count > 0)
				{
					foreach (var current in resultList)
					{
						_items.Remove(current);
					}
				}
			}

			UpdateMonitoringSubscription(samplingInterval);
		}

		/// <see cref="ISignalsPlotSubscriptionManager.UpdateSubscription"/>
		public virtual void UpdateSubscription(int samplintInterval)
		{
			if (!IsPlotting)
			{
				return;
			}

			// The early return makes this always true, so an update always resets the time origin.
			bool wasMonitoringStarted = IsPlotting;
			this.ReleaseSubscribtion();

			this.PlotMonitoringStarted(_items, samplintInterval, wasMonitoringStarted);
		}

		/// <summary>
		/// Create new monitoring subscription based on monitored parameters addresses and monitoring sampling interval
		/// </summary>
		/// <param name="addressList">Parameters, which should be monitored</param>
		protected virtual void CreateSubscription(IEnumerable<ParameterAddress> addressList, int samplingInterval)
		{
			lock (daqLockObject)
			{
				_loggerManager.DebugLog("Start monitoring parameters: '{0}'", string.Join(", ", addressList.Select(x => x.ToString())));

				// When the service cannot start, no handler is attached and plotting is marked
				// off.
				if (!_iSignalsMonitoringService.CanStart())
				{
					IsPlotting = false;
					return;
				}

				_iSignalsMonitoringService.Start(addressList);

				_iSignalsMonitoringService.OnDataRead += UpdateListItems;

				// Plotting state follows what the service reports after Start rather than assuming
				// success.
				IsPlotting = _iSignalsMonitoringService.IsRunning();

				_loggerManager.DebugLog("Monitoring parameters started monitoring service = ");
			}
		}

		private void AddToDataItem(
			SignalMonitoringModel model,
			LiveDataItem dataItem)
		{
			if (dataItem == null)
			{
				return;
			}

			if (model == null)
			{
				return;
			}

			if (model.Values == null)
			{
				return;
			}

			foreach (SampleValue item in model.Values)
			{
				// Only samples with non-zero ticks can move the origin earlier.
				if (item.Ticks > 0 && _firstTimeStamp > item.Stamp)
				{
					_firstTimeStamp = item.Stamp;
				}

				// A sample with zero ticks is placed at the current local time; with origin
				// 10:00:00 and stamp 10:00:02.5, X becomes 2.5.
				DateTime stamp = item.Ticks == 0 ? DateTime.Now : item.Stamp;

				TimeSpan dif = stamp - _firstTimeStamp;
				var pointXaxis = dif.TotalSeconds;
				var pointYAxis = item.Value;

				dataItem.AddXY(pointXaxis, pointYAxis);
			}
		}

		private void UpdateMonitoringSubscription(int samplintInterval)
		{
			if (_items == null)
			{
				return;
			}

			// GroupBy yields unique keys, so ToDictionary cannot hit a duplicate key.
			_dataItemsWithoutParametersNames = _items
				.GroupBy(item => item.ParameterAddress.ToOpcFormat(null).ToString())
				.ToDictionary(i => i.Key, i => i.ToList());

			// One address is kept per ParameterForm value, so the service is not asked twice for
			// the same form.
			IEnumerable<ParameterAddress> addressList = _items
				.Select(x => x.ParameterAddress)
				.Distinct(x => x.ParameterForm);

			CreateSubscription(addressList, samplintInterval);
		}

		private void UpdateListItems(object sender, SignalMonitoringModelArgs beArgs)
		{
			if (beArgs == null)
			{
				return;
			}

			if (beArgs.Values == null)
			{
				return;
			}

			foreach (var readKeyAndSignal in beArgs.Values)
			{
				// Keys with no matching items are ignored; items that are not LiveDataItem become
				// null through the cast and are skipped by AddToDataItem.
				if (_dataItemsWithoutParametersNames.ContainsKey(readKeyAndSignal.Key))
				{
					foreach (DataItem observerDataItem in _dataItemsWithoutParametersNames[readKeyAndSignal.Key])
					{
						AddToDataItem(readKeyAndSignal.Value, observerDataItem as LiveDataItem);
					}
				}
			}
		}

		#endregion
	}
}
