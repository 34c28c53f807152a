/*
 * Holds one device parameter as a serializable record, together with a ParameterList that maps raw
 * values to ValueListItem entries. ParameterDTO stores the parameter's source, type, group, index
 * and name, and keeps its value both as a string and as an object. Its properties are plain
 * backing stores with no validation. ParameterList looks entries up by a boolean, by a numeric
 * value or by name, and copies itself item by item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Lib.BaseClass
{
    /// <summary>
    /// 公共设备参数
    /// </summary>
    [Serializable]
    public class ParameterDTO : ParameterBaseDTO
    {
        #region Member

        private int _group;

        private int _index;

        private string _name;

        private string _sourceName;

        private string _type;

        private string _value;

        private object valueAsObject;

        /// <summary>
        /// 私有成员是否是蓝牙对象的参数
        /// </summary>
        private bool isBluetoothParam;

        #endregion

        /// <summary>
        /// Leaves every field at its default, so FaceName and ToString show empty names and zeros
        /// until the properties are set.
        /// </summary>
        public ParameterDTO()
        {
        }

        /// <summary>
        /// A parameter of <paramref name="sourceName"/> in the order of its <see cref="FaceName"/>.
        /// </summary>
        public ParameterDTO(string sourceName, string type, string name, int group, int index, object valueAsObject, string value)
        {
            _sourceName = sourceName;
            _type = type;
            _name = name;
            _group = group;
            _index = index;
            // The object value and the string value are stored separately, and nothing here keeps
            // them consistent.
            this.valueAsObject = valueAsObject;
            _value = value;
        }

        #region Public Properties

        /// <summary>
        /// 指定唯一参数
        /// </summary>
        public string FaceName => $"{SourceName}|{Type}:{Group}.{Index}.{Name}";

        /// <summary>
        /// 组号
        /// </summary>
        public int Group
        {
            get => _group;
            set => _group = value;
        }

        /// <summary>
        /// 参数位置索引
        /// </summary>
        public int Index
        {
            get => _index;
            set => _index = value;
        }

        /// <summary>
        /// 参数名
        /// </summary>
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// 来源名
        /// </summary>
        public string SourceName
        {
            get => _sourceName;
            set => _sourceName = value;
        }

        /// <summary>
        /// 类型名
        /// </summary>
        public string Type
        {
            get => _type;
            set => _type = value;
        }

        /// <summary>
        /// 参数值
        /// </summary>
        public string Value
        {
            get => _value;
            set => _value = value;
        }

        public object ValueAsObject
        {
            get => valueAsObject;
            set => valueAsObject = value;
        }

        /// <summary>
        /// When set, a parameter the other drive lacks is not listed as not supported.
        /// </summary>
        public bool DontAddToNotSupported { get; set; }

        public bool IsBluetoothParam
        {
            get => isBluetoothParam;
            set => isBluetoothParam = value;
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // For example, source Drive1, group 2, index 5, name Speed and value 10 give
            // "Drive1:2.5 Speed = 10".
            return $"{SourceName}:{Group}.{Index} {Name} = {Value}";
        }

        #endregion
    }

    public class ParameterList
    {
        #region Constructors

        public ParameterList()
        {
            Values = new List<ValueListItem>();
        }

        public ParameterList(ValueListItem[] listItems)
        {
            Values = new List<ValueListItem>();
            // AddRange copies the array's references into a new list, so adding to or removing
            // from the list later does not change the array.
            Values.AddRange(listItems);
        }

        #endregion

        #region Public Properties

        public int Count => Values.Count;

        public List<ValueListItem> Values { get; }

        /// <summary>
        /// Returns the matching entry or throws; it never returns null for a miss.
        /// </summary>
        public ValueListItem this[object value]
        {
            get
            {
                // A boolean selects by position: true gives the last entry and false gives the
                // first, so two-state lists are expected to be ordered false then true; on an
                // empty list Last and First throw.
                if (value is bool)
                {
                    if ((bool) value)
                    {
                        return Values.Last();
                    }

                    return Values.First();
                }
                else
                {
                    try
                    {
                        // The value is widened to a long and masked to its low 32 bits, so -1
                        // becomes 4294967295 and 5 stays 5; the first entry whose Value equals
                        // that number is returned.
                        var valueIndex = Convert.ToUInt32(Convert.ToInt64(value) & 0xFFFFFFFF);
                        foreach (var listItem in Values)
                        {
                            if (valueIndex == listItem.Value)
                            {
                                return listItem;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Reached both when no entry matches and when the conversion throws, because
                    // that exception is swallowed above.
                    throw new IndexOutOfRangeException();
                }
            }
        }

        #endregion

        #region Public Methods

        public ParameterList Clone()
        {
            var posStateValueList = new ParameterList();
            foreach (var valueItem in Values)
            {
                // Each entry is cloned, so changes to the copy's items do not reach this list; a
                // clone that is not a ValueListItem is added as null.
                posStateValueList.Values.Add(valueItem.Clone() as ValueListItem);
            }

            return posStateValueList;
        }

        public int IndexOf(string listItemName)
        {
            // Gives the position of the first entry with that name; when none matches, the null
            // default is searched for, which normally yields -1.
            var findItem = Values.FirstOrDefault(p => p.Name == listItemName);
            return Values.IndexOf(findItem);
        }

        #endregion
    }
}
