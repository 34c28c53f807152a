/*
 * Exports a drive's parameter set either as a tab-separated text file or as UTF-8 XML. The text
 * export writes three lines of drive properties, a column header row, then one row per parameter,
 * looking up each parameter's group name and value name and formatting types 101 to 131 through
 * IQNumber. The XML file export opens a file through the injected file system and hands the stream
 * to the stream writer, which serializes the whole content object. Both file-based exports log any
 * exception and return false instead of throwing.
 */
namespace Core.Backup
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.IO.Abstractions;
  using System.Linq;
  using System.Text;
  using Core.Common;
  using Core.Lib.BaseClass;
  using Core.Lib.Interface;
  using Core.Lib.Utils;

  /// <inheritdoc cref="IParameterFileWriter"/>
  public class ParameterFileWriter : IParameterFileWriter
  {
    /// <summary>The file system interface.</summary>
    private readonly IFileSystem fileSystem;

    /// <summary>Saves logger.</summary>
    private readonly ICustomLogger logger;

    /// <summary>Initializes a new instance of the <see cref="ParameterFileWriter"/> class.</summary>
    /// <param name="logger">Switch logger interface.</param>
    /// <param name="fileSystem">File system interface.</param>
    public ParameterFileWriter(ICustomLogger logger, IFileSystem fileSystem)
    {
      this.fileSystem = fileSystem;
      this.logger = logger;
    }

    /// <inheritdoc cref="IParameterFileWriter.SelectValueName(List{ValueListItem}, int)" />
    public string SelectValueName(List<ValueListItem> valueNames, int position)
    {
      if (valueNames == null || !valueNames.Any())
      {
        return string.Empty;
      }

      if (position < 0)
      {
        return string.Empty;
      }

      // Matches on each item's Value field, not on list position: position 3 finds the item whose
      // Value is 3 wherever it sits. With duplicates the first match wins, and no match gives an
      // empty string.
      return valueNames.FirstOrDefault(x => x.Value == position)?.Name ?? string.Empty;
    }

    /// <inheritdoc cref="IParameterFileWriter.WriteParametersToCsvFile" />
    public bool WriteParametersToCsvFile(ParameterFileContent parameters, string filename)
    {
      if (parameters == null || string.IsNullOrEmpty(filename))
      {
        return false;
      }

      try
      {
        // File.Create replaces any existing file, and StreamWriter with Encoding.UTF8 writes a
        // byte-order mark first. Disposing the writer closes the file.
        using (StreamWriter writer = new StreamWriter(fileSystem.File.Create(filename), Encoding.UTF8))
        {
          StringBuilder sb = new StringBuilder();
          // Each drive line is a resource label followed directly by the property value; no
          // separator is added here.
          sb.Append(Resources.Resource.DriveName);
          sb.Append(parameters.DriveProperties.Name);
          writer.WriteLine(sb);
          sb.Clear();

          sb.Append(Resources.Resource.DriveType);
          sb.Append(parameters.DriveProperties.DriveModel);
          writer.WriteLine(sb);
          sb.Clear();

          sb.Append(Resources.Resource.SoftwareVersion);
          sb.Append(parameters.DriveProperties.SystemSoftwareVersion);
          writer.WriteLine(sb);
          sb.Clear();

          // The nine column labels are appended with no separator inserted between them here.
          sb.Append(Resources.Resource.GroupNumber);
          sb.Append(Resources.Resource.GroupName);
          sb.Append(Resources.Resource.IndexNumber);
          sb.Append(Resources.Resource.IndexName);
          sb.Append(Resources.Resource.Value);
          sb.Append(Resources.Resource.ValueName);
          sb.Append(Resources.Resource.Minimum);
          sb.Append(Resources.Resource.Maximum);
          sb.Append(Resources.Resource.Unit);
          writer.WriteLine(sb);

          sb.Clear();

          // Declared outside the loop, so a parameter whose group index is not in GroupList keeps
          // the previous parameter's group name.
          string groupname = string.Empty;
          string valuename = string.Empty;

          foreach (var parameter in parameters.ParameterList)
          {
            // 值名称
            if (int.TryParse(parameter?.Value.ToString(), out int value))
            {
              // Only values whose text parses as an int get a looked-up name. For example, "2"
              // finds the entry with Value 2, while a non-integer value gets an empty name.
              valuename = SelectValueName(parameter.ValueNames, value);
            }
            else
            {
              valuename = string.Empty;
            }

            //部分类型对应多语言，需从tlv的语言包中进行查找并替换
            if (parameter.Type == DriveParameterType.TlvEnumList_i8 || parameter.Type == DriveParameterType.TlvEnumList_u8 || parameter.Type == DriveParameterType.TlvEnumList_u16 || parameter.Type == DriveParameterType.TlvEnumList_u32)
            {
              // For the four TLV enum list types, the value's own text replaces the looked-up
              // name.
              valuename = parameter.Value.ToString();
            }

            // 组名
            foreach (var group in parameters.GroupList)
            {
              // The first group whose Index equals the parameter's group number supplies the name.
              if (group.Index == parameter.Group)
              {
                groupname = group.Name;
                break;
              }
            }

            // IQ参数的Unit属性的修改和BackupFileReader读取相反
            IQNumber unit = null;
            // Types 101 through 131 are formatted through IQNumber, with the constructor argument
            // offset from the type: 101 gives 1 and 131 gives 31.
            if ((int)parameter.Type >= 101 && (int)parameter.Type <= 131)
            {
              unit = new IQNumber(1 + ((uint)parameter.Type - 101));
            }

            // Columns go out tab-separated in this order: group, group name, index, name, value,
            // value name, min, max, unit.
            sb.Append(parameter.Group); // 组号
            sb.Append('\t');
            sb.Append(groupname); // 组名
            sb.Append('\t');
            sb.Append(parameter.Index); // 序号
            sb.Append('\t');
            sb.Append(parameter.Name); // 名称
            sb.Append('\t');

            // 值
            if (unit != null)
            {
              // The as uint? cast yields a value only when Value is a boxed uint; any other type
              // becomes 0. The same IQNumber is reused for Min and Max by resetting its raw value.
              unit.SetRawValue((parameter.Value as uint?) ?? 0);
              sb.Append(unit.ToString());
            }
            else
            {
              sb.Append(parameter.Value);
            }

            sb.Append('\t');

            // 值名
            sb.Append(valuename);
            sb.Append('\t');

            // 最小值
            if (unit != null)
            {
              unit.SetRawValue((parameter.Min as uint?) ?? 0);
              sb.Append(unit.ToString());
            }
            else
            {
              sb.Append(parameter.Min);
            }

            sb.Append('\t');

            // 最大值
            if (unit != null)
            {
              unit.SetRawValue((parameter.Max as uint?) ?? 0);
              sb.Append(unit.ToString());
            }
            else
            {
              sb.Append(parameter.Max);
            }

            sb.Append('\t');

            // 单位
            sb.Append(parameter.Unit);

            // The builder is cleared after each row so it can be reused for the next one.
            writer.WriteLine(sb);
            sb.Clear();
          }
        }

        // Reached only after the using block has disposed the writer, so all rows have been
        // flushed to the file.
        return true;
      }
      catch (Exception exception)
      {
        logger.Error(Resources.Resource.FailedToExportParameters + filename + Environment.NewLine + exception.Message);
      }

      return false;
    }

    /// <inheritdoc cref="IParameterFileWriter.WriteParametersToStream" />
    public bool WriteParametersToStream(ParameterFileContent parameters, System.IO.Stream stream)
    {
      if (parameters == null)
      {
        logger.Error(Resources.Resource.ParametersAreNull);
        return false;
      }

      if (stream == null)
      {
        logger.Error(Resources.Resource.FailedToExportParametersToStream);
        return false;
      }

      // Serialize parameters to XML
      string fileData = ClassSerializer.Serialize(parameters);

      // Save the string to the stream
      byte[] bytes = Encoding.UTF8.GetBytes(fileData);

      // Writes the whole buffer at the stream's current position and leaves the stream open, since
      // the caller owns it. Exceptions from serialization or writing are not caught here.
      stream.Write(bytes, 0, bytes.Length);
      return true;
    }

    /// <inheritdoc cref="IParameterFileWriter.WriteParametersToXmlFile" />
    public bool WriteParametersToXmlFile(ParameterFileContent parameters, string filename)
    {
      // Unlike the CSV export, this check also rejects whitespace-only filenames.
      if (parameters == null || string.IsNullOrWhiteSpace(filename))
      {
        return false;
      }

      try
      {
        using (var stream = fileSystem.File.Create(filename))
        {
          // The stream writer's result is passed straight back, and the file stream is disposed
          // afterward.
          return WriteParametersToStream(parameters, stream);
        }
      }
      catch (Exception exception)
      {
        logger.Error(Resources.Resource.FailedToExportParameters + filename + Resources.Resource.Colon + exception.Message);
      }

      return false;
    }
  }
}
