/*
 * Stores a group of values (several strings, two integers, a string array and an array of
 * compatibility items), each behind a get/set property that reads or writes its field with no
 * checks or conversion.
 */
namespace Core.CyvoFen.Model.FirmwareDataModel
{
	public class FirmwarePOSTCompatibility
	{
		private string _applicationInfo;

		private string _availabilityFilter;

		/// <summary>
		/// The setter stores the array reference itself, and the getter returns that same
		/// reference, so a caller who edits the array's elements changes what this object holds;
		/// the field stays null until assigned.
		/// </summary>
		private Compatibilityitem[] _compatibilityItems;

		/// <summary>
		/// Count and page default to 0 and accept any int, negative included.
		/// </summary>
		private int _count;

		private string _name;

		private int _page;

		private string _product;

		private string _sort;

		private string _stateFilter;

		/// <summary>
		/// Tags behave like the items array: shared by reference, and null until set.
		/// </summary>
		private string[] _tags;

		private string _version;

		public string applicationInfo
		{
			get
			{
				return _applicationInfo;
			}
			set
			{
				_applicationInfo = value;
			}
		}

		public string availabilityFilter
		{
			get
			{
				return _availabilityFilter;
			}
			set
			{
				_availabilityFilter = value;
			}
		}

		public Compatibilityitem[] compatibilityItems
		{
			get
			{
				return _compatibilityItems;
			}
			set
			{
				_compatibilityItems = value;
			}
		}

		public int count
		{
			get
			{
				return _count;
			}
			set
			{
				_count = value;
			}
		}

		public string name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public int page
		{
			get
			{
				return _page;
			}
			set
			{
				_page = value;
			}
		}

		public string product
		{
			get
			{
				return _product;
			}
			set
			{
				_product = value;
			}
		}

		public string sort
		{
			get
			{
				return _sort;
			}
			set
			{
				_sort = value;
			}
		}

		public string stateFilter
		{
			get
			{
				return _stateFilter;
			}
			set
			{
				_stateFilter = value;
			}
		}

		public string[] tags
		{
			get
			{
				return _tags;
			}
			set
			{
				_tags = value;
			}
		}

		public string version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}
	}
}
