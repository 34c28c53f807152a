/*
 * Ushort-backed connection kinds numbered 0 to 8.
 */
namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities
{
    public enum ConnectionType : ushort
    {
        NoConnection,
        Parameter,
        ParameterPointer,
        ParameterBitPointer,
        OutputOfBlock,
        /// <summary>
        /// Implicit members hold 0 to 4, so numbering continues unbroken.
        /// </summary>
        Constant = 5,
        History = 6,
        Comment = 7,
        StateTransition = 8
    }
}
