/*
 * Holds one safety parameter as both a display string (Value) and a typed object (ValueAsObject),
 * along with its range, default, unit, display metadata and, for enumerated parameters, a list of
 * named items. The Value setter, CastToDouble, GetAsDouble and ArrangeRawToValue all branch on
 * ValueType, so ValueType must be set before Value, Default, Min or Max are interpreted.
 * ReadFromXml and WriteToXml round-trip the same element names, and the reader depends on the
 * writer's order, with ValueType coming before ValueAsObject. Numeric strings are parsed with
 * en-US rules, so '.' is the decimal separator.
 */
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace SafetySetting2.Models
{
    /// <summary>
    /// 개별 안전 파라미터를 나타내는 클래스.
    /// 값, 범위, 단위, 열거형 항목 등을 포함하며, XML 직렬화/역직렬화 및 형변환을 지원합니다.
    /// </summary>
    public class SafetyParameter
    {
        #region Fields
        // 숫자 파싱을 위한 포맷
        private readonly IFormatProvider numberFormat = CultureInfo.GetCultureInfo("en-US");
        private readonly string xmlSchemaName = "";

        private SafetyParameterTarget target;
        /// <summary>
        /// Starts as an empty string, so the first Value assignment stores "" in previousValue
        /// rather than null.
        /// </summary>
        private string value = "";
        private string decimals;
        private string defaultValue;
        private string displayFormat;
        private byte displayFormatRaw = 0;
        private int group = 0;
        private int index = 0;
        private bool isDisabled = false;
        private bool isGroup = false;
        private bool isHidden = false;
        private bool isReadOnly = false;
        private bool isValid = false;
        private string max;
        private string min;
        private string name;
        /// <summary>
        /// Overwritten on every Value assignment, including one the setter rejects. After a
        /// rejected assignment it equals the restored current value.
        /// </summary>
        private string previousValueBuf;
        private uint rawValue = 0;
        private string unit;
        private byte unitRaw = 0;
        /// <summary>
        /// Holds the typed value: short, float, uint, int or ushort from ArrangeRawToValue, a
        /// converted number from ReadFromXml, or a ParameterItem value for enumerated lookups. It
        /// can lag behind the Value string when the setter cannot resolve the string.
        /// </summary>
        private object valueAsObject = default;
        private List<ParameterItem> valueNameList;
        private SafetyParameterType valueType;
        #endregion
        #region Constructors
        /// <summary>
        /// 기본 생성자.
        /// </summary>
        public SafetyParameter()
        {
            // Creates the list up front because ReadFromXml clears it and WriteToXml iterates it
            // without null checks.
            ValueNameList = new List<ParameterItem>();
            Target = SafetyParameterTarget.Common;
            IsGroup = false;
            IsDisabled = false;
        }

        /// <summary>
        /// 대상 파라미터를 복제하는 복사 생성자.
        /// </summary>
        public SafetyParameter(SafetyParameter p)
        {
            // Copies metadata first, so ValueType and Decimals are in place before the Value
            // setter below parses anything.
            this.Decimals = p.Decimals;
            this.Default = p.Default;
            this.DisplayFormat = p.DisplayFormat;
            this.DisplayFormatRaw = p.DisplayFormatRaw;
            this.Group = p.Group;
            this.Index = p.Index;
            this.IsDisabled = p.IsDisabled;
            this.IsGroup = p.IsGroup;
            this.IsHidden = p.IsHidden;
            this.IsReadOnly = p.IsReadOnly;
            this.IsValid = p.IsValid;
            this.Max = p.Max;
            this.Min = p.Min;
            this.Name = p.Name;
            this.RawValue = p.RawValue;
            this.Target = p.Target;
            this.Unit = p.Unit;
            this.UnitRaw = p.UnitRaw;
            this.ValueType = p.ValueType;

            // Builds a new list so adding or removing items on the copy leaves the source's list
            // unchanged; the items themselves are added as they are.
            this.ValueNameList = new List<ParameterItem>();
            if (p.ValueNameList != null)
            {
                foreach (var item in p.ValueNameList)
                {
                    this.ValueNameList.Add(item);
                }
            }

            // Runs the full Value setter, which parses the string for numeric types or looks up
            // the name list for Enumerated. For this reason it must come after ValueType and
            // ValueNameList are copied.
            this.Value = p.Value;
            // Overwrites whatever the setter derived with the source's typed value, so the copy
            // matches even when the setter rejected or could not resolve the string.
            this.ValueAsObject = p.ValueAsObject;
        }
        #endregion


        #region Properties
        /// <summary>
        /// 소수점 자리수(문자열).
        /// </summary>
        public string Decimals { get => decimals; set => decimals = value; }

        /// <summary>
        /// 기본값(문자열).
        /// </summary>
        public string Default { get => defaultValue; set => defaultValue = value; }

        /// <summary>
        /// 기본값(double, <see cref="Default"/> 기반).
        /// </summary>
        public double DefaultAsDouble
        {
            get
            {
                // If Default fails to parse, ArrangeRawToValue returns null and the Convert calls
                // in CastToDouble turn null into 0. ArrangeRawToValue has no Enumerated branch, so
                // IsValueEqualToDefault does not use this property for Enumerated parameters.
                return CastToDouble(ArrangeRawToValue(Default));
            }
        }

        /// <summary>
        /// 표시 형식(문자열 포맷).
        /// </summary>
        public string DisplayFormat { get => displayFormat; set => displayFormat = value; }

        /// <summary>
        /// 표시 형식(원시 바이트 값).
        /// </summary>
        public byte DisplayFormatRaw { get => displayFormatRaw; set => displayFormatRaw = value; }

        /// <summary>
        /// 그룹 번호.
        /// </summary>
        public int Group { get => group; set => group = value; }

        /// <summary>
        /// 인덱스.
        /// </summary>
        public int Index { get => index; set => index = value; }

        /// <summary>
        /// 비활성화 여부.
        /// </summary>
        public bool IsDisabled { get => isDisabled; set => isDisabled = value; }

        /// <summary>
        /// 그룹 여부.
        /// </summary>
        public bool IsGroup { get => isGroup; set => isGroup = value; }

        /// <summary>
        /// 숨김 여부.
        /// </summary>
        public bool IsHidden { get => isHidden; set => isHidden = value; }

        /// <summary>
        /// 읽기 전용 여부.
        /// </summary>
        public bool IsReadOnly { get => isReadOnly; set => isReadOnly = value; }

        /// <summary>
        /// 유효성 플래그.
        /// </summary>
        public bool IsValid { get => isValid; set => isValid = value; }

        /// <summary>
        /// 현재 값이 기본값과 동일한지 여부.
        /// </summary>
        public bool IsValueEqualToDefault
        {
            get
            {
                // Numeric types compare after CastToDouble. For Real32 both sides are rounded to
                // Decimals first, so with Decimals "2", a value of 1.234 and a default of "1.23"
                // both become 1.23 and compare equal.
                if (ValueType != SafetyParameterType.Enumerated)
                    return ValueAsDouble == DefaultAsDouble;

                // Treats null, empty and whitespace-only as the same "unset" state on both sides,
                // so a null Default and an empty Value count as equal.
                if (string.IsNullOrWhiteSpace(Value) && string.IsNullOrWhiteSpace(Default))
                    return true;

                // For enumerated values "ON" and "on" compare equal; no lookup in ValueNameList
                // takes place.
                return string.Equals(Default, Value, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// 최대값(문자열).
        /// </summary>
        public string Max { get => max; set => max = value; }

        /// <summary>
        /// 최대값(double, <see cref="Max"/> 기반).
        /// </summary>
        public double MaxAsDouble
        {
            get
            {
                // Returns NaN when Max does not parse for the current ValueType, and 0 for a
                // ValueType none of GetAsDouble's branches cover.
                return GetAsDouble(Max);
            }
        }

        /// <summary>
        /// 최소값(문자열).
        /// </summary>
        public string Min { get => min; set => min = value; }

        /// <summary>
        /// 최소값(double, <see cref="Min"/> 기반).
        /// </summary>
        public double MinAsDouble
        {
            get
            {
                // Same rules as MaxAsDouble: NaN on a parse failure, for example "40000" for Int16
                // since it exceeds 32767.
                return GetAsDouble(Min);
            }
        }

        /// <summary>
        /// 파라미터 이름.
        /// </summary>
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// 이전 값.
        /// </summary>
        public string previousValue { get => previousValueBuf; set => previousValueBuf = value; }

        /// <summary>
        /// 원시 값(4바이트 값 비트로 표현).
        /// </summary>
        public uint RawValue { get => rawValue; set => rawValue = value; }

        /// <summary>
        /// 적용 대상.
        /// </summary>
        public SafetyParameterTarget Target { get => target; set => target = value; }

        /// <summary>
        /// 단위(문자열).
        /// </summary>
        public string Unit { get => unit; set => unit = value; }

        /// <summary>
        /// 단위(원시 바이트 값).
        /// </summary>
        public byte UnitRaw { get => unitRaw; set => unitRaw = value; }

        /// <summary>
        /// 현재 값을 문자열로 보관/설정(열거형은 특수 처리).
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // Records the old string before any validation, so previousValue changes even when
                // the new string is rejected below.
                previousValue = this.value;

                // Keeps the old string so a failed numeric parse can restore it.
                var buf = this.value;
                this.value = value;

                // Enumerated values always keep the new string; only ValueAsObject depends on
                // finding a match in the list.
                if (ValueType == SafetyParameterType.Enumerated)
                {
                    // The lookup runs only for strings that parse as an unsigned number. "3" is
                    // looked up, while "Off" is stored as the string and leaves ValueAsObject
                    // unchanged.
                    if (uint.TryParse(value, NumberStyles.Float, numberFormat, out _))
                    {
                        // Compares item names, not item values, against the string. For example,
                        // an item named "3" with value 3 sets ValueAsObject to 3; WriteToXml fills
                        // blank item names with their numeric value, which is what makes this
                        // match.
                        for (var i = 0; i < ValueNameList.Count; i++)
                        {
                            if (ValueNameList[i].Name == value)
                            {
                                ValueAsObject = ValueNameList[i].Value;
                                return;
                            }
                        }
                    }
                    return;
                }

                // Returns a typed object, or null when the string does not parse for ValueType. A
                // ValueType outside the handled branches throws here.
                var parsedValue = ArrangeRawToValue(value);

                if (parsedValue == null)
                {
                    // Rolls back a string that does not parse, so Value and ValueAsObject stay
                    // consistent. For an Int16 parameter, "abc" or "70000" leaves both unchanged.
                    this.value = buf;
                    return;
                }

                // Only the typed object changes here; the string has already been stored above.
                ValueAsObject = parsedValue;
            }
        }

        /// <summary>
        /// 현재 값을 double로 반환.
        /// </summary>
        public double ValueAsDouble
        {
            get
            {
                // Conversion follows ValueType, so a Real32 value is rounded to Decimals. A null
                // object yields 0 through Convert.
                return CastToDouble(ValueAsObject);
            }
        }

        /// <summary>
        /// 현재 값을 기본 타입(object)으로 보관.
        /// </summary>
        public object ValueAsObject
        {
            get
            {
                return valueAsObject;
            }
            set
            {
                valueAsObject = value;
            }
        }

        /// <summary>
        /// 이름-값 매핑 목록(열거형 항목).
        /// </summary>
        public List<ParameterItem> ValueNameList { get => valueNameList; set => valueNameList = value; }

        /// <summary>
        /// 값 타입(정수/실수/열거형 등).
        /// </summary>
        public SafetyParameterType ValueType { get => valueType; set => valueType = value; }
        #endregion


        #region Methods
        /// <summary>
        /// 대상 파라미터를 <see cref="XmlReader"/>에서 역직렬화.
        /// </summary>
        public bool ReadFromXml(XmlReader reader)
        {
            // Items accumulate across ParameterItem end tags, so the list is emptied first to
            // avoid doubling entries when the same instance is read again.
            ValueNameList.Clear();

            try
            {
                // Positions the reader on the first content node; the loop then reads the
                // parameter's children until the closing SafetyParameter tag.
                reader.MoveToContent();

                string xmlReaderValue = "";
                int xmlReaderValueInt = 0;
                string itemName = "";
                string xmlNodeName;
                XmlNodeType nType;
                ParameterItem pi;

                // The reader uses a simple state machine: text is buffered, any other non-end node
                // clears the buffer, and each end tag assigns the buffered text to the property
                // named by that tag.
                while (reader.Read())
                {
                    nType = reader.NodeType;

                    // Keeps the most recent text so the matching end tag can consume it.
                    if (nType == XmlNodeType.Text)
                    {
                        xmlReaderValue = reader.Value;
                        continue;
                    }

                    // Start tags and whitespace nodes reset the buffer, so an empty element such
                    // as <Unit></Unit> yields "". A self-closing element produces no end tag, so
                    // it assigns nothing.
                    if (nType != XmlNodeType.EndElement)
                    {
                        xmlReaderValue = "";
                        continue;
                    }

                    // Dispatches on the name of the element that just closed; element names not
                    // listed here are ignored.
                    xmlNodeName = reader.Name;
                    switch (xmlNodeName)
                    {
                        // Relies on INT32C and ItemName closing inside the item before this end
                        // tag. Both buffers persist across items, so an item missing one of them
                        // reuses the previous item's value.
                        case "ParameterItem":
                            pi = new ParameterItem();
                            pi.Name = itemName;
                            pi.Value = xmlReaderValueInt;
                            ValueNameList.Add(pi);
                            break;
                        case "Max":
                            Max = xmlReaderValue;
                            break;
                        case "Min":
                            Min = xmlReaderValue;
                            break;
                        // Converts according to ValueType, which the writer emits earlier in the
                        // element order. If ValueType has not been read yet, the conversion uses
                        // whatever ValueType currently holds.
                        case "ValueAsObject":
                            switch (ValueType)
                            {
                                case SafetyParameterType.PackedBoolean:
                                    ValueAsObject = Convert.ToInt32(xmlReaderValue);
                                    break;
                                case SafetyParameterType.Int32:
                                    ValueAsObject = Convert.ToInt32(xmlReaderValue);
                                    break;
                                case SafetyParameterType.UInt16:
                                    ValueAsObject = Convert.ToUInt16(xmlReaderValue);
                                    break;
                                case SafetyParameterType.Int16:
                                    ValueAsObject = Convert.ToInt16(xmlReaderValue);
                                    break;
                                case SafetyParameterType.UInt32:
                                    ValueAsObject = Convert.ToUInt32(xmlReaderValue);
                                    break;
                                case SafetyParameterType.Real32:
                                    // Accepts a comma decimal separator by turning "1,5" into
                                    // "1.5" before the en-US parse in the Value setter. That path
                                    // also overwrites the Value string and previousValue.
                                    xmlReaderValue = xmlReaderValue.Replace(',', '.');
                                    Value = xmlReaderValue;
                                    break;
                                case SafetyParameterType.Enumerated:
                                    ValueAsObject = Convert.ToUInt32(xmlReaderValue);
                                    break;
                            }
                            break;
                        case "Value":
                            // Writes the field directly, bypassing the setter, because ValueType
                            // and the item list have not been read yet when Value arrives first.
                            value = xmlReaderValue;
                            break;
                        // Buffers the numeric item value until the enclosing ParameterItem closes.
                        case "INT32C":
                            xmlReaderValueInt = Convert.ToInt32(xmlReaderValue);
                            break;
                        case "ItemName":
                            itemName = xmlReaderValue;
                            break;
                        case "DisplayFormatRaw":
                            DisplayFormatRaw = Convert.ToByte(xmlReaderValue);
                            break;
                        case "RawValue":
                            RawValue = Convert.ToUInt32(xmlReaderValue);
                            break;
                        case "IsValid":
                            IsValid = Convert.ToBoolean(xmlReaderValue);
                            break;
                        case "DisplayFormat":
                            DisplayFormat = xmlReaderValue;
                            break;
                        case "ValueType":
                            ValueType = (SafetyParameterType)Convert.ToUInt32(xmlReaderValue);
                            break;
                        case "Decimals":
                            Decimals = xmlReaderValue;
                            break;
                        case "Target":
                            Target = (SafetyParameterTarget)Convert.ToUInt32(xmlReaderValue);
                            break;
                        case "IsHidden":
                            IsHidden = Convert.ToBoolean(xmlReaderValue);
                            break;
                        case "IsGroup":
                            IsGroup = Convert.ToBoolean(xmlReaderValue);
                            break;
                        case "IsReadOnly":
                            IsReadOnly = Convert.ToBoolean(xmlReaderValue);
                            break;
                        // The element named Int32 carries the Group number, matching the name
                        // WriteToXml uses.
                        case "Int32":
                            Group = Convert.ToInt32(xmlReaderValue);
                            break;
                        case "Default":
                            Default = xmlReaderValue;
                            break;
                        case "Unit":
                            Unit = xmlReaderValue;
                            break;
                        case "UnitRaw":
                            UnitRaw = Convert.ToByte(xmlReaderValue);
                            break;
                        case "Name":
                            Name = xmlReaderValue;
                            break;
                        case "Index":
                            Index = Convert.ToInt32(xmlReaderValue);
                            break;
                        // Closing the parameter element ends the read successfully; the reader is
                        // left just past that end tag.
                        case "SafetyParameter":
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any conversion or reader exception is logged and turned into a false result.
                // Properties assigned before the failure keep their new values.
                Logger.Instance.Error($"[{nameof(ReadFromXml)}] {ex.Message}");
            }

            // Also reached when the input ends without a closing SafetyParameter tag.
            return false;
        }

        /// <summary>
        /// 표시용 문자열(그룹-인덱스 형태) 반환.
        /// </summary>
        public override string ToString()
        {
            return $"[{Group.ToString()}] {Index.ToString()}";
        }

        /// <summary>
        /// 대상 파라미터를 <see cref="XmlWriter"/>로 직렬화.
        /// </summary>
        public void WriteToXml(XmlWriter writer)
        {
            // For a parameter with named items and no string value, the setter runs with the raw
            // number. For Enumerated it may also set ValueAsObject through the name lookup.
            if (ValueNameList.Count > 0 && string.IsNullOrEmpty(Value))
            {
                Value = RawValue.ToString();
            }

            // Element order matters to ReadFromXml: Value comes first, and ValueType is written
            // before ValueAsObject so the reader knows how to convert it.
            writer.WriteStartElement("SafetyParameter");
            writer.WriteElementString("Value", Value);

            // A wrapper element holds the items; the reader ignores its name and reacts only to
            // the ParameterItem, INT32C and ItemName end tags inside it.
            writer.WriteStartElement("整数にほぼ同じ");

            foreach (var item in ValueNameList)
            {
                writer.WriteStartElement("ParameterItem");
                writer.WriteElementString("INT32C", Convert.ToString(item.Value));
                // Blank item names are replaced in place with the numeric value, so this changes
                // the items in ValueNameList, not just the output.
                if (string.IsNullOrEmpty(item.Name))
                {
                    item.Name = item.Value.ToString();
                }
                writer.WriteElementString("ItemName", item.Name);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            // Enums are written as unsigned numbers, which ReadFromXml casts back with
            // Convert.ToUInt32.
            writer.WriteElementString("ValueType", Convert.ToString(Convert.ToUInt32(ValueType)));
            writer.WriteElementString("Int32", Convert.ToString(Group));
            writer.WriteElementString("Index", Convert.ToString(Index));
            writer.WriteElementString("Unit", Unit);
            writer.WriteElementString("UnitRaw", Convert.ToString(UnitRaw));
            writer.WriteElementString("Default", Default);
            // Max and Min are already strings, so they are written exactly as stored.
            writer.WriteElementString("Max", Convert.ToString(Max, NumberFormatInfo.InvariantInfo));
            writer.WriteElementString("Min", Convert.ToString(Min, NumberFormatInfo.InvariantInfo));
            writer.WriteElementString("Decimals", Decimals);
            writer.WriteElementString("Name", Name);
            // Invariant formatting writes Real32 values with '.', which matches the en-US parsing
            // used on read.
            writer.WriteElementString("ValueAsObject", Convert.ToString(ValueAsObject, NumberFormatInfo.InvariantInfo));
            writer.WriteElementString("RawValue", Convert.ToString(RawValue));
            // Booleans are written as "True" or "False", which Convert.ToBoolean accepts on read.
            writer.WriteElementString("IsValid", Convert.ToString(IsValid));
            writer.WriteElementString("DisplayFormat", DisplayFormat);
            writer.WriteElementString("DisplayFormatRaw", Convert.ToString(DisplayFormatRaw));
            writer.WriteElementString("IsReadOnly", Convert.ToString(IsReadOnly));
            writer.WriteElementString("IsHidden", Convert.ToString(IsHidden));
            writer.WriteElementString("Target", Convert.ToString(Convert.ToUInt32(Target)));
            writer.WriteElementString("IsGroup", Convert.ToString(IsGroup));

            writer.WriteEndElement();
        }

        /// <summary>
        /// 값타입 기준 숫자 캐스팅(Int16/UInt16/실수 등).
        /// </summary>
        private double CastToDouble(object a)
        {
            switch (ValueType)
            {
                case SafetyParameterType.Enumerated: return (double)Convert.ToInt64(a);
                case SafetyParameterType.Int16: return (double)Convert.ToInt16(a);
                case SafetyParameterType.Int32: return (double)Convert.ToInt32(a);
                case SafetyParameterType.UInt16: return (double)Convert.ToUInt16(a);
                case SafetyParameterType.UInt32: return (double)Convert.ToUInt32(a);
                case SafetyParameterType.Real32:
                    // Decimals is parsed each time; a null string converts to 0 digits, so 1.2345
                    // with Decimals "2" gives 1.23 and with null gives 1. Math.Round accepts only
                    // 0 to 15 digits.
                    return Math.Round(Convert.ToDouble(a), Convert.ToInt32(Decimals));
                case SafetyParameterType.PackedBoolean:
                    return (double)Convert.ToUInt32(a);
            }

            // A ValueType that none of the cases match converts to 0.
            return 0;
        }

        /// <summary>
        /// 문자열을 타입에 맞춰 double로 변환
        /// </summary>
        private double GetAsDouble(string value)
        {
            // Each branch parses with the range of its type, so an out-of-range or malformed
            // string falls through to NaN rather than clamping.
            if (ValueType == SafetyParameterType.Int16)
            {
                if (short.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return (double)val;
            }
            else if (ValueType == SafetyParameterType.Real32)
            {
                if (float.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return (double)val;
            }
            else if (ValueType == SafetyParameterType.UInt32 
                || ValueType == SafetyParameterType.PackedBoolean)
            {
                if (uint.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return (double)val;
            }
            else if (ValueType == SafetyParameterType.Enumerated || ValueType == SafetyParameterType.Int32)
            {
                if (int.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return (double)val;
            }
            else if (ValueType == SafetyParameterType.UInt16)
            {
                if (ushort.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return (double)val;
            }
            else
            {
                // A ValueType not handled here returns 0 rather than NaN, which makes it
                // indistinguishable from a real zero bound.
                return 0;
            }

            // Reached only when the branch's TryParse failed, so NaN marks an unparsable bound.
            return double.NaN;
        }

        /// <summary>
        /// 문자열을 타입에 맞춰 원시값 객체로 변환
        /// </summary>
        private object ArrangeRawToValue(string value)
        {
            // Boxes the parsed number in its exact type (short, float, uint, int or ushort), and
            // that object becomes ValueAsObject. Enumerated is not handled here and reaches the
            // throw.
            if (ValueType == SafetyParameterType.Int16)
            {
                if (short.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return val;
            }
            else if (ValueType == SafetyParameterType.Real32)
            {
                if (float.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return val;
            }
            else if (ValueType == SafetyParameterType.UInt32
                || ValueType == SafetyParameterType.PackedBoolean)
            {
                if (uint.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return val;
            }
            else if (ValueType == SafetyParameterType.Int32)
            {
                if (int.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return val;
            }
            else if (ValueType == SafetyParameterType.UInt16)
            {
                if (ushort.TryParse(value, NumberStyles.Float, numberFormat, out var val)) return val;
            }
            else
            {
                // Throws for Enumerated and any other ValueType without a branch. The Value setter
                // avoids this for Enumerated, but DefaultAsDouble does not.
                throw new Exception("호출 불가한 도달");
            }

            // Null signals a parse failure to the Value setter, which then restores the previous
            // string.
            return null;
        }
        #endregion
    }
}
