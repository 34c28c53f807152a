/*
 * Declares display formats with explicit numeric codes, plus the monitor's data-source mode and
 * its run state.
 */
namespace MonCtrlLib
{
	//
	// 表示・フォーマット
	//  ※ PXMLのフォーマット指定子からの変換で使用する。
	//
	public enum DisplayFormat
	{
		INT0 = 0x00,
		INT1 = 0x01,
		INT2 = 0x02,
		INT3 = 0x03,
		INT4 = 0x04,
		INT5 = 0x05,
		INT6 = 0x06,
		INT7 = 0x07,
		INT8 = 0x08,
		INT9 = 0x09,
		INT10 = 0x0a,
		/// <summary>
		/// Codes are not contiguous: 0x0b–0x13, 0x18–0x1a and 0x21–0x22 have no member, so casting
		/// those numbers yields unnamed values.
		/// </summary>
		PackedBooleanBinary = 0x14,
		PackedBooleanHex = 0x15,
		Binary = 0x16,
		Hex = 0x17,
		BitPointer = 0x1b,
		ValuePointer = 0x1c,
		ParameterIndex = 0x1d,
		Uint8mask = 0x1e,
		Hex8mask = 0x1f,
		PassCodeMAsk = 0x20,
		StringUTF8 = 0x23,
		ShortStringUTF8 = 0x24,
		Version = 0x25,
		StringID = 0x26,
		StringPointer = 0x27,
		Date = 0x28,
		DateShort = 0x29,
		Time_12_24 = 0x2a,
		Duration = 0x2b,
	}

	//
	// モニターの動作モード
	//
	public enum MonitorMode
	{
		/// <summary>
		/// Values start at 0, so OnLineData and idle are each enumeration's default.
		/// </summary>
		OnLineData,
		FileData,
		LoggerData,
	}

	//
	// モニターの状態
	//
	public enum MonitorState
	{
		idle,
		running,
		paused,
		stopped,
	}
}
