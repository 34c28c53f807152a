/*
 * Holds an application signal address as an area and an offset. It is parsed from and printed as
 * "area.offset" text, which GetAddress passes on as a relative address. It also packs into a uint
 * with the area in the top 8 bits and the offset in the low 24. The static constructor builds the
 * parse pattern once, before any TryParse call.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using System;
using System.Text.RegularExpressions;
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
  public class ApplicationSignalDefinition : ISignalDefinition, ICloneable
  {
    private static readonly string Pattern;
    public virtual int Area
    {
      get;
      private set;
    }

    public virtual int Offset
    {
      get;
      private set;
    }

    public virtual string Value
    {
      get
      {
        return string.Format("{0}.{1}", (object) this.Area, (object) this.Offset);
      }
    }

    /// <summary>
    /// Returns false with a null result for empty text, a pattern mismatch or a number too large
    /// for int; for example, "12.345" gives area 12 and offset 345.
    /// </summary>
    public static bool TryParse(string definition, out ApplicationSignalDefinition result)
    {
      result = (ApplicationSignalDefinition) null;
      if (string.IsNullOrEmpty(definition))
        return false;
      Match match = Regex.Match(definition, ApplicationSignalDefinition.Pattern, RegexOptions.IgnoreCase);
      int result1 = 0;
      int result2;
      if (!match.Success || !int.TryParse(match.Groups["area"].Value, out result2) || !int.TryParse(match.Groups["offset"].Value, out result1))
        return false;
      result = new ApplicationSignalDefinition(result2, result1);
      return true;
    }

    public ApplicationSignalDefinition(int area, int offset)
    {
      this.Area = area;
      this.Offset = offset;
    }

    public virtual object Clone()
    {
      return (object) new ApplicationSignalDefinition(this.Area, this.Offset);
    }

    public virtual ParameterAddress GetAddress(string boardIdentifier)
    {
      return new ParameterAddress()
      {
        BoardIdentyfier = boardIdentifier,
        RelativeAddress = this.Value
      };
    }

    public virtual uint ToDriveFormat()
    {
      return ApplicationSignalDefinition.ToDriveFormat(this.Area, this.Offset);
    }

    /// <summary>
    /// For example, area 3 and offset 16 give 3 &lt;&lt; 24 = 50331648 plus 16, so 50331664; an
    /// offset above 16777215 spills into the area bits.
    /// </summary>
    public static uint ToDriveFormat(int area, int offset)
    {
      return (uint) (area << 24) + (uint) offset;
    }

    /// <summary>
    /// Reverses the packing: 50331664 &gt;&gt; 24 is 3, and 50331664 &amp; 16777215 is 16.
    /// </summary>
    public static Tuple<uint, uint> FromDriveFormat(uint application)
    {
      uint Item1 = application >> 24;
      uint Item2 = application & 16777215U;
      return new Tuple<uint, uint>(Item1, Item2);
    }

    /// <summary>
    /// Unpacks with ParameterSignalDefinition.FromDriveFormat and overwrites both Area and Offset
    /// in place.
    /// </summary>
    public virtual void CopyFrom(uint value)
    {
      Tuple<int, int> tuple = ParameterSignalDefinition.FromDriveFormat(value);
      this.Area = tuple.Item1;
      this.Offset = tuple.Item2;
    }

    static ApplicationSignalDefinition()
    {
      // The anchors require the whole string to be two digit runs joined by one dot, captured as
      // the named groups that TryParse reads.
      ApplicationSignalDefinition.Pattern = string.Format("\\A(?'{0}'\\d+)\\.(?'{1}'\\d+)\\z", (object) "area", (object) "offset");
    }
  }
}
