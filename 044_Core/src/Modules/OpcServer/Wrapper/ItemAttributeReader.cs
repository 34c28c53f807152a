using Core.Lib.BaseClass;
using Core.Lib.Interface;
using OpcRcw.Da;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;


namespace Core.Modules.OpcServer.Wrapper
{
    class ItemAttributeReader : IItemAttributeReader
    {
        #region Declarations
        private readonly object _lockObject;
        private readonly IGroupManager _groupManager;
        private readonly ICustomLogger _logger;
        private readonly IOpcComInteropProxy _opcComInteropProxy;
        private readonly IOpcItemsRegisterFactory _opcItemsRegisterFactory;
        private OpcServer _mOpcServer;
        #endregion

        #region Constructors
        public ItemAttributeReader(ICustomLogger logger,
            IGroupManager groupManager,
            IOpcComInteropProxy opcComInteropProxy,
            IOpcItemsRegisterFactory opcItemsRegisterFactory)
        {
            _lockObject = new object();
            _logger = logger;
            _groupManager = groupManager;
            _opcComInteropProxy = opcComInteropProxy;
            _opcItemsRegisterFactory = opcItemsRegisterFactory;
        }
        #endregion

        #region Properties Define
        public bool IsInitialized => _mOpcServer != null;
        #endregion

        #region Methods Implementation
        public void FillAttributes(IDataItem item)
        {
            FillAttributes(new [] {item});
        }

        public void FillAttributes(IEnumerable<IDataItem> items)
        {
            if (items == null)
                return;

            // Serializes calls so that only one temporary group and one registration set exist at
            // a time.
            lock (_lockObject)
            {
                // Up to 3 retries after the first attempt, so at most four group creations, 11 ms
                // apart; on total failure the handle is -1 and the method returns before
                // registering anything.
                var (itemManagement, serverGroupHandle) = CreateGroupManagement(3);
                if (itemManagement == null)
                {
                    _logger.Error(nameof(ItemAttributeReader) + @": Can't create group manager");
                    return;
                }
                
                var itemsRegister = _opcItemsRegisterFactory.Create(itemManagement);
                var opcItemDefinitionsToCheckAttributes = itemsRegister.CreateOpcItemDefs(items.Select(x=> x.OpcAddress).ToArray());
                itemsRegister.Register(opcItemDefinitionsToCheckAttributes);
                try
                {
                    object opcItemAttributesEnumeratorObject = GetOpcItemAttributesEnumerator(itemManagement);
                    var opcItemAttributesEnumerator = opcItemAttributesEnumeratorObject as IEnumOPCItemAttributes;
                    #region Using EnumOPCItemAttributes

                    // Assumes the enumerator returns attributes in the same order the items were
                    // registered; each Next(1) is matched to the current item by position only.
                    foreach (var item in items)
                    {
                        var fetched = 0;
                        var ppItemAttributes = IntPtr.Zero;
                        if (opcItemAttributesEnumerator != null)
                        {
                            //получить атрибут
                            opcItemAttributesEnumerator.Next(1, out ppItemAttributes, out fetched);
                            // Write-flag addresses are skipped only after Next has already
                            // advanced the enumerator, so the enumerator stays aligned with the
                            // item order; the fetched block is still freed below.
                            if (item.OpcAddress.Contains(@"@" + Constants.Constants.WritingPropertyFlag))
                                continue;
                            if (ppItemAttributes != IntPtr.Zero && fetched > 0)
                            {
                                //инициализация
                                var pOpcItemAttributes = new OPCITEMATTRIBUTES();
                                bool successOperation = true;
                                try
                                {
                                    pOpcItemAttributes = (OPCITEMATTRIBUTES)Marshal.PtrToStructure(ppItemAttributes, typeof(OPCITEMATTRIBUTES));
                                }
                                catch (Exception ex)
                                {
                                    successOperation = false;
                                    _logger.Error(nameof(ItemAttributeReader) + @": Attribute unmarshalling unsuccessful " + ex.Message);
                                }
                                finally
                                {
                                    // Frees the strings and VARIANT held inside the block before
                                    // FreeCoTaskMem releases the block itself, so the managed copy
                                    // made above must already hold everything needed.
                                    Marshal.DestroyStructure(ppItemAttributes, typeof(OPCITEMATTRIBUTES));
                                }

                                if (successOperation)
                                {
                                    SetItemAttributesToModel(item, pOpcItemAttributes);
                                }
                            }
                            else
                            {
                                _logger.Error(nameof(ItemAttributeReader) + @": Empty attribute");
                            }
                        }
                        // Runs for every item, including skipped ones and when nothing was
                        // fetched; IntPtr.Zero is accepted by FreeCoTaskMem.
                        Marshal.FreeCoTaskMem(ppItemAttributes);
                        ppItemAttributes = IntPtr.Zero;
                    }
                    ReleaseComObject(ref opcItemAttributesEnumeratorObject);
                    #endregion
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.Message);
                }
                finally
                {
                    // Runs even when enumeration throws, so the temporary group never outlives one
                    // call.
                    itemsRegister.Unregister();
                    _groupManager.DeleteGroup(serverGroupHandle);
                }
            }
        }

