/*
 * Extends the Windows Forms grid so it can block cell, row and column selection, export its bound
 * rows as tab-separated text, and show localized headers for data-bound columns. Export asks for a
 * path through one shared save dialog, writes the chosen file name without its extension as the
 * first line, then writes one line per bound item through GetPropertyDescriptorValues. Header
 * translation runs through InitializeComponentText, which skips disposed grids and calls
 * RefreshHeaders. RefreshHeaders finds the item type of the data source and reads
 * LocalizedDisplayNameAttribute from the property behind each bound column. Selection blocking
 * depends only on the EnableSelection flag, which the constructor sets to true.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
  using System;
  using System.Reflection;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Collections;
  using System.IO;
  using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
  using DRAVEVIO.DriveStartup.Controls.Api;
  using DRAVEVIO.DriveStartup.Controls.Api.Common;

  /// <summary>
  /// Class <see cref="DataGridView">DataGridView</see>.
  /// </summary>
  public class DataGridView : System.Windows.Forms.DataGridView, IComponentTextInitialization
  {
    #region Default Properties

    #region SaveFileDialog Used to Save

    /// <summary>
    /// SaveFileDialog Used to Save the File.
    /// </summary>
    private static SaveFileDialog saveFileDialog;

    /// <summary>
    /// Make Saving File For The UserControl.
    /// </summary>
    /// <returns>SaveFileDialog Used To Save Information to the File</returns>
    internal static SaveFileDialog SaveFileDialogUsedToSave()
    {
      // The dialog is created on first use and then shared by every grid instance, so the file
      // name set by one export stays on it until the next export overwrites it.
      if (saveFileDialog == null)
      {
        saveFileDialog = new SaveFileDialog();
        saveFileDialog.DefaultExt = "txt";
        // The filter text is produced by Translator from the "*.txt" key, so what it shows depends
        // on the current translation.
        saveFileDialog.Filter = Translator.Translate("*.txt");
      }

      return saveFileDialog;
    }

    #endregion

    #endregion Default Properties

    /// <summary>
    /// Make Selection on The DataGridView Available or Enabled.
    /// </summary>
    private bool enableSelectionOnControl;

    /// <summary>
    /// Save Data To Text File.
    /// </summary>
    public void SaveToTxt(string fileName)
    {
      // Default file name.
      SaveFileDialogUsedToSave().FileName = fileName;
      // Any result other than OK, such as Cancel, leaves the file untouched and writes nothing.
      if (SaveFileDialogUsedToSave().ShowDialog() == DialogResult.OK)
      {
        using (StreamWriter sw = new StreamWriter(SaveFileDialogUsedToSave().FileName))
        {
          // Add File Name Path..
          sw.WriteLine(Path.GetFileNameWithoutExtension(SaveFileDialogUsedToSave().FileName));

          // GetList resolves DataMember against DataSource; if the result is not enumerable, the
          // empty array means only the name line is written. Properties are read per item, so each
          // item is described by its own runtime properties.
          foreach (object item in (ListBindingHelper.GetList(this.DataSource, this.DataMember) as IEnumerable) ?? new object[0])
          {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
            this.GetPropertyDescriptorValues(item, sw, properties);
          }
        }
      }
    }

    /// <summary>
    /// Save Data To Text File.
    /// </summary>
    public void SaveToTxt<T>(string fileName)
    {
      // Default file name.
      SaveFileDialogUsedToSave().FileName = fileName;
      if (SaveFileDialogUsedToSave().ShowDialog() == DialogResult.OK)
      {
        using (StreamWriter sw = new StreamWriter(SaveFileDialogUsedToSave().FileName))
        {
          // Here properties are taken once from T, and the typed foreach casts every item to T, so
          // an item of another type throws InvalidCastException partway through writing.
          PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));

          // Add File Name Path..
          sw.WriteLine(Path.GetFileNameWithoutExtension(SaveFileDialogUsedToSave().FileName));

          foreach (T item in (ListBindingHelper.GetList(this.DataSource, this.DataMember) as IEnumerable) ?? new object[0])
          {
            this.GetPropertyDescriptorValues(item, sw, properties);
          }
        }
      }
    }

    #region Enable Or Disable Select Option For Data Grid Language Translate

    /// <summary>
    /// Initializes a new instance of the <see cref="DataGridView"/> class.
    /// </summary>
    public DataGridView()
      : base()
    {
      // Default
      this.EnableSelection = true;
    }

    /// <summary>
    /// Make Selection on The DataGridView Available or Enabled.
    /// </summary>
    /// <returns>Enabled Or Diasbled Response</returns>
    [DefaultValue(true)]
    public bool EnableSelection
    {
      get { return this.enableSelectionOnControl; }
      set { this.enableSelectionOnControl = value; }
    }

    protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected)
    {
      // When EnableSelection is false the base call is skipped for both selecting and deselecting,
      // so selection state stays exactly as it was.
      if (this.EnableSelection)
      {
        base.SetSelectedCellCore(columnIndex, rowIndex, selected);
      }
    }

    protected override void SetSelectedColumnCore(int columnIndex, bool selected)
    {
      if (this.EnableSelection)
      {
        base.SetSelectedColumnCore(columnIndex, selected);
      }
    }

    protected override void SetSelectedRowCore(int rowIndex, bool selected)
    {
      if (this.EnableSelection)
      {
        base.SetSelectedRowCore(rowIndex, selected);
      }
    }

    #endregion

    #region File And Language Translator.

    /// <summary>
    /// Get the Property Descriptor Values For Every Object.
    /// </summary>
    private void GetPropertyDescriptorValues(object item, StreamWriter sw, PropertyDescriptorCollection properties)
    {
      foreach (PropertyDescriptor descriptor in properties)
      {
        // Properties without the attribute are written; only those marked with AttachToFile set to
        // false are left out.
        AttachToFileAttribute attr = descriptor.Attributes[typeof(AttachToFileAttribute)] as AttachToFileAttribute;

        if (attr != null && attr.AttachToFile == false)
        {
          continue;
        }

        object value = descriptor.GetValue(item);

        if (value != null)
        {
          sw.Write(value);
        }

        // The tab is written even for a null value, so fields stay aligned and every line ends
        // with a tab. For example, the values 5, null and "a" give "5\t\ta\t".
        sw.Write('\t');
      }

      sw.WriteLine();
    }

    #endregion

    #region Translate The DataGridView Header Values..

    /// <summary>
    /// Initialize changes to the component's text content.
    /// </summary>
    public void InitializeComponentText()
    {
      if (this.IsDisposed)
      {
        return;
      }

      this.RefreshHeaders();
    }

    public void RefreshHeaders()
    {
      Type t;
      Type mType;
      Type[] typeArgs;

      // Without a data source there is no item type to read attributes from, so the headers are
      // left unchanged.
      if (this.DataSource == null)
      {
        return;
      }

      t = ListBindingHelper.GetListItemType(this.DataSource);
      // When no list item type is found, a generic source with exactly one type argument is used
      // instead. For example, List<Person> gives Person.
      if (t == null)
      {
        mType = this.DataSource.GetType();
        if (mType == null || !mType.IsGenericType)
        {
          return;
        }

        typeArgs = mType.GetGenericArguments();
        if (typeArgs == null || typeArgs.Length != 1)
        {
          return;
        }

        t = typeArgs[0];
        if (t == null)
        {
          return;
        }
      }

      foreach (object item in this.Columns)
      {
        DataGridViewColumn column = item as DataGridViewColumn;

        if (column == null || item == null)
        {
          continue;
        }

        if (!column.IsDataBound)
        {
          continue;
        }

        // The column's DataPropertyName must match a public property of the item type; otherwise
        // its header is left as it is.
        PropertyInfo pi = t.GetProperty(column.DataPropertyName);

        if (pi == null)
        {
          continue;
        }

        LocalizedDisplayNameAttribute[] localAttrs =
          (LocalizedDisplayNameAttribute[])(pi.GetCustomAttributes(typeof(LocalizedDisplayNameAttribute), true));

        if (localAttrs == null || localAttrs.Length == 0)
        {
          continue;
        }

        // Only the first matching attribute is used. Because GetCustomAttributes is called with
        // inherit set to true, that attribute may be declared on an inherited property.
        column.HeaderText = localAttrs[0].DisplayName;
      }
    }

    #endregion
  }
}
