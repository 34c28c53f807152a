/*
 * Holds one parameter whose value is picked from a list. Load fills Values, keeps the default name
 * and picks Selected. IsChanged and Reset compare item names with that default. Save writes the
 * chosen name and value back. Null input hides the model and makes it read-only.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace SafetySetting2.Models
{
	internal class CollectionModel : BaseParameterModel
	{
		private string mCurrentValueName;

		private ParameterItem mSelected;

		private ObservableCollection<ParameterItem> mValues;

		public override bool IsChanged
		{
			get
			{
				if (IsReadOnly)
				{
					return false;
				}
				// A null selection counts as a change unless the stored default name is also null.
				return !Equals(Selected?.Name, mCurrentValueName);
			}
		}

		public ParameterItem Selected
		{
			get
			{
				return mSelected;
			}
			set
			{
				if (Equals(mSelected, value))
				{
					return;
				}
				mSelected = value;
				OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13196));
				OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13218));
			}
		}

		public ObservableCollection<ParameterItem> Values
		{
			get
			{
				return mValues;
			}
			set
			{
				CollectionModel a = this;
				if (mValues != value)
				{
					mValues = value;
					a.OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(13238));
				}
			}
		}

		public override void Dispose()
		{
			mCurrentValueName = string.Empty;
			Values.Clear();
			Selected = null;
			base.Dispose();
		}

		public override void Load(SafetyParameter inputParameter, string groupName)
		{
			base.Load(inputParameter, groupName);
			mCurrentValueName = string.Empty;
			Values.Clear();
			if (inputParameter == null)
			{
				Selected = null;
				Filled = false;
				IsVisible = false;
				IsReadOnly = true;
				return;
			}
			// The cast throws unless Default is a string or null.
			mCurrentValueName = (string)inputParameter.Default;
			// Items are listed only for the enum's default value type; for any other type Values
			// stays empty and Selected ends null.
			if (inputParameter.ValueType == default(SafetyParameterType))
			{
				inputParameter.ValueNameList.ForEach(item => Values.Add(item));
			}
			if (inputParameter.ValueAsObject is int)
			{
				// For example, a value of 2 selects the item whose Value is 2, or null if no item
				// has that value.
				Selected = Values.FirstOrDefault(item => item.Value == (int)inputParameter.ValueAsObject);
			}
			else
			{
				Selected = Values.FirstOrDefault();
			}
			IsVisible = !inputParameter.IsHidden;
			// This can only set the read-only flag, never clear it.
			if (!IsReadOnly && (inputParameter.IsReadOnly || inputParameter.IsDisabled))
			{
				IsReadOnly = true;
			}
			Filled = true;
		}

		public override void Reset()
		{
			if (!IsReadOnly)
			{
				// Picks the item named like the loaded default, or null if no item has that name.
				Selected = Values.FirstOrDefault(IsCurrentValue);
			}
		}

		public override void Save(SafetyParameter outputParameter)
		{
			if (IsReadOnly)
			{
				return;
			}
			if (Selected == null || outputParameter == null)
			{
				return;
			}
			if (outputParameter.ValueType == default(SafetyParameterType))
			{
				outputParameter.Value = Selected.Name;
				outputParameter.ValueAsObject = Selected.Value;
				outputParameter.IsValid = true;
			}
		}

		private bool IsCurrentValue(ParameterItem item)
		{
			return item.Name == mCurrentValueName;
		}
	}
}
