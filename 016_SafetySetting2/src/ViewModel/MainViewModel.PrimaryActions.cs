/*
 * Part of the main view model that handles user actions: the primary action hands off to parameter
 * synchronization, and the sanity check refreshes this model from the safety functions manager and
 * picks the visible parameters, and only then enables configuration and runs the check.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.StatusWindow;
using FirmwareManager;
using Microsoft.Practices.Prism.Commands;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.LedIndicator;
using SafetySetting2.ViewModel.Printing;
using SafetySetting2.View;
namespace SafetySetting2.ViewModel
{
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
	{	
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPrimaryAction()
        {
            SyncParameters();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckSanity()
		{
			try
			{
				_safetyFunctionsManager.UpdateViewModel(this);
				// Runs after the update above, so the visible parameters are chosen from it.
				SelectVisibleParameters();
			}
			catch (Exception ex)
			{
				// Any exception from the update or the selection is logged with its message and
				// full details. Returning here leaves CanConfigure as it was and skips the sanity
				// check.
				_logger.Error(ex.Message + Environment.NewLine + ex);
				return;
			}
			// Reached only when the update and the selection both succeeded.
			CanConfigure = true;
			ExecuteSanityCheck(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSecondaryAction()
		{
		}
	}
}
