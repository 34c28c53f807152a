/*
 * Models a list element made of two 16-bit arrays, the values and the parameter indices, and packs
 * both into 32-bit words in Data. The constructor with arguments and DeSerialize first set the
 * counts, arrays and Size, and then size Data before calling OnSerialize. OnSerialize writes a
 * header word and a count word, then the packed pairs, and then rebuilds the text returned by
 * NodeInfo. Size is counted in 16-bit units.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UffTool.Elements
{
    /// <summary>
    /// elem_list_short
    /// </summary>
    public class List16 : ElemHeader
    {
        public List16()
        {
            Type = UffSections.eElementType.List16;
            // Four 16-bit units are the two leading words that OnSerialize writes: type/size and
            // the two counts.
            Size = 4;
        }

        public List16(ushort valueAmount, ushort parameterAmount, ushort[] values, ushort[] parIdx) : this()
        {
            ValueAmount = valueAmount;
            ParameterAmount = parameterAmount;
            Values = values;
            ParIdx = parIdx;
            // The payload is padded to an even count. For 3 values and 2 indices that is 5+1=6, so
            // Size is 10 and Data gets 5 words.
            Size += (ushort)(valueAmount + parameterAmount + (valueAmount + parameterAmount) % 2);
            Data = new uint[Size / 2];
            OnSerialize();
        }

        /// <summary>
        /// Cached text for NodeInfo, built by PrintParIdx; it stays null until OnSerialize has run.
        /// </summary>
        string info;
        ushort valueAmount;
        ushort parameterAmount;
        ushort[] values;
        ushort[] parIdx;

        /// <summary>
        /// Количество значений элемента
        /// </summary>
        public ushort ValueAmount
        {
            get { return valueAmount; }
            set { valueAmount = value; }
        }

        /// <summary>
        /// Количество индексов описаний для значений
        /// </summary>
        public ushort ParameterAmount
        {
            get { return parameterAmount; }
            set { parameterAmount = value; }
        }

        /// <summary>
        /// Значения элемента 
        /// </summary>
        public ushort[] Values
        {
            get { return values; }
            set { values = value; }
        }

        /// <summary>
        /// Индексы описаний для значений
        /// </summary>
        public ushort[] ParIdx
        {
            get { return parIdx; }
            set { parIdx = value; }
        }

        #region Функции

        void OnSerialize()
        {
            int j = 0;
            uint parInfo = 0;

            //указатель на тип
            parInfo = (uint)Type;

            // Type goes in the low half and Size in the high half of the first word.
            parInfo |= ((uint)Size) << 16;

            Data[j++] = parInfo;

            //количество значений и количество индексов
            parInfo = ValueAmount;
            parInfo |= ((uint)ParameterAmount) << 16;

            Data[j++] = parInfo;

            //упаковываем значения и индексы попарно
            var info = GetDefSame(Values, ParIdx);

            foreach (uint u in info)
            {
                Data[j++] = u;
            }

            PrintParIdx();
        }

        /// <summary>
        /// Copies a and then b into one buffer padded to an even length with a zero, then packs
        /// each pair with the first item in the low 16 bits. For a={1,2,3} and b={7} the result is
        /// {1|2&lt;&lt;16, 3|7&lt;&lt;16}.
        /// </summary>
        static IEnumerable<uint> GetDefSame(ICollection<ushort> a, ICollection<ushort> b)
        {
            int count = a.Count + b.Count;
            int j = 0, i2 = 0;

            if (count % 2 == 1)
                ++count;

            var temp = new ushort[count];
            var res = new uint[count / 2];

            foreach (ushort s in a)
            {
                temp[j++] = s;
            }
            foreach (ushort s in b)
            {
                temp[j++] = s;
            }

            j = 0;
            for (; j < count / 2; ++j)
            {
                res[j] = temp[i2++];
                res[j] |= ((uint)temp[i2++]) << 16;
            }

            return res;
        }

        /// <summary>
        /// Reads the two counts first, then the arrays; no type/size word is read here. Size grows
        /// from its current value by the number of items read.
        /// </summary>
        public override void DeSerialize(BinaryReader r)
        {
            int i = 0;

            ValueAmount = r.ReadUInt16();
            ParameterAmount = r.ReadUInt16();

            Size += (ushort)(ValueAmount + ParameterAmount);

            Values = new ushort[(int)ValueAmount];
            ParIdx = new ushort[(int)ParameterAmount];

            for (i = 0; i < ValueAmount; ++i)
                Values[i] = r.ReadUInt16();

            for (i = 0; i < ParameterAmount; ++i)
                ParIdx[i] = r.ReadUInt16();

            //последняя группа неполная - пропускаем выравнивание
            if ((ValueAmount + ParameterAmount) % 2 == 1)
            {
                // Discards the padding unit and counts it in Size, which matches the padding the
                // constructor adds.
                r.ReadUInt16();
                ++Size;
            }

            // Rounds up so that an odd Size still fits into whole words.
            Data = new uint[(Size + 1) / 2];

            OnSerialize();
        }

        void PrintParIdx()
        {
            bool b = false;

            // When there are no values, info is not reset, and the index text is appended to
            // whatever it already holds.
            if (ValueAmount > 0)
            {
                b = true;
                this.info = "Values:";

                ushort[] idxs = Values;

                for (int j = 0; j < idxs.Length; ++j)
                {
                    //добавляем к строке значение элемента
                    this.info = this.info + Environment.NewLine + idxs[j];
                }
            }

            // With no indices, only the values section is kept.
            if (ParameterAmount <= 0)
                return;

            //добавляем к строке фразу, что ParIdx [ ...
            if (b)
                this.info = this.info + Environment.NewLine + " ParIdx [ ";
            else
                this.info += " ParIdx [ ";

            ushort[] pars = ParIdx;

            // The loop runs to the array length rather than to ParameterAmount.
            for (int i = 0; i < pars.Length; ++i)
            {
                ushort prevIdx = pars[i];

                // Each index is split by the ElemHeader helpers into a group number and a
                // parameter number.
                this.info = this.info + Environment.NewLine + " ] [ " +
                ElemHeader.GetGroup(prevIdx) + " " +
                ElemHeader.GetParIndex(prevIdx) + " ]";
            }
        }

        public override string NodeInfo
        {
            get
            {
                return info;
            }
        }

        public override string NodeName
        {
            get
            {
                return "Description of column " + ParameterAmount + " values: " + ValueAmount + ", type - FLOAT4";
            }
        }
        #endregion
    }
}
