/*
 * Lets the user pick one drive by name: assigning DriveList fills the drop-down, OK copies the
 * chosen name into SelectedDrive and closes with DialogResult.OK, and Cancel closes with
 * DialogResult.Cancel, leaving SelectedDrive unchanged. Callers assign DriveList before showing
 * the dialog and read SelectedDrive afterwards.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;

namespace MonCtrlLib
{
  public partial class DialogSelecetDrive : Form, IDialogSelecetDrive
  {
    #region == fields

    private IList<IDeviceDrive> mDriveList;
    private string mSelectedDrive;

    #endregion

    #region == constructing

    [MethodImpl( MethodImplOptions.NoInlining )]
    public DialogSelecetDrive()
    {
      InitializeComponent();
      FormBorderStyle = FormBorderStyle.FixedDialog;
    }

    #endregion

    #region == public properties

    public IList<IDeviceDrive> DriveList
    {
      [MethodImpl( MethodImplOptions.NoInlining )]
      get => mDriveList;

      [MethodImpl( MethodImplOptions.NoInlining )]
      set
      {
        mDriveList = value;
        // Clearing first makes each assignment replace the previous entries, and a null list
        // leaves the box empty.
        comboDrive.Items.Clear();
        if( mDriveList != null )
          foreach( var myOpcDrive in mDriveList )
          {
            comboDrive.Items.Add( myOpcDrive.Name );
            // Selecting inside the loop leaves the last drive preselected; for drives A, B, C the
            // box shows C.
            comboDrive.SelectedItem = myOpcDrive.Name;
          }

        Focus();
      }
    }

    public string SelectedDrive
    {
      [MethodImpl( MethodImplOptions.NoInlining )]
      get => mSelectedDrive;
      [MethodImpl( MethodImplOptions.NoInlining )]
      set => mSelectedDrive = value;
    }

    #endregion

    #region == private methods

    /// <summary>
    /// Cancel button was pressed
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    private void buttonCancel_Click( object sender, EventArgs e )
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// OK button was pressed
    /// </summary>
    [MethodImpl( MethodImplOptions.NoInlining )]
    private void buttonOk_Click( object sender, EventArgs e )
    {
      // If the list was empty nothing is selected, so null is stored.
      SelectedDrive = comboDrive.SelectedItem as string;
      DialogResult = DialogResult.OK;

      Close();
    }

    #endregion
  }
}
