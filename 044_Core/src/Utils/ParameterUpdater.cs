/*
 * Keeps each parameter's Online flag in step with which windows are watching its OPC address. A
 * parameter goes online when any window registers it and goes offline only once no window holds
 * its address. Entries are keyed by window id plus address, so repeated adds from one window count
 * once. The item overloads cover the main view model, then each user-set view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;

namespace Core.Utils
{
    public class ParameterUpdater
    {
        /// <summary>
        /// One entry per window and address pair; the Add overload with an address keeps pairs
        /// unique.
        /// </summary>
        private List<UpdateItem> UpdateItems;

        public ParameterUpdater()
        {
            UpdateItems = new List<UpdateItem>();
        }

        public void Add(Guid windowId, BrowserParameterItem item)
        {
            if (item is null) return;

            if (item.ParameterViewModel is null) return;
            var opcAddress = item.ParameterViewModel.OpcAddress();
            this.Add(windowId, opcAddress, item.ParameterViewModel);

            // The main view model is already registered before this check, so only the user-set
            // models are skipped when the list is null.
            if (item.UserSetViewModels is null) return;

            using (var viewModelEnum = item.UserSetViewModels.GetEnumerator())
            {
                while(viewModelEnum.MoveNext())
                {
                    var viewModel = viewModelEnum.Current;
                    var address = viewModel.OpcAddress();
                    this.Add(windowId, address, viewModel);
                }
            }
        }


        public void Add(Guid windowId, string opcAddress, ParameterViewModel viewModel)
        {
            if (viewModel is InvalidParameterViewModel) return;
            if (viewModel?.Parameter is null) return;
            var tmpOpcAddress = opcAddress;
            
            // A pair already present is not added twice, but Online is still set to true.
            if(this.UpdateItems.FirstOrDefault(p => p.OpcAddress == tmpOpcAddress && p.WindowId == windowId) is null)
                this.UpdateItems.Add(new UpdateItem(windowId, opcAddress, viewModel));
            
            viewModel.Parameter.Online = true;
        }

        public void Remove(Guid windowId, BrowserParameterItem item)
        {
            if (item is null) return;

            if (item.ParameterViewModel is null) return;
            var opcAddress = item.ParameterViewModel.OpcAddress();
            this.Remove(windowId, opcAddress, item.ParameterViewModel);

            if (item.UserSetViewModels is null) return;

            using (var viewModelEnum = item.UserSetViewModels.GetEnumerator())
            {
                while (viewModelEnum.MoveNext())
                {
                    var viewModel = viewModelEnum.Current;
                    var address = viewModel.OpcAddress();
                    this.Remove(windowId, address, viewModel);
                }
            }
        }

        public void Remove(Guid windowId, string opcAddress, ParameterViewModel viewModel)
        {
            if (viewModel is InvalidParameterViewModel) return;
            if (viewModel?.Parameter is null) return;

            // Only this window's entry is dropped; the address may still be held by other windows.
            var item = this.UpdateItems.FirstOrDefault(p => p.OpcAddress == opcAddress && p.WindowId == windowId);
            if (item != null)
            {
                this.UpdateItems.Remove(item);
            }

            // Example: windows A and B both add "x"; removing from A finds B's entry and returns,
            // leaving "x" online; removing from B then sets it offline.
            item = this.UpdateItems.FirstOrDefault(p => p.OpcAddress == opcAddress);
            if (item != null) return;

            viewModel.Parameter.Online = false;
        }

        public void Reset(Guid windowId)
        {
            var itemsToReset = this.UpdateItems.Where(p => p.WindowId == windowId).ToList();

            // Loops over a copied list, so removing from UpdateItems does not disturb the
            // iteration.
            for(var i = 0; i < itemsToReset.Count(); i++)
            {
                var current = itemsToReset[i];

                // Only other windows can hold the same address, since Add keeps one entry per
                // window and address.
                if (this.UpdateItems.FirstOrDefault(p => p.OpcAddress == current.OpcAddress && p.WindowId != current.WindowId) == null)
                {
                    current.ViewModel.Parameter.Online = false;
                }

                this.UpdateItems.Remove(current);
            }
        }
    }
}
