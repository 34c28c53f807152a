/*
 * Holds a 32-bit application info header. It keeps both the whole value and its low and high
 * 16-bit halves, and recovers the application type from the low half.
 */
#region Using Directives
using System;
using System.Text;
#endregion Using Directives

namespace UffTool.UffSections
{
    public class ApplInfoHeader
    {
        #region Private Fields
        private ushort[] header = new ushort[2];
        private uint appHeader;
        #endregion Private Fields
        #region Public Properties
        public uint HeaderUInt32
        {
            get { return appHeader; }
            private set { appHeader = value; }
        }
        #endregion Public Properties
        #region Constructor Methods
        public ApplInfoHeader(uint header)
        {
            // For 0x00020105, header[0] becomes 0x0105 and header[1] becomes 0x0002.
            this.header[0] = (ushort)header;
            this.header[1] = (ushort)(header >> 16);
            this.HeaderUInt32 = header;
        }

        public ApplInfoHeader(ApplType applicationType)
        {
            // The type is narrowed to a byte and becomes both the low word and the whole value,
            // while header[1] stays 0.
            HeaderUInt32 = this.header[0] = (byte)applicationType;
        }
        #endregion Constructor Methods

        #region Public Methods
        #endregion Public Methods
        #region Private Methods
        #endregion Private Methods
        #region Property
        public ApplType ApplicationType
        {
            get
            {
                // The low word is reinterpreted as a signed short, and the result of
                // Globals.GetBits with 0 and 8 is cast to ApplType.
                byte[] b = BitConverter.GetBytes(header[0]);
                short i16 = BitConverter.ToInt16(b, 0);
                return (ApplType)Globals.GetBits(i16, 0, 8);
            }
        }
        #endregion Property
    }
}
