using Core.Lib.Interface;
using log4net;
using Unity;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Core.Lib.BaseClass;

namespace Core.Modules.DriveNavigation
{
    public partial class DriveNavigationManager : NotifyPropertyBase, IDriveNavigationRegisterCallback, IDriveNavigationManager
    {
        #region Public Methods

        /// <summary>
        /// Register a drive action
        /// </summary>
        /// <param name="driveItemId">Id of the drive action</param>
        /// <param name="driveName">Name of the drive to register a click action for</param>
        /// <param name="callbackFunction">Delegate to the event function to register</param>
        public void AddDriveScreenClickedCallback(string driveItemId, string driveName, Action<string, int, int> callbackFunction)
        {
            // Lookup is by exact, case-sensitive id; at most one RegisteredDriveAction per id is
            // kept, so later calls for the same id merge into it.
            RegisteredDriveAction registeredAction = RegisteredDriveActions.FirstOrDefault(x => x.DriveItemId.Equals(driveItemId));

            if (registeredAction == null)
            {
                // Create a new action
                RegisteredDriveActions.Add(new RegisteredDriveAction()
                {
                    DriveItemId = driveItemId,
                    DriveItemName = _title,
                    DrivesToRegister = new List<IDriveAction>() {
                    new DriveAction(){
                        // A new entry starts with this drive in its list, so it is no longer
                        // treated as registered to all drives.
                        DriveName = driveName,
                        Callback = callbackFunction}
                    }
                });
            }
            else
            {
                // Replaces the callback if this drive is already listed, otherwise adds it; any
                // general callback on the entry is kept.
                registeredAction.RegisterToDrive(driveName, callbackFunction);
            }


        }

        /// <summary>
        /// Register a general callback, which will be given forall the drives, until one specific is given.
        /// </summary>
        /// <param name="driveItemId">Id of the drive action</param>
        /// <param name="callbackFunction">Delegate to the event function to register</param>
        public void AddDriveScreenClickedCallback(string driveItemId, Action<string, int, int> callbackFunction)
        {
            // Shares the same id lookup as the per-drive overload, so a general and a per-drive
            // callback can live on one entry.
            RegisteredDriveAction registeredAction = RegisteredDriveActions.FirstOrDefault(x => x.DriveItemId.Equals(driveItemId));

            // A new entry has an empty drive list and so reports IsRegisteredToAllDrives.
            if (registeredAction == null)
            {
                // Create a new action
                RegisteredDriveActions.Add(new RegisteredDriveAction()
                {
                    DriveItemId = driveItemId,
                    DriveItemName = _title,
                    GeneralCallback = callbackFunction
                });
            }
            else
            {
                // Overwrites any earlier general callback; per-drive callbacks already on the
                // entry are left as they are.
                registeredAction.GeneralCallback = callbackFunction;
            }

        }

        /// <summary>
        /// Delete a callback function, the one you created as last is deleted.
        /// </summary>
        /// <param name="callbackFunction">Callback function to delete, it has to be the one you created last!</param>
        public void DeleteDriveScreenClickedCallback(Action<string, int, int> callbackFunction)
        {
            // Last with a predicate throws InvalidOperationException when no equal delegate is
            // found; equality is delegate equality, same target and method.
            Action<string, int, int> actionToDelete = _registeredDriveAction.Last(x => x.Equals(callbackFunction));
            // Remove drops the first element equal to the found delegate.
            _registeredDriveAction.Remove(actionToDelete);

        }

        #endregion Public Methods

    }
}
