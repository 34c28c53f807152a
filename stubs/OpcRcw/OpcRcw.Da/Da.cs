// Stand-in for the OPC Data Access COM interop types (OpcRcw.Da): only what the suite calls.
// No OPC server is behind them; the suite's own classes implement or wrap them.
namespace OpcRcw.Da
{
    using System;

    public enum OPCDATASOURCE { OPC_DS_CACHE = 1, OPC_DS_DEVICE }

    /// <summary>
    /// Unlike the OPC interop enum, which also has OPC_FLAT, only branch and leaf exist in this
    /// stub.
    /// </summary>
    public enum OPCBROWSETYPE { OPC_BRANCH = 1, OPC_LEAF }

    /// <summary>
    /// The OPC interop enum also has OPC_BROWSE_TO, which this stub lacks.
    /// </summary>
    public enum OPCBROWSEDIRECTION { OPC_BROWSE_UP = 1, OPC_BROWSE_DOWN }

    public enum OPCEUTYPE { OPC_NOENUM, OPC_ANALOG, OPC_ENUMERATED }

    /// <summary>
    /// Empty in this stub, while the interop enum names the hierarchical and flat namespace kinds.
    /// </summary>
    public enum OPCNAMESPACETYPE { }

    public struct FILETIME
    {
        public int dwLowDateTime;
        public int dwHighDateTime;
    }

    public struct OPCITEMDEF
    {
        public string szAccessPath;
        public string szItemID;
        public int bActive;
        public int hClient;
        public short vtRequestedDataType;
    }

    public struct OPCITEMRESULT
    {
        public int hServer;
    }

    public struct OPCITEMSTATE
    {
        public int hClient;
        public FILETIME ftTimeStamp;
        public short wQuality;
        public object vDataValue;
    }

    public struct OPCITEMVQT
    {
        public object vDataValue;
        public int bQualitySpecified;
        public int bTimeStampSpecified;
    }

    public struct OPCITEMATTRIBUTES
    {
        public int dwAccessRights;
        public short vtCanonicalDataType;
        public OPCEUTYPE dwEUType;
        public object vEUInfo;
    }

    public struct OPCSERVERSTATUS
    {
        public int dwServerState;
        public short wMajorVersion;
        public short wMinorVersion;
        public short wBuildNumber;
        public string szVendorInfo;
        public FILETIME ftStartTime;
        public FILETIME ftCurrentTime;
        public FILETIME ftLastUpdateTime;
    }

    /// <summary>
    /// No interface in this stub carries the ComImport or Guid attributes of the interop ones, so
    /// none can be obtained from a real OPC server, and IOPCServer lacks members of the interop
    /// interface such as GetStatus.
    /// </summary>
    public interface IOPCServer
    {
        void AddGroup(string szName, int bActive, int dwRequestedUpdateRate, int hClientGroup, IntPtr pTimeBias,
            IntPtr pPercentDeadband, int dwLCID, out int phServerGroup, out int pRevisedUpdateRate, ref Guid riid,
            out object ppUnk);

        void GetErrorString(int dwError, int dwLocale, out string ppString);

        void RemoveGroup(int hServerGroup, int bForce);
    }

    public interface IOPCItemMgt
    {
        void AddItems(int dwCount, OPCITEMDEF[] pItemArray, out IntPtr ppAddResults, out IntPtr ppErrors);

        void RemoveItems(int dwCount, int[] phServer, out IntPtr ppErrors);

        void SetActiveState(int dwCount, int[] phServer, int bActive, out IntPtr ppErrors);

        void CreateEnumerator(ref Guid riid, out object ppUnk);
    }

    public interface IOPCGroupStateMgt
    {
        void SetState(IntPtr pRequestedUpdateRate, out int pRevisedUpdateRate, IntPtr pActive, IntPtr pTimeBias, IntPtr pPercentDeadband, IntPtr pLCID, IntPtr phClientGroup);
    }

    public interface IOPCSyncIO
    {
        void Read(OPCDATASOURCE dwSource, int dwCount, int[] phServer, out IntPtr ppItemValues, out IntPtr ppErrors);

        void Write(int dwCount, int[] phServer, object[] pItemValues, out IntPtr ppErrors);
    }

    public interface IOPCItemIO
    {
        void Read(int dwCount, string[] pszItemIDs, int[] pdwMaxAge, out IntPtr ppvValues, out IntPtr ppwQualities,
            out IntPtr ppftTimeStamps, out IntPtr ppErrors);

        void WriteVQT(int dwCount, string[] pszItemIDs, OPCITEMVQT[] pItemVQT, out IntPtr ppErrors);
    }

    public interface IOPCItemProperties
    {
        void QueryAvailableProperties(string szItemID, out int pdwCount, out IntPtr ppPropertyIDs,
            out IntPtr ppDescriptions, out IntPtr ppvtDataTypes);

        void GetItemProperties(string szItemID, int dwCount, int[] pdwPropertyIDs, out IntPtr ppvData,
            out IntPtr ppErrors);
    }

    public interface IOPCBrowseServerAddressSpace
    {
        void QueryOrganization(out OPCNAMESPACETYPE pNameSpaceType);

        void ChangeBrowsePosition(OPCBROWSEDIRECTION dwBrowseDirection, string szString);

        void BrowseOPCItemIDs(OPCBROWSETYPE dwBrowseFilterType, string szFilterCriteria, short vtDataTypeFilter,
            int dwAccessRightsFilter, out IEnumString ppIEnumString);

        void GetItemID(string szItemDataID, out string szItemID);

        void BrowseAccessPaths(string szItemID, out IEnumString ppIEnumString);
    }

    public interface IOPCDataCallback
    {
        void OnDataChange(int dwTransid, int hGroup, int hrMasterquality, int hrMastererror, int dwCount,
            int[] phClientItems, object[] pvValues, short[] pwQualities, FILETIME[] pftTimeStamps, int[] pErrors);

        void OnReadComplete(int dwTransid, int hGroup, int hrMasterquality, int hrMastererror, int dwCount,
            int[] phClientItems, object[] pvValues, short[] pwQualities, FILETIME[] pftTimeStamps, int[] pErrors);

        void OnWriteComplete(int dwTransid, int hGroup, int hrMastererr, int dwCount, int[] pClienthandles,
            int[] pErrors);

        void OnCancelComplete(int dwTransid, int hGroup);
    }

    public interface IEnumString
    {
        void RemoteNext(int celt, string[] rgelt, out int pceltFetched);
    }

    public interface IEnumOPCItemAttributes
    {
        void Next(int celt, out IntPtr ppItemArray, out int pceltFetched);
    }
}
