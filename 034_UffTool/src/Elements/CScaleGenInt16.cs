/*
 * Variant of the scaling element in which the parameter count shares a 32-bit word with the first
 * index, so its fixed part is one half shorter. It reuses the base fields and the same sequence of
 * constructing or deserializing and then calling FillData. It keeps its own text buffer and text
 * builder because the base builder is private and writes only the base buffer.
 */
using System;
using System.IO;

namespace UffTool.Elements
{
    public class CScaleGenInt16 : CScaleGenInt
    {
        public CScaleGenInt16()
        {
            Type = UffSections.eElementType.CScaleGenInt16;
            // The base parameterless constructor runs first and sets the base type and a size of
            // six, and these lines replace both.
            Size = 5;
        }

        public CScaleGenInt16(ushort dispTypeUnit, ushort parAmount, ushort[] parIdx) : this()
        {
            DispTypeUnit = dispTypeUnit;
            ParAmount = parAmount;
            ParIdx = parIdx;
            // Rounds the count up to odd so that the count plus the indices fill whole words; for
            // example, 2 indices give Size 5 + 3 = 8 and four Data words.
            Size += (ushort)(parAmount + 1 - parAmount % 2);
            Data = new uint[Size / 2];
            FillData();
        }

        string m_Str;

        protected override void FillData()
        {
            int i = 0;
            uint u;
            uint hh;
            ushort[] idx;

            u = (uint)this.Type;
            u = (u) | (uint)(this.Size << (16));

            Data[i++] = u;

            u = 0;
            u = (u) | (uint)(DispTypeUnit << (16));

            Data[i++] = u;

            idx = Make16BitTblUnEven(this.ParIdx);

            u = this.ParAmount;
            // Third word: count in the low half, first table entry in the high half; the remaining
            // entries are packed in pairs starting from entry one.
            u = (u) | (uint)(idx[0] << (16));

            Data[i++] = u;

            int j = 1;
            for (int k = 0; k < (idx.Length - 1) / 2; k++)
            {
                hh = idx[j++];
                hh |= (uint)idx[j++] << (16);
                Data[i++] = hh;
            }

            FormNodeInfo();
        }

        public override void DeSerialize(System.IO.BinaryReader r)
        {
            int i;

            r.ReadUInt16(); // заголовок поля (кол-во параметров, размер Int32)
            this.DispTypeUnit = r.ReadUInt16();
            this.ParAmount = r.ReadUInt16();

            this.ParIdx = new ushort[this.ParAmount];

            for (i = 0; i < this.ParAmount; i++)
            {
                this.ParIdx[i] = r.ReadUInt16();
            }

            // The count and the indices together take ParAmount + 1 halves, so an even count needs
            // one padding half.
            if ((this.ParAmount % 2) == 0)
            {
                r.ReadUInt16();//выравнивание до 4 байт
                Size++;
            }

            // Размер записи увеличиваем на размер переменных
            this.Size += this.ParAmount;
            this.Data = new uint[(this.Size / 2)];

            this.FillData();
        }
        void FormNodeInfo()
        {
            ushort par = 0;
            ushort[] idx;
            int i;

            this.m_Str = "Кол-во параметров: " + DispTypeUnit;

            if (this.ParAmount > 0)
            {
                this.m_Str += Environment.NewLine + "";

                idx = this.ParIdx;

                for (i = 0; i < idx.Length; i++)
                {
                    par = idx[i];
                    this.m_Str += Environment.NewLine + "Зап " + GetGroup(par) + ", Проп " + GetParIndex(par) + "";
                }
            }
        }

        public override string NodeName
        {
            get { return "Шкалирование, " + ParAmount + " параметров"; }
        }
        public override string NodeInfo
        {
            get
            {
                // Returns this class's own buffer, which its FormNodeInfo fills from FillData, not
                // the base buffer.
                return m_Str;
            }
        }
    }
}
