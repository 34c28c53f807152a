/*
 * Three private helpers act on the cloud firmware list and its selected item: one clears the
 * download info and then reloads the list, one starts a download only when an item is selected,
 * and one returns the selected firmware's content bytes from the API.
 */
using Core.Interfaces;
using Core.Lib;
using Core.Lib.Interface;
using Core.Lib.Product;
using Core.Lib.ViewModel;
using Core.CyvoFen.Api;
using Core.CyvoFen.Client;
using Core.CyvoFen.Client.Extensions;
using Core.CyvoFen.Model.FirmwareDataModel;
using Core.Services;
using Core.Utils;
using FirmwareManager.Common.Providers;
using FirmwareManager.FirmwareLoader.Models;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader
{
	public partial class FirmwareUpdateCloudViewModel : BaseViewModel, IFirmwareUpdateCloudViewModel, IDisposable, INotifyPropertyChanged
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetAndReloadCloudFirmwares()
		{
			ResetCloudFirmwareDownloadInfo();
			LoadCloudFirmwares();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DownloadSelectedFirmware()
		{
			// With no selection this method does nothing, so StartFirmwareDownload is never
			// reached here while SelectedItem is null.
			if (SelectedItem != null)
			{
				StartFirmwareDownload();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private byte[] GetSelectedFirmwareContent()
		{
			// SelectedItem is not checked for null here, so a selection must exist first; only the
			// response's Data bytes are returned.
			return Api.FirmwaresIdContentGetWithHttpInfo(SelectedItem.Id).Data;
		}
	}
}
