/*
 * Stores the raw bytes that follow the structured sections, and can optionally pass them through
 * deflate. On writing, Serialize writes the base header with no client data, then the Payload
 * bytes, then zero padding up to a multiple of four. Payload recompresses the stored bytes on
 * every read when Compress is set. On reading, DeSerialize takes the base header and then every
 * remaining byte of the stream, and inflates them unless mFinished is set. Deflater and Inflater
 * both feed their output through DataAvailable into the same scratch buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;
using UffTool.ZLib;

namespace UffTool.UffSections
{
    public partial class UffEndAndNonUffData : UFFBase
    {
        /// <summary>
        /// With compress set, finished makes DeSerialize keep the bytes exactly as read instead of
        /// inflating them.
        /// </summary>
        public UffEndAndNonUffData(bool compress, bool finished = false)
        {
            sectionType = eUFFSectionType.UFFSEC_UFFEND_AND_GET_NONUFFDATA_FILEPOINTER;
            Compress = compress;
            mFinished = finished;
        }

        #region Members

        private bool mFinished = false;
        /// <summary>
        /// Always the uncompressed bytes; NodeInfo and UncompressedPayload read it directly.
        /// </summary>
        private List<byte> mPayload;
        /// <summary>
        /// Scratch buffer that DataAvailable fills; it holds deflated output when written through
        /// Payload and inflated output during DeSerialize.
        /// </summary>
        private List<byte> mCompressedPayload;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataAvailable(byte[] data, int startIndex, int count)
        {
            // Payload and DeSerialize create a fresh buffer before attaching this handler, so each
            // run starts empty.
            if (mCompressedPayload == null)
                throw new Exception("Output buffer is not initialized.");

            for (int i = startIndex; i < startIndex + count; ++i)
                mCompressedPayload.Add(data[i]);
        }
        #endregion

        #region Properties

        private bool mIsCompressed = false;
        public bool IsCompressed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mIsCompressed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { mIsCompressed = value; }
        }

        private bool mCompress = false;
        public bool Compress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mCompress; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mCompress = value; }
        }

        public List<byte> Payload
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!Compress)
                    return mPayload;

                // Each access builds a new list and compresses again, so Serialize, FileLength and
                // NonUffDataLANSARA each pay for a full compression.
                mCompressedPayload = new List<byte>();
                Deflater deflater = new Deflater(CompressLevel.Default);
                deflater.DataAvailable += new DataAvailableHandler(DataAvailable);

                deflater.Add(mPayload.ToArray());
                deflater.Finish();
                // Returned only after Finish, so any output the deflater emits on finishing is
                // included.
                return mCompressedPayload;
            }
        }

        public List<byte> UncompressedPayload
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mPayload; }
        }
        #endregion

        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        // This is only called when creating a UFF file (to save to disk)
        public UffEndAndNonUffData(List<byte> payloadData, bool compress = false) : this(compress)
        {
            // IsCompressed is set only by this constructor; the other one leaves it false.
            IsCompressed = compress;
            mPayload = new List<byte>(payloadData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(BinaryWriter writer)
        {
            // An empty array means the base header carries no client words ahead of the payload.
            ClientData = new uint[0];
            base.Serialize(writer);
            writer.Write(Payload.ToArray());
            // Pads with zeros to a four-byte boundary: a 10-byte payload gets i = 0 and 1, so two
            // zeros are written for 12 bytes in total; a 12-byte payload gets none.
            for (int i = 0; (Payload.Count + i) % 4 != 0; ++i)
                writer.Write((byte)0);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The byte count as written, which is the compressed size when Compress is set; padding is
        /// not counted.
        /// </summary>
        public uint FileLength { get { return (uint)Payload.Count; } }

        public uint NonUffDataLANSARA
        {
            get 
            {
                // Checksums the same bytes Serialize writes, before padding.
                return new Lansara16().ComputeChecksum(Payload.ToArray());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader reader)
        {
            ClientData = null;
            base.DeSerialize(reader);

            List<byte> plData = new List<byte>();

            // Reads until ReadByte throws at end of stream, so this section consumes the rest of
            // the stream, including any trailing padding.
            while (true)
            {
                try { plData.Add(reader.ReadByte()); } catch { break; }
            }

            if (Compress)
            {
                if (mFinished)
                {
                    mPayload = plData;
                }
                else
                {
                    mCompressedPayload = new List<byte>();
                    Inflater inflater = new Inflater();
                    inflater.DataAvailable += new DataAvailableHandler(DataAvailable);
                    inflater.Add(plData.ToArray());
                    inflater.Finish();
                    // Copied so that mPayload does not share the scratch list.
                    mPayload = new List<byte>(mCompressedPayload.ToArray());
                }
                return;
            }

            mPayload = plData;
        }

        public override string NodeName => sectionType.ToString() + Environment.NewLine;

        public override string NodeInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine(".WH{Payload [" + mPayload.Count + "]}");
                sb.AppendLine(".WH{Hex}");

                for (int i = 0; i < mPayload.Count; ++i)
                {
                    // The hex dump stops at 128 bytes, with 16 per line: a 200-byte payload shows
                    // 8 lines followed by "...".
                    if (i >= 128)
                        break;

                    if (i > 0 && i % 16 == 0)
                        sb.AppendLine();

                    sb.Append(mPayload[i].ToString("x2") + " ");
                }

                if (mPayload.Count > 128)
                {
                    sb.AppendLine();
                    sb.AppendLine("...");
                }

                sb.AppendLine();
                sb.AppendLine(".WH{Text}");
                // The text view decodes the whole payload as UTF-8, without the 128-byte cap.
                sb.AppendLine(Encoding.UTF8.GetString(mPayload.ToArray()));

                return sb.ToString();

            }
        }
        #endregion
    }
}
