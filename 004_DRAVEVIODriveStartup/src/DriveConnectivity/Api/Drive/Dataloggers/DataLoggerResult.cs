/*
 * Carries a pass/fail flag together with reason text, where several reasons are joined by
 * newlines. It converts implicitly to and from bool, and a result built from a bool has an empty
 * reason. AddReason appends reasons and recomputes the flag from the text.
 */
using System;
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers
{
  public class DataLoggerResult
  {
    public virtual string Reason
    {
      get;
      private set;
    }

    public virtual bool Value
    {
      get;
      private set;
    }

    public DataLoggerResult(bool result, string reason)
    {
      this.Value = result;
      this.Reason = reason;
    }

    public DataLoggerResult(bool result, params string[] reasons)
    {
      this.Value = result;
      this.Reason = string.Join(Environment.NewLine, reasons);
    }

    public DataLoggerResult(bool result)
    {
      this.Value = result;
      this.Reason = string.Empty;
    }

    public static implicit operator bool(DataLoggerResult value)
    {
      return value.Value;
    }

    public static implicit operator DataLoggerResult(bool value)
    {
      return new DataLoggerResult(value);
    }

    public virtual void AddReason(string newReason)
    {
      if (!string.IsNullOrEmpty(this.Reason))
      {
        // Reason text already present, even as a substring of the existing text, is not appended
        // again.
        if (!this.Reason.Contains(newReason))
          this.Reason = string.Format("{0}{1}{2}", (object) this.Reason, (object) Environment.NewLine, (object) newReason);
      }
      else
        this.Reason = newReason;
      // Value is recomputed from the text, so any stored reason makes the result false.
      this.Value = string.IsNullOrEmpty(this.Reason);
    }
  }
}
