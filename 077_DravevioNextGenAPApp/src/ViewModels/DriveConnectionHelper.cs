/*
 * Defines 16-bit AP state flags, one bit each, so a single state word can combine several flags.
 */
namespace Dravevio.NextGenAP.App.ViewModels;

public static class DriveConnectionHelper
{
	#region [AP STATE]
	/// <summary>
	/// NONE is zero with no bit set, so test a flag with (state &amp; flag) != 0 rather than
	/// equality, because bits can combine.
	/// </summary>
	public const ushort AP_STATE_NONE = 0;
	public const ushort AP_STATE_INIT = 1 << 0;
	public const ushort AP_STATE_EDIT = 1 << 1;
	public const ushort AP_STATE_EDIT_DONE = 1 << 2;
	public const ushort AP_STATE_RUNNING = 1 << 3;
	public const ushort AP_STATE_ACCESS_DENIED = 1 << 4;
	public const ushort AP_STATE_BIT6 = 1 << 5;
	public const ushort AP_STATE_BIT7 = 1 << 6;
	public const ushort AP_STATE_BIT8 = 1 << 7;
	public const ushort AP_STATE_BIT9 = 1 << 8;
	public const ushort AP_STATE_BIT10 = 1 << 9;
	public const ushort AP_STATE_BIT11 = 1 << 10;
	public const ushort AP_STATE_BIT12 = 1 << 11;
	public const ushort AP_STATE_BIT13 = 1 << 12;
	public const ushort AP_STATE_BIT14 = 1 << 13;
	public const ushort AP_STATE_CHANGE_ONGOING = 1 << 14;
	/// <summary>
	/// This is the top bit, 1 &lt;&lt; 15 = 32768, which still fits in a ushort.
	/// </summary>
	public const ushort AP_STATE_ERROR = 1 << 15;
	#endregion
}
