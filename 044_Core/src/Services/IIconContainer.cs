/*
 * Declares a store of icons. RegisterIcon takes an identifier and a Type. The getters return icons
 * by name or for a drive, some taking an automation id prefix. All of them return object except
 * GetIconByName, which returns a WPF UserControl.
 */
using Core.Lib.Interface;
using System;
using System.Windows.Controls;

namespace Core.Services
{
    public interface IIconContainer
    {
        object GetDriveConnectionTypeIcon(IUiDrive drive, string automationIdPrefix);
        object GetDriveItemIconByName(string name);
        UserControl GetIconByName(string name);
        object GetIconToActiveDrive(IUiDrive drive, string automationIdPrefix);
        object GetIconToDrive(IUiDrive drive);
        object GetIconToDrive(IUiDrive drive, string automationIdPrefix);
        void RegisterIcon(string identifier, Type iconType);
    }

}
