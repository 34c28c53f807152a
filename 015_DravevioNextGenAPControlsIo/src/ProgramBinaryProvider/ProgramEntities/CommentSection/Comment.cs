using System;
using System.IO;
using System.Linq;
using System.Text;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection
{
    /*
     * Comment structure
     * Type: UInt16
     * Size: UInt16
     * AssocType: UInt16 (set to 3 for block, inputs set to 3, diagramoutputs set to 3, state: 1)
     * Padding: UInt16
     * ExecutionId: UInt32 (Id of block)
     * PinNumber: UInt16: Inputs start with 1 (if padding set number as value, if pin is a diagramoutput then set to 1111 in form: 'f??? where ? equal the id))
     * TextLen: UInt16 (Length of text)
     * Text: char[]
     * Padding: UInt16
     */

    public class Comment
    {
        public ushort Type { get; private set; }
        public ushort Size { get; private set; }
        public ushort AssocType { get; private set; }
        public ushort Padding { get; private set; }
        public uint ExecutionId { get; private set; }
        public ushort PinNumber { get; private set; }
        public ushort TextLen { get; private set; }
        public string Text { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="Comment"/> class.
        /// </summary>
        public Comment()
        {
            // Every comment record starts with Type 7. The other fields stay at their defaults
            // until ProcessData or Parse sets them.
            this.Type = 7;
            this.TextLen = 0;
            this.Text = string.Empty;
        }

        /// <summary>
        /// Processes the comment data.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <exception cref="System.NotSupportedException">Cannot create comment structure without any data.</exception>
        public void ProcessData(BlockContainer block)
        {
            // This overload always throws, so callers must pass an input, a diagram output or a
            // state.
            throw new NotSupportedException("Cannot create comment structure without any data.");
        }

        /// <summary>
        /// Processes the comment data for block container and an input.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="input">The input.</param>
        public void ProcessData(BlockContainer block, InputItem input)
        {
            this.ExecutionId = block.ExecutionId;
            // Input pins count from 1. An input missing from the list gets pin 0.
            this.PinNumber = (ushort)(block.InputItems.IndexOf(input) + 1);
            this.Text = input.CommentText;
            // Text made only of whitespace keeps its content in Text but gets TextLen 0.
            this.TextLen = string.IsNullOrWhiteSpace(this.Text) ? (ushort)0 : (ushort)this.Text.Length;
            this.AssocType = 3;
            this.Padding = 0;
            // Size is set last because it is counted from all the other fields, Text included.
            this.Size = (ushort)this.CalculateSize();
        }

        /// <summary>
        /// Processes the comment data for block container and an output.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="diagramOutput">The diagram output.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Output pin number limit exceeded 0 - 4095.</exception>
        public void ProcessData(BlockContainer block, DiagramOutputItem diagramOutput)
        {
            this.ExecutionId = block.ExecutionId;

            // IndexOf returns -1 for an item not in the list, so that case becomes 0 here.
            int outputIndex = block.DiagramOutputItems.IndexOf(diagramOutput) + 1;

            // Only twelve bits are free for the index, so anything above 4095 would spill into the
            // 0xF000 marker.
            if (outputIndex > 4095)
            {
                throw new ArgumentOutOfRangeException("outputIndex", "Output pin number limit exceeded 0 - 4095.");
            }

            // The top four bits mark a diagram output and the low twelve bits hold the 1-based
            // index. For example, index 5 gives 0xF005.
            this.PinNumber = (ushort)(0xF000 | outputIndex);
            this.Text = diagramOutput.CommentText;
            this.TextLen = string.IsNullOrWhiteSpace(this.Text) ? (ushort)0 : (ushort)this.Text.Length;
            this.AssocType = 3;
            this.Padding = 0;
            this.Size = (ushort)this.CalculateSize();
        }

        /// <summary>
        /// Processes the comment data with the state container.
        /// </summary>
        /// <param name="state">The state.</param>
        public void ProcessData(SequenceStateContainer state)
        {
            // A state comment uses the state number in place of a block id and always has pin 0.
            this.ExecutionId = state.StateNum;
            this.PinNumber = 0;
            this.Text = state.StateName;
            this.TextLen = string.IsNullOrWhiteSpace(this.Text) ? (ushort)0 : (ushort)this.Text.Length;
            // AssocType is 1 for states and 3 for inputs and diagram outputs.
            this.AssocType = 1;
            this.Padding = 0;
            this.Size = (ushort)this.CalculateSize();
        }

        /// <summary>
        /// Writes to file.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteToFile(BinaryWriter writer)
        {
            // On big-endian machines each run of 16-bit fields is written in reverse order, and
            // Parse reverses it the same way, so both methods must change together.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write(this.Type);
                writer.Write(this.Size);
                writer.Write(this.AssocType);
                writer.Write(this.Padding);
                writer.Write(this.ExecutionId);
                writer.Write(this.PinNumber);
                writer.Write(this.TextLen);
            }
            else
            {
                writer.Write(this.Padding);
                writer.Write(this.AssocType);
                writer.Write(this.Size);
                writer.Write(this.Type);
                writer.Write(this.ExecutionId);
                writer.Write(this.TextLen);
                writer.Write(this.PinNumber);
            }

            //string
            writer.Write(this.GetWrittenText());
        }

        private string GetWrittenText()
        {
            return this.TextLen == 0 ? string.Empty : this.Text.Substring(0, this.TextLen);
        }

        /// <summary>
        /// Calculates the size.
        /// </summary>
        public uint CalculateSize()
        {
            // The result is a count of 32-bit blocks, not bytes. The cast to ushort keeps only the
            // low 16 bits of the total.
            return (ushort)(BinaryHelper.GetNumberOf32BitBlocks(this.Type) +
                            BinaryHelper.GetNumberOf32BitBlocks(this.Size) +
                            BinaryHelper.GetNumberOf32BitBlocks(this.AssocType) +
                            BinaryHelper.GetNumberOf32BitBlocks(this.Padding) +
                            BinaryHelper.GetNumberOf32BitBlocks(this.ExecutionId) +
                            BinaryHelper.GetNumberOf32BitBlocks(this.PinNumber) +
                            BinaryHelper.GetNumberOf32BitBlocks(this.TextLen) +
                            BinaryHelper.GetNumberOf32BitBlocks(this.GetWrittenText()));
        }

        /// <summary>
        /// Parses the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void Parse(BinaryReader reader)
        {
            if (BitConverter.IsLittleEndian)
            {
                this.Type = reader.ReadUInt16();
                this.Size = reader.ReadUInt16();
                this.AssocType = reader.ReadUInt16();
                this.Padding = reader.ReadUInt16();
            }
            else
            {
                this.Padding = reader.ReadUInt16();
                this.AssocType = reader.ReadUInt16();
                this.Size = reader.ReadUInt16();
                this.Type = reader.ReadUInt16();
            }

            // ExecutionId sits between the two swapped groups and is read the same way on either
            // byte order.
            this.ExecutionId = reader.ReadUInt32();

            if (BitConverter.IsLittleEndian)
            {
                this.PinNumber = reader.ReadUInt16();
                this.TextLen = reader.ReadUInt16();
            }
            else
            {
                this.TextLen = reader.ReadUInt16();
                this.PinNumber = reader.ReadUInt16();
            }

            StringBuilder sb = new StringBuilder();
            this.Text = sb.Append(reader.ReadChars(this.TextLen)).ToString();
            // This rounds the text length up to whole 32-bit blocks.
            int paddedLength = (int)BinaryHelper.Get32BitBlocksInBytes((ushort)BinaryHelper.GetNumberOf32BitBlocks(this.Text));
            // Reading the padding chars leaves the reader at the start of the next record. Text
            // has already been set, so these chars do not change it.
            sb.Append(reader.ReadChars(paddedLength - this.TextLen));
        }
    }
}
