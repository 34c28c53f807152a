/*
 * Rebuilds a drive's parameter groups and language, collects the status, fault and reference items
 * that need updating, and rereads a status bit field from the server. RefreshDriveGroups writes a
 * fixed value to a drive-relative address, clears the group tree, applies the default language and
 * then hands the groups to the parameter source. AddItemsToUpdate adjusts caching and polling
 * flags on some items as it queues them.
 */
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;

namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcDriveACSX80 : OpcDrive
    {
        private void RefreshDriveGroups()
        {
            // While DriveChanged is set, the refresh stops here, so nothing is written or cleared.
            if (DriveChanged)
            {
                return;
            }

            // The target address is the drive address with a fixed suffix appended. The value 3 is
            // written without being read back.
            string address = GetDriveAddress() + (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(161022);
            uint language = 3u;
            ((IOpcServer)server).WriteValueOnly(address, language);

            // Children are cleared before GetGroups is read, so the old groups are gone before the
            // parameter source receives the list.
            ClearGroupChildren(OpcGroups);
            SetDriveLanguage(this, GetDefaultLanguage(GetDriveLanguages()));

            // Without a parameter source, the groups are rebuilt but not forwarded.
            if (driveParameterSource != null)
            {
                driveParameterSource.SetGroups(GetGroups());
            }
        }

        private void AddItemsToUpdate()
        {
            // Each item is queued only when it exists, and missing ones are skipped. Repeated
            // calls add the items again unless ItemsToUpdate rejects duplicates.
            if (ConnectionDataItem != null)
            {
                ConnectionDataItem.IsCached = false;
                ItemsToUpdate.Add((IDataItem)ConnectionDataItem);
            }

            if (GetStatusWordItem() != null)
            {
                // Only the status word gets both caching turned off and force update turned on.
                SetItemCached(GetStatusWordItem(), false);
                SetItemForceUpdate(GetStatusWordItem(), true);
                ItemsToUpdate.Add(GetStatusWordItem());
            }

            if (GetFaultTimeItem() != null)
            {
                ItemsToUpdate.Add(GetFaultTimeItem());
            }

            if (LastFaultTimeItem != null)
            {
                ItemsToUpdate.Add(LastFaultTimeItem);
            }

            if (GetReferenceSourceItem() != null)
            {
                ItemsToUpdate.Add(GetReferenceSourceItem());
            }

            if (ActiveReferenceDataItem != null)
            {
                ActiveReferenceDataItem.OnLine = false;
                ItemsToUpdate.Add(ActiveReferenceDataItem);
            }

            if (ActualReferenceDataItem != null)
            {
                SetItemCached(ActualReferenceDataItem, false);
                SetItemPollingCheckProperties(ActualReferenceDataItem, true);
                ItemsToUpdate.Add(ActualReferenceDataItem);
            }

            if (FaultDataItem != null)
            {
                ItemsToUpdate.Add(FaultDataItem);
            }
        }

        private void UpdateLastFaultTime()
        {
            if (statusBitFieldItem == null)
            {
                return;
            }

            // The value is read straight from the server at the item's OPC address and stored in
            // the item.
            object value = ((IServer)server).ReadValue(statusBitFieldItem.OpcAddress);
            statusBitFieldItem.UpdateValue(value);
        }

        // Item settings and group steps the refresh and the update list take, as the protector's
        // call helpers of the other pieces do.
        private static void ClearGroupChildren(OpcGroupRoot groups) => groups.ClearChildren();

        private static void SetDriveLanguage(OpcDrive drive, string language) => drive.SetLanguage(language);

        private static string GetDefaultLanguage(IDriveLanguages languages) => languages.DefaultLanguage;

        private static IDriveLanguages GetDriveLanguages() => Core.Utils.InstanceContainer.DriveLanguages;

        private static void SetItemCached(IDataItem item, bool cached) => item.IsCached = cached;

        private static void SetItemForceUpdate(IDataItem item, bool forceUpdate) => item.IsForceUpdate = forceUpdate;

        private static void SetItemPollingCheckProperties(IDataItem item, bool checkProperties) => item.PollingCheckProperties = checkProperties;

        private IDriveParameterGroup CreateParameterGroup(IOpcGroup group)
        {
            // Each call builds a new adapter around the group, paired with the current parameter
            // source.
            return new OpcParameterGroupAdapterACSX80(group, driveParameterSource);
        }
    }
}
