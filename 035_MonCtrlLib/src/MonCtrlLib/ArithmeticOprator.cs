/*
 * Internal enumeration of four arithmetic operations, numbered 0 to 3.
 */
namespace MonCtrlLib
{
	internal enum ArithmeticOprator
	{
		ADD,
		SUB,
		MUL,
		DIV
	}
}