        private static IEnumOPCItemAttributes GetOpcItemAttributesEnumerator(object o)
        {
            var guid = typeof(IEnumOPCItemAttributes).GUID;
            ((IOPCItemMgt)o).CreateEnumerator(ref guid, out var iuEnum);
            return (IEnumOPCItemAttributes)iuEnum;
        }

        private void SetItemAttributesToModel(IDataItem dataItem, OPCITEMATTRIBUTES dataEntryAttributes)
        {
            dataItem.ValueType = dataEntryAttributes.vtCanonicalDataType;
            dataItem.AccessRights = dataEntryAttributes.dwAccessRights;
            var arrayEu = dataEntryAttributes.vEUInfo as Array;
            var type = dataEntryAttributes.dwEUType;
            //обработка
            switch (type)
            {
                case OPCEUTYPE.OPC_NOENUM:
                    dataItem.ItemType = ItemType.None;
                    break;
                case OPCEUTYPE.OPC_ANALOG:
                    // The analog range is read as the first element for the minimum and the last
                    // for the maximum; an empty array leaves both at 0.
                    var value = arrayEu.Cast<double>().ToList();
                    dataItem.ValueMin = value.FirstOrDefault();
                    dataItem.ValueMax = value.LastOrDefault();
                    dataItem.ItemType = ItemType.ValueAndRange;
                    break;
                case OPCEUTYPE.OPC_ENUMERATED:
                    var valueEnumeration = arrayEu.Cast<string>().ToList();
                    dataItem.ValueNames = new List<ValueListItem>();
                    // Both properties point to the same list, so names added below appear in both
                    // until ValueNames is replaced by the ordered copy.
                    dataItem.DiscreteListValues = dataItem.ValueNames;
                    // Without drive-specific values, each name's value is its array index counted
                    // from the array's lower bound, e.g. names A, B with lower bound 0 give values
                    // 0 and 1.
                    var enumResIndex = 0u;
                    if (arrayEu != null)
                        enumResIndex = (uint)arrayEu.GetLowerBound(0);
                    var driveACSX80Element = _mOpcServer.GetDrive(dataItem.OpcAddress) as OpcDriveACSX80;
                    if (driveACSX80Element == null)
                    {
                        foreach (var name in valueEnumeration)
                        {
                            dataItem.ValueNames.Add(new ValueListItem { Name = name, Value = enumResIndex });
                            enumResIndex++;
                        }
                        dataItem.ItemType = ItemType.Enumeration;
                        break;
                    }

                    // Enum values are paired with names by index, so valueEnumeration must have at
                    // least enumValues.Length entries.
                    var enumValues = (double[])driveACSX80Element.GetEnumValues(dataItem.OpcAddress + "/ENUM");
                    var ruleValues = (double[])_mOpcServer.ReadValue(dataItem.OpcAddress + "/VALUES", OPC_COM_VARENUM.VT_ARRAY | OPC_COM_VARENUM.VT_R8);
                    var allowedUO = (uint[])_mOpcServer.ReadValue(dataItem.OpcAddress + "/USERMAP", OPC_COM_VARENUM.VT_ARRAY | OPC_COM_VARENUM.VT_UI4);
                    if (enumValues == null)
                    {
                        dataItem.ItemType = ItemType.Enumeration;
                        break;
                    }

                    for (int i = 0; i < enumValues.Length; i++)
                    {
                        // Только допустимые значения
                        if (ruleValues != null && ruleValues.Length != 0 && !ruleValues.Contains(enumValues[i]))
                            continue;
                        // Fractional enum values are rounded by Convert.ToInt64, then cast to
                        // uint; for example 2.6 becomes 3.
                        dataItem.ValueNames.Add(new ValueListItem { Name = valueEnumeration[i], Value = (uint)Convert.ToInt64(enumValues[i]) });
                    }

                    if (allowedUO != null)
                    {
                        // Values missing from USERMAP get index -1 and sort first; OrderBy is
                        // stable, so their relative order is kept. For example, USERMAP {5, 2}
                        // puts value 5 before value 2.
                        var itemsOrdered1 = dataItem.ValueNames.OrderBy(vn => new List<uint>(allowedUO).FindIndex(uo => uo == vn.Value));
                        dataItem.ValueNames = itemsOrdered1.ToList();
                    }
                    // Reassigned because the sort replaced ValueNames with a new list.
                    dataItem.DiscreteListValues = dataItem.ValueNames;
                    dataItem.ItemType = ItemType.Enumeration;
                    break;
            }
        }

        public void Initialize(OpcServer server)
        {
            _mOpcServer = server;
        }

        private void ReleaseComObject(ref object o)
        {
            if (o == null)
                return;
            _opcComInteropProxy.ReleaseServer(o);
            o = null;
        }

        private (IOPCItemMgt, int) CreateGroupManagement(int retries)
        {
            IOPCItemMgt itemManagement;
            int serverGroupHandle;
            // The tick count gives each temporary group a distinct name between successive calls.
            itemManagement = _groupManager.CreateGroup(DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture), false, 10, out serverGroupHandle);
            if (itemManagement != null)
                return (itemManagement, serverGroupHandle);
            if (retries <= 0)
                return (null, -1);
            Thread.Sleep(11);
            return CreateGroupManagement(--retries);
        }
        #endregion

    }
}
