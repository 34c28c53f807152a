/*
 * Holds one load-analyzer entry: a text with numeric text and help IDs, a unit description, an
 * optional start date and time, a config type, and two lists, one of ushort parameters and one of
 * DataValue entries. The constructor creates both lists empty so callers can add to them at once;
 * every other member is a plain get/set pass-through with no checks.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EnergyLogger.ViewModel
{
  public class LoadAnalyzerItem
  {
    /// <summary>
    /// A public field, not a property, so callers can swap the whole list as well as fill it; it is
    /// null only if someone assigns null.
    /// </summary>
    public List<ushort> Params;
    private List<DataValue> parData;
    /// <summary>
    /// Null means no start date was set; this class does not interpret the uint value.
    /// </summary>
    private uint? startDate;
    private uint? startTime;
    private string text;
    private uint textHelpID;
    private uint textID;
    private LoadAnalyzerItem.ConfigType type;
    private string unitDescription;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public LoadAnalyzerItem()
    {
      this.Params = new List<ushort>();
      this.ParData = new List<DataValue>();
    }

    public List<DataValue> ParData
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.parData;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.parData = value;
    }

    public uint? StartDate
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.startDate;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.startDate = value;
    }

    public uint? StartTime
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.startTime;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.startTime = value;
    }

    public string Text
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.text;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.text = value;
    }

    public uint TextHelpID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.textHelpID;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.textHelpID = value;
    }

    public uint TextID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.textID;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.textID = value;
    }

    public LoadAnalyzerItem.ConfigType Type
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.type;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.type = value;
    }

    public string UnitDescription
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.unitDescription;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.unitDescription = value;
    }

    /// <summary>
    /// Values start at 1, so a new item's Type, which is never set by the constructor, is 0 and
    /// matches neither member.
    /// </summary>
    public enum ConfigType
    {
      AmplitudeLogger = 1,
      LoadAnalyserConfig = 2,
    }
  }
}
