using System;

namespace Core.Lib.BaseClass
{
    /// <summary>
    /// ACSM1 드라이브의 값 포인터 클래스
    /// </summary>
    public class ValuePointerACSM1 : BitPointer
    {
        public ValuePointerACSM1()
        {
        }

        public ValuePointerACSM1(uint value)
        {
            Value = value;
            // The top two bits select the kind: 1 means ParameterPointer, 2 means Undefined; 0 and 3 leave
            // PointerType as the base class sets it.
            uint bitType = (value & 0xC0000000u) >> 30;
            switch (bitType)
            {
                case 1:
                    // Value
                    base.PointerType = BitPointerType.ParameterPointer;
                    break;

                case 2:
                    base.PointerType = BitPointerType.Undefined;
                    break;
            }
        }

        /// <summary>
        ///ACSM1 Drive에서 Bit에 대해서 Value로 구현 되어 있기 때문에 
        ///Bit에 대한 행동이 필요하지 않음으로 BitIndex는 
        ///0을 반환하고, set으로 값을 전달할 일이 없음으로 비어있음. 
        ///따라서, Bit 계산 등에 사용되지 않음 
        /// 2022.05.25 BitPointerType.Bit을 사용하지 않는 것으로 재수정
        /// </summary>
        public override int BitIndex
        {
            get
            {
                return 0;
            }
            // Writes are discarded, so reading back always gives 0.
            set
            {
            }
        }

        /// <summary>
        /// ACSM1 Drive의 Parameter는 모두 Value 단위로 제어하고,
        /// Value중 Bit를 제어하기 위한 PointerType이 BitPointerType.ParameterPointer로 기술 되지 않기 때문에 
        /// BooleanValue도 사용하지 않음으로 false 반환
        /// </summary>
        public override bool BooleanValue
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ValuePointer의 bit 8~15에 GroupIndex 지정(0x00~0xFF)
        /// </summary>
        public override int GroupIndex
        {
            get
            {
                // Example: 0x40000C07 gives group 12.
                return ((int)(Value) & 0x0000FF00) >> 8;
            }
            set
            {
                // Only the low 8 bits of the new group are kept and all other bits stay as they
                // were, so 0x1FF stores 0xFF.
                Value = (Value & ~0x0000FF00u) | (uint)((value << 8) & 0x0000FF00);
            }
        }

        /// <summary>
        /// ValuePointer의 bit 0~7에 ParameterIndex 지정(0x00~0xFF)
        /// </summary>
        public override int ParameterIndex
        {
            get
            {
                return (int)(Value) & 0x000000FF;
            }
            set
            {
                // Only the low 8 bits are kept and bits 8 and up stay untouched, so 300 stores 44.
                Value = (Value & ~0x000000FFu) | (uint)(value & 0x000000FF);
            }
        }

        public override void SetBitPointerValue(int groupIndex, int parameterIndex, int bitNumber)
        {
            uint group = (uint)((groupIndex << 8) & 0x0000FF00);
            uint parameter = (uint)(parameterIndex & 0x000000FF);
            // Bit 30 marks the pointer as a ParameterPointer kind; bitNumber is ignored. Example: group 3,
            // parameter 5 gives 0x40000305.
            Value = 0x40000000u | group | parameter;
            this.PointerType = BitPointerType.ParameterPointer;
        }

        public override void SetParameterBooleanValue(bool booleanValue)
        {
        }

        public override string ToString()
        {
            string result;
            // Prints in decimal as "group:parameter", for example "12:7"; any kind other than
            // ParameterPointer or Undefined prints an empty string.
            if (base.PointerType == BitPointerType.ParameterPointer)
            {
                result = string.Format("{0}:{1}", this.GroupIndex, this.ParameterIndex);
            }
            else if (base.PointerType == BitPointerType.Undefined)
            {
                result = "Pointer Type is not specified";
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }
    }
}
