using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers
{
    /// <summary>
    /// Reads a worksheet of base type code options (the fields of the type code) as options.
    /// </summary>
    public class BaseTypeCodeOptionsReader : ConfigurationOptionsReader
    {
        public BaseTypeCodeOptionsReader(IDSLoggerManager loggerManager) : base(loggerManager)
        {
        }
    }

    /// <summary>
    /// Reads a worksheet of additional type code options (the "+" codes), checking their names.
    /// </summary>
    internal class AdditionalTypeCodeOptionsReader : TypeCodeOptionsReader
    {
        public AdditionalTypeCodeOptionsReader(IDSLoggerManager loggerManager) : base(loggerManager)
        {
        }
    }
}
