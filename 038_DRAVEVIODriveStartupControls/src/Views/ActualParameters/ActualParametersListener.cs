using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Controls.Views.ActualParameters
{
	/// <summary>
	/// Actual parameters listener.
	/// </summary>
	public class ActualParametersListener : IActualParametersListener, IDisposable
	{
		private readonly DisplayUnitFactory _displayUnitFactory;
		private readonly IDriveConnectivityService _driveConnector;
		private readonly ConcurrentDictionary<string, Tuple<ParameterViewModel, BaseParameterItem>> _boundParametersCache;

		/// <summary>
		/// Starts with an empty handler so raising never meets a null delegate when nobody
		/// subscribed.
		/// </summary>
		private Action<BaseParameterItem, FormattedValue> _changed = (item, value) => { };

		/// <summary>
		/// Constructs instance of the ActualParameters listener
		/// </summary>
		/// <param name="driveConnector"></param>
		/// <param name="displayFormatEnumResolver"></param>
		public ActualParametersListener(IDriveConnectivityService driveConnector,
			IDisplayFormatEnumResolver displayFormatEnumResolver)
		{
			_driveConnector = driveConnector;
			_displayUnitFactory = new DisplayUnitFactory(displayFormatEnumResolver);
			_boundParametersCache = new ConcurrentDictionary<string, Tuple<ParameterViewModel, BaseParameterItem>>();
		}

		/// <summary>
		/// Event that is fired every time ActualParameter value is changed.
		/// </summary>
		public virtual event Action<BaseParameterItem, FormattedValue> Changed
		{
			add
			{
				_changed += value;
			}
			remove
			{
				_changed -= value;
			}
		}

		/// <summary>
		/// Flag that holds whether listener is currently listening or not.
		/// </summary>
		public virtual bool IsListening => _boundParametersCache.Count > 0;
		/// <summary>
		/// Clears all binding between parametersViewModels and ActualParametersListViewItems.
		/// </summary>
		public virtual void Clear()
		{
			foreach (var data in _boundParametersCache.Values)
			{
				// Unsubscribe before the null check is harmless because the helper returns on
				// null.
				SetActualPropertyChangedListener(data.Item1, false);
				if (data.Item1 == null)
				{
					continue;
				}
				// Only parameters still online are switched off; setting Online is left untouched
				// otherwise.
				if (!data.Item1.Parameter.Online)
				{
					continue;
				}
				data.Item1.Parameter.Online = false;
			}
			// Emptying the cache also makes IsListening false.
			_boundParametersCache.Clear();
		}


		public virtual void Dispose()
		{
			Clear();
		}

		/// <summary>
		/// Subscribes passed collection of <see cref="ActualParameters"/> to corresponding <see cref="ParameterViewModel"/> on drive
		/// </summary>
		/// <param name="parameters">collection of <see cref="ActualParameters"/> from grid</param>
		public virtual void Listen(IEnumerable<BaseParameterItem> parameters)
		{
			// Every call starts from scratch: all previous bindings are dropped and their
			// parameters taken offline, even when the drive is not available and nothing new is
			// bound.
			Clear();
			if (!_driveConnector.IsConnectedToDevice || _driveConnector.IsReloadingParameters)
			{
				return;
			}

			foreach (var param in parameters)
			{
				// Null items and items not marked online are skipped and keep their state.
				if (param != null && param.IsOnline)
				{
					var opcAddress = param.Address.ToOpcFormat(null);
					var board = _driveConnector.Boards.FirstOrDefault(x => x.Channel.ChannelNumber == opcAddress.ChannelNumber && x.Channel.NodeNumber == opcAddress.NodeNumber);
					// Each failure below marks the list item offline so the list does not show it
					// as live.
					if (board?.Drive == null || board.Channel == null)
					{
						param.IsOnline = false;
						continue;
					}
					var source = board.Drive.GetParameterSource();
					if (source == null)
					{
						param.IsOnline = false;
						continue;
					}
					var viewModel = source.GetParameterViewModelSingle(board.Drive.GetDriveAddress(), param.Address.GroupNumber, param.Address.Index);
					if (viewModel == null)
					{
						param.IsOnline = false;
						continue;
					}

					string id = GenerateCacheId(viewModel);
					// A view model already bound under the same id is not bound twice; the later
					// list item is taken offline instead, so each id maps to exactly one item.
					if (string.IsNullOrEmpty(id) || _boundParametersCache.ContainsKey(id))
					{
						param.IsOnline = false;
						continue;
					}
					if (!viewModel.Parameter.Online)
					{
						viewModel.Parameter.Online = true;
					}

					// Unsubscribing first keeps the handler attached at most once even if this
					// view model was subscribed elsewhere before, so one change never raises
					// Changed twice.
					SetActualPropertyChangedListener(viewModel, false);
					SetActualPropertyChangedListener(viewModel, true);

					_boundParametersCache.TryAdd(id, new Tuple<ParameterViewModel, BaseParameterItem>(viewModel, param));
				}
			}
		}

		/// <summary>
		/// Generates Cache Id based on parameter's name, group and index. 
		/// </summary>
		/// <param name="model">A <see cref="ParameterViewModel"/> model which is used to generate cache.</param>
		/// <returns>returns generated cache id based on parameter's name, group and index. </returns>
		private string GenerateCacheId(ParameterViewModel model)
		{
			// The parts are joined with no separator, so different name, group and index values
			// can yield the same id and be treated as duplicates.
			return model == null ? string.Empty : $"{model.Name}{model.Group}{model.Index}";
		}


		/// <summary>
		/// Subscribe/unsubscribe ParameterViewModel to PropertyChanged event
		/// </summary>
		/// <param name="source">Parameter</param>
		/// <param name="subscribe">true to subscribe, false to unsubscribe</param>
		private void SetActualPropertyChangedListener(ParameterViewModel source, bool subscribe)
		{
			if (source == null)
			{
				return;
			}

			if (subscribe)
			{
				source.PropertyChanged += OnParameterPropertyChanged;
			}
			else
			{
				source.PropertyChanged -= OnParameterPropertyChanged;
			}
		}

		/// <summary>
		/// Raises Changed event - ActualParameter value has been changed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="eventArgs">Args</param>
		private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if(!(sender is ParameterViewModel model))
			{
				return;
			}
			string id = GenerateCacheId(model);
			if(string.IsNullOrEmpty(id))
			{
				return;
			}

			// Change notifications from view models that are no longer bound, for example after
			// Clear, are ignored here.
			if (!_boundParametersCache.ContainsKey(id))
			{
				return;
			}

			// Any property change, not only the value, raises Changed with the current value
			// formatted by the parameter's data type and display decimals.
			var formattedValue = new FormattedValue(_displayUnitFactory.Create(model.Parameter.NativeDataType, model.Parameter.DisplayDecimals), model.Value, model.ValueAsObject);
			OnChanged(_boundParametersCache[id].Item2, formattedValue);
		}

		private void OnChanged(BaseParameterItem parameterViewModel,FormattedValue value)
		{
			_changed?.Invoke(parameterViewModel, value);
		}
	}
}
