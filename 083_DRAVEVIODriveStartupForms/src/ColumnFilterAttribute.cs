using System;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Forms
{
  /// <summary>
  /// Attribute describing column filter behavior.
  /// </summary>
  public class ColumnFilterAttribute : Attribute
  {
    /// <summary>
    /// Initalizes a new instance of the <see cref="ColumnFilterAttribute"/> class.
    /// </summary>
    /// <param name="filter">True if the columns have filters on them. False if they don't.</param>
    public ColumnFilterAttribute(bool filter)
    {
      // The value is only set here, so each attribute instance keeps one filter setting for its
      // lifetime.
      ColumnFilter = filter;
    }

    /// <summary>
    /// Returns true if the columns have visible filters, false if they do not.
    /// </summary>
    [DefaultValue(false)]
    public bool ColumnFilter { get; private set; }
  }
}
