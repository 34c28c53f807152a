/*
 * Builds and parses a scaling element whose record holds a display gain, a parameter count and a
 * list of 16-bit parameter indices. Either the parameterized constructor or DeSerialize sets the
 * fields and Size, allocates Data as Size/2 32-bit words, then calls FillData. FillData packs the
 * fields into Data and rebuilds the display text. Size counts 16-bit halves, so Data must be sized
 * from the final Size before FillData runs.
 */
using System;
using System.IO;

namespace UffTool.Elements
{
    public class CScaleGenInt: ElemHeader
    {
        public CScaleGenInt()
        {
            Type = UffSections.eElementType.CScaleGenInt;
            // Six halves cover the three fixed words: type with size, display gain, and parameter
            // count.
            Size = 6;
        }

        public CScaleGenInt(ushort dispTypeUnit, ushort parAmount, ushort[] parIdx) : this()
        {
            DispTypeUnit = dispTypeUnit;
            ParAmount = parAmount;
            ParIdx = parIdx;
            // Pads an odd count up to even so the indices fill whole 32-bit words; for example, 3
            // indices give Size 6 + 4 = 10 and five Data words.
            Size += (ushort)(parAmount + parAmount % 2);
            Data = new uint[Size / 2];
            FillData();
        }

        string m_Str;
        //коэффиц усиления дисплей->внутренний
        ushort m_wDispTypeUnit;
        //Кол-во параметров
        ushort m_wPar;
        // Массив индексов параметров
        ushort[] m_aParIdx;

        //коэффиц усиления дисплей
        public ushort DispTypeUnit { get { return m_wDispTypeUnit; } set { m_wDispTypeUnit = value; } }

        //Кол-во параметров
        public ushort ParAmount { get { return m_wPar; } set { m_wPar = value; } }
        // Массив индексов параметров
        public ushort[] ParIdx { get { return m_aParIdx; } set { m_aParIdx = value; } }

        protected virtual void FillData()
        {
            int i = 0;
            uint u;
            ushort[] idx;

            // First word: element type in the low half, Size in the high half.
            u = (uint)this.Type;
            u = (u) | (uint)(this.Size << (16));

            Data[i++] = u;

            //основная шапка отличается наличием m_wDispTypeUnit
            u = 0;
            // The low half stays zero and the display gain goes in the high half.
            u = (u) | (uint)(this.DispTypeUnit << (16));

            Data[i++] = u;

            u = this.ParAmount;
            Data[i++] = u;

            idx = Make16BitTblEven(this.ParIdx);

            int j = 0;
            // Writes Length/2 pairs, lower-indexed entry in the low half, so only an even-length
            // table is written in full.
            for (int k = 0; k < idx.Length / 2; k++)
            {
                u = idx[j++];
                u = (u) | (uint)(idx[j++] << (16));
                Data[i++] = u;
            }

            this.FormNodeInfo();
        }
        public override void DeSerialize(System.IO.BinaryReader r)
        {
            int i;

            r.ReadUInt16(); // заголовок поля (кол-во параметров, размер Int32)
            this.DispTypeUnit = r.ReadUInt16();
            this.ParAmount = r.ReadUInt16();
            r.ReadUInt16();

            this.ParIdx = new ushort[this.ParAmount];

            for (i = 0; i < this.ParAmount; i++)
            {
                this.ParIdx[i] = r.ReadUInt16();
            }

            // An odd count leaves one padding half before the next element, and Size grows by one
            // so it stays even, matching the constructor's rounding.
            if ((this.ParAmount % 2) == 1)
            {
                r.ReadUInt16();//выравнивание до 4 байт
                Size++;
            }

            // Размер записи увеличиваем на размер переменных
            this.Size += this.ParAmount;
            // Size still holds the six fixed halves from the parameterless constructor, now plus
            // the indices and any padding, so Data has room for every word FillData writes.
            this.Data = new uint[(this.Size / 2)];

            this.FillData();
        }
        void FormNodeInfo()
        {
            ushort par = 0;
            ushort[] idx;
            int i;

            // Rebuilds the NodeInfo text on every FillData: a header line with DispTypeUnit, then
            // one line per index split by GetGroup and GetParIndex.
            this.m_Str = "Кол-во параметров: " + this.DispTypeUnit;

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
            get { return "Шкалирование, " + m_wPar + " параметров"; }
        }
        public override string NodeInfo
        {
            get
            {
                return this.m_Str;
            }
        }

    }
}
