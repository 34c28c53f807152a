/*
 * Reads and writes OPC DA item values through COM interop, over two paths. One path registers the
 * requested addresses through an items register built from an IOPCItemMgt. It then calls
 * IOPCSyncIO Read or Write with the resulting server handles, converts the returned COM arrays and
 * unregisters the items in a finally block. The other path works only after Initialize has
 * supplied an IOPCItemIO, and reads and writes directly by item ID without registration. Reads are
 * serialized on one lock and the IOPCItemIO writes on another, while the sync IO write path takes
 * no lock; per-item HRESULT arrays become int arrays in GetErrors, are judged by IsErrorReturned,
 * and failed items map to null values.
 */
using Core.Lib.Interface;
using OpcRcw.Da;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Core.Modules.OpcServer.Wrapper
{
    internal class OpcAccessor : IOpcAccessor
    {
        #region Private data members

        /// <summary>
        /// HRESULT that OPC DA returns for an item ID the server does not recognize;
        /// IsErrorReturned can skip it and never logs it.
        /// </summary>
        private const int OPC_E_UNKNOWNITEMID = unchecked((int)0xC0040007);

        /// <summary>
        /// Source of the IOPCItemMgt and IOPCSyncIO interfaces used by the registration-based reads
        /// and writes when the caller does not pass its own.
        /// </summary>
        private readonly Core.Lib.Interface.ICommonGroupContainer commonGroupContainer;

        private readonly Core.Lib.Interface.ICustomLogger logger;

        /// <summary>
        /// Converts COM-allocated arrays returned by the server, such as HRESULTs and VARIANTs,
        /// into managed arrays.
        /// </summary>
        private readonly IOpcComInteropProxy opcComInteropProxy;

        /// <summary>
        /// Creates a per-call items register that adds addresses to a group and yields the server
        /// handles that the sync IO calls take.
        /// </summary>
        private readonly IOpcItemsRegisterFactory opcItemsRegisterFactory;

        /// <summary>
        /// Serializes every read, held across registration, the server call and unregistration so
        /// one read's sequence completes before another starts.
        /// </summary>
        private readonly object opcReadWriteLock = new object();

        private readonly IStructToPointerManager structToPointerManager;
        /// <summary>
        /// Serializes the writes that go through the IOPCItemIO group; it is separate from
        /// opcReadWriteLock, so such a write does not wait for a read.
        /// </summary>
        private readonly object writeLock = new object();

        // Actual group.
        private OpcRcw.Da.IOPCItemIO opcGroupItemIO;
        #endregion Private data members

        #region Constructor(s)
        /// <summary>
        /// Only stores the collaborators; no COM call happens here, and the item-ID paths stay
        /// unavailable until Initialize is called.
        /// </summary>
        public OpcAccessor(Core.Lib.Interface.ICustomLogger logger, Core.Lib.Interface.ICommonGroupContainer commonGroupContainer, IOpcComInteropProxy opcComInteropProxy, IOpcItemsRegisterFactory opcItemsRegisterFactory, IStructToPointerManager structToPointerManager)
        {
            this.commonGroupContainer = commonGroupContainer;
            this.logger = logger;
            this.opcComInteropProxy = opcComInteropProxy;
            this.opcItemsRegisterFactory = opcItemsRegisterFactory;
            this.structToPointerManager = structToPointerManager;
        }
        #endregion Constructor(s)

        #region Public properties

        public bool IsInitialized
        {
            get
            {
                // Gates the item-ID read and write paths: true once Initialize receives a non-null
                // IOPCItemIO, and false again after Initialize(null).
                return this.opcGroupItemIO != null;
            }
        }

        /// <summary>
        /// Turns the server's per-item HRESULT array into count ints; a zero pointer yields null
        /// without logging, while a failed conversion logs and yields null.
        /// </summary>
        public int[] GetErrors(ref System.IntPtr ptrToErrors, int count)
        {
            int[] errors = null;
            if (ptrToErrors == System.IntPtr.Zero)
            {
                return null;
            }
            // The deallocate flag hands freeing of the COM-allocated error array to the proxy, so
            // pErrors must not be freed again afterwards.
            errors = this.opcComInteropProxy.GetInt32s(ref ptrToErrors, count, deallocate: true);
            if (errors == null)
            {
                this.logger.Error(String.Format("OpcHelper.GetErrors: ptrToErrors={0}, count={1}", ptrToErrors, count));
                return null;
            }
            return errors;
        }

        #endregion Public properties

        #region Public Methods

        /// <summary>
        /// Sets the group used by the simple ReadValues, the format-less WriteValue and
        /// WriteValues; until it is called those return null or -1.
        /// </summary>
        public void Initialize(OpcRcw.Da.IOPCItemIO itemIO)
        {
            this.opcGroupItemIO = itemIO;
        }


        /// <summary>
        /// Finds the first non-zero HRESULT, optionally ignoring unknown-item codes. With skipping,
        /// {0, OPC_E_UNKNOWNITEMID, 5} gives 5, which is logged and returns true, and {0,
        /// OPC_E_UNKNOWNITEMID} gives 0 and returns false; without skipping the latter returns true
        /// but logs nothing. Null and empty arrays both count as no error.
        /// </summary>
        public bool IsErrorReturned(int[] errors, bool skipUnknownItemErrors)
        {
            if (errors == null)
            {
                this.logger.Warn("IsErrorReturned: errors is null");
                return false;
            }

            int firstError = skipUnknownItemErrors
                ? errors.FirstOrDefault(x => x != 0 && x != OPC_E_UNKNOWNITEMID)
                : errors.FirstOrDefault(x => x != 0);

            if (firstError == 0)
            {
                return false;
            }

            if (firstError != OPC_E_UNKNOWNITEMID)
            {
                this.logger.Error(string.Format("IsErrorReturned: firstError={0}", firstError));
            }

            return true;
        }


        /// <summary>
        /// Used after writes: converts and frees the error array, then checks it without skipping,
        /// so any non-zero entry counts as failure; a zero pointer yields null errors and therefore
        /// false.
        /// </summary>
        public bool IsErrorReturned(ref System.IntPtr ptrToErrors, int count)
        {
            var errors = this.GetErrors(ref ptrToErrors, count);
            return this.IsErrorReturned(errors, false);
        }

        /// <summary>
        /// Requests VT_EMPTY for every address, so the overload below receives a type array of
        /// matching length.
        /// </summary>
        public ItemState[] ReadItemStates(OpcRcw.Da.IOPCItemMgt itemMgt, OpcRcw.Da.IOPCSyncIO syncIO, string[] opcAddresses, bool useCache)
        {
            if (opcAddresses == null || opcAddresses.Length == 0)
            {
                this.logger.Error("opcAddresses is empty array or null");
                return null;
            }
            return this.ReadItemStates(itemMgt, syncIO, opcAddresses, Enumerable.Repeat(OPC_COM_VARENUM.VT_EMPTY, opcAddresses.Length).ToArray(), useCache);
        }
        /// <summary>
        /// Registers the addresses, reads them in one IOPCSyncIO call and returns one ItemState per
        /// server handle with Error set from the matching HRESULT; invalid arguments, failed
        /// registration or an exception give null.
        /// </summary>
        public ItemState[] ReadItemStates(OpcRcw.Da.IOPCItemMgt itemMgt, OpcRcw.Da.IOPCSyncIO syncIO, string[] opcAddresses, OPC_COM_VARENUM[] requestedDataTypes, bool useCache)
        {
            if (opcAddresses == null || opcAddresses.Length == 0)
            {
                this.logger.Error("opcAddresses is empty array or null");
                return null;
            }
            if (null == itemMgt)
            {
                this.logger.Error("ReadItemStates: itemMgt is null");
                return null;
            }
            if (null == syncIO)
            {
                logger.Error("ReadItemStates: syncIO is null");
                return null;
            }
            if (null == requestedDataTypes)
            {
                logger.Error("requestedDataTypes is null or has different size then opcAddresses");
                return null;
            }
            if (requestedDataTypes.Length != opcAddresses.Length)
            {
                logger.Error("requestedDataTypes is null or has different size then opcAddresses");
                return null;
            }

            var lockTaken = false;
            var localSyncObj = opcReadWriteLock;
            try
            {
                // lock for thread safety
                System.Threading.Monitor.Enter(localSyncObj, ref lockTaken);

                // A new register per call means the items exist in the group only for the duration
                // of this read.
                var itemRegister = this.opcItemsRegisterFactory.Create(itemMgt);
                OpcRcw.Da.OPCITEMDEF[] items = itemRegister.CreateOpcItemDefs(opcAddresses, requestedDataTypes, false, 0);
                bool registered = itemRegister.Register(items);
                // Nothing is read when registration fails; the caller gets null, the same as for
                // an invalid argument.
                if (!registered)
                {
                    return null;
                }


                nint pErrors = System.IntPtr.Zero;
                nint pItems = System.IntPtr.Zero;

                ItemState[] returnItemStates = null;

                // A cache read returns the server's cached value, while a device read asks the
                // server for a fresh value and is the only kind that is timed.
                var dataSource = (useCache ? OPCDATASOURCE.OPC_DS_CACHE : OPCDATASOURCE.OPC_DS_DEVICE);


                try
                {
                    var catchSTOPWATCH = new System.Diagnostics.Stopwatch();
                    catchSTOPWATCH.Start();
                    syncIO.Read(dataSource, itemRegister.ServerHandles.Length, itemRegister.ServerHandles, out pItems, out pErrors);
                    catchSTOPWATCH.Stop();
                    // Device reads feed LatencyAnalyzer only when no address contains "__Stop__";
                    // FirstOrDefault returns null when none matches.
                    if (!useCache)
                    {
                        if (opcAddresses.FirstOrDefault(x => x.Contains("__Stop__")) == null)
                        {
                            LatencyAnalyzer.Push(catchSTOPWATCH.Elapsed);
                        }
                    }
                    // The error count is the handle count, so errorsArray lines up index for index
                    // with the item states converted next.
                    int[] errorsArray = this.GetErrors(ref pErrors, itemRegister.ServerHandles.Length);

                    returnItemStates = this.Marshal_ToArray(ref pItems, itemRegister.ServerHandles.Length); // Internal OPC DA memory is re-used, don't free it

                    // Copying each HRESULT into its state lets GetValues later turn failed items
                    // into null.
                    for (var i = 0; i < itemRegister.ServerHandles.Length; i++)
                    {
                        returnItemStates[i].Error = errorsArray[i];
                    }

                    return returnItemStates;
                }
                catch (System.Exception e)
                {
                    this.logger.Error(@"Failed synchronously getting item value: " + e);
                    return null;
                }
                finally
                {
                    // Runs after success, exception or early return inside the try, removing the
                    // items this call added.
                    itemRegister.Unregister();
                }
            }
            finally
            {
                // Monitor.Enter with lockTaken lets this finally release the lock only if it was
                // actually acquired.
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(localSyncObj);
                }
            }
        }

        /// <summary>
        /// Uses the container's shared interfaces; if either is null, the overload logs and returns
        /// null.
        /// </summary>
        public ItemState[] ReadItemStates(string[] opcAddresses, bool useCache)
        {
            return ReadItemStates(commonGroupContainer.GetOpcItemMgt(), commonGroupContainer.GetOpcSyncIo(), opcAddresses, useCache);
        }



        /// <summary>
        /// Reads one item from the device, never the cache, in the requested format. It returns
        /// true with the first state's Value, or false with value null when sync IO is missing,
        /// registration fails, no state comes back or the call throws. The error array is converted
        /// and freed but does not decide the result.
        /// </summary>
        public bool ReadValue(string opcAddress, out object value, Core.Lib.Interface.OPC_COM_VARENUM format)
        {
            var lockTaken = false;
            var localSyncObj = opcReadWriteLock;
            try
            {
                // lock for thread safety
                System.Threading.Monitor.Enter(localSyncObj, ref lockTaken);
                var opcSyncIO = ((Core.Lib.Interface.IOpcAccessInterfacesProvider)commonGroupContainer).GetOpcSyncIo();

                if (null == opcSyncIO)
                {
                    value = null;
                    return false;
                }

                var itemRegister = this.opcItemsRegisterFactory.Create(((Core.Lib.Interface.IOpcAccessInterfacesProvider)commonGroupContainer).GetOpcItemMgt());
                // The format is cast through int into the same enum type, so it reaches the item
                // definition unchanged.
                var items = itemRegister.CreateOpcItemDefs(opcAddress, false, (Core.Lib.Interface.OPC_COM_VARENUM)((int)format), 0);
                bool registered = itemRegister.Register(items);
                if (!registered)
                {
                    value = null;
                    return false;
                }
                try
                {

                    System.IntPtr pItems = IntPtr.Zero, pErrors;

                    opcSyncIO.Read(OPCDATASOURCE.OPC_DS_DEVICE, itemRegister.ServerHandles.Length, itemRegister.ServerHandles, out pItems, out pErrors);

                    int[] errors = this.GetErrors(ref pErrors, items.Length);

                    var items_states = this.Marshal_ToArray(ref pItems, (int)itemRegister.ServerHandles.Length);

                    if (items_states == null || items_states.Length == 0)
                    {
                        value = null;
                        return false;
                    }

                    value = items_states[0].Value;
                    return true;
                }
                catch (System.Exception ex)
                {
                    this.logger.Error($"Failed getting item value: {ex.ToString()}");
                    value = null;
                    return false;
                }
                finally
                {
                    itemRegister.Unregister();
                }

            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(localSyncObj);
                }
            }
        }

        /// <summary>
        /// Reads with the container's interfaces and requests VT_EMPTY for each address, then maps
        /// item states to values.
        /// </summary>
        public object[] ReadValues(string[] opcAddresses, bool useCache)
        {
            return this.ReadValues(commonGroupContainer.GetOpcItemMgt(), commonGroupContainer.GetOpcSyncIo(), opcAddresses, useCache);
        }

        /// <summary>
        /// Passes the caller's formats to the type-taking ReadItemStates; null addresses give
        /// GetValues a length of 0, so the result is an empty array rather than null.
        /// </summary>
        public object[] ReadValues(string[] opcAddresses, Core.Lib.Interface.OPC_COM_VARENUM[] requestedFormats, bool useCache)
        {
            return GetValues(
                this.ReadItemStates(
                    commonGroupContainer.GetOpcItemMgt(),
                    commonGroupContainer.GetOpcSyncIo(),
                    opcAddresses,
                    requestedFormats,
                    useCache
                ),
                opcAddresses?.Length ?? 0);
        }

        /// <summary>
        /// Null or empty addresses return null here, but a failed read returns an array of nulls
        /// sized to the address count, because GetValues fills it from null states.
        /// </summary>
        public object[] ReadValues(OpcRcw.Da.IOPCItemMgt itemMgt, OpcRcw.Da.IOPCSyncIO syncIO, string[] opcAddresses, bool useCache)
        {
            if (opcAddresses == null || opcAddresses.Length == 0)
            {
                this.logger.Error("opcAddresses is empty array or null");
                return null;
            }

            var itemStates = this.ReadItemStates(itemMgt, syncIO, opcAddresses, useCache);

            return GetValues(itemStates, opcAddresses.Length);
        }

        // Simple read
        public object[] ReadValues(string[] opcAddresses)
        {
            // Checked before the address check, so an uninitialized accessor returns null without
            // logging.
            if (!this.IsInitialized)
            {
                return null;
            }
            if (opcAddresses == null)
            {
                this.logger.Debug("ReadValue: Can't read item because group is not initialized.");
                return null;
            }
            lock (opcReadWriteLock)
            {
                var pValues = System.IntPtr.Zero;
                var pErrors = System.IntPtr.Zero;
                var pQualities = IntPtr.Zero;
                var pTimestamps = IntPtr.Zero;

                try
                {
                    var n = opcAddresses.Length;
                    // Reads by item ID through IOPCItemIO without registering items, passing a max
                    // age of 0 for each of the n items.
                    this.opcGroupItemIO.Read(n, opcAddresses, new int[n], out pValues, out pErrors, out pQualities, out pTimestamps);
                    // Only the values are converted and their memory released here; errors,
                    // qualities and timestamps are not read, only freed in the finally block.
                    return this.opcComInteropProxy.GetVARIANTs(ref pValues, opcAddresses.Length, true);
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // A thread abort returns null without logging, unlike the other exceptions
                    // below.
                    return null;
                }
                catch (System.Exception e)
                {
                    this.logger.Error(@"Failed synchronously reading the group: " + e);
                    return null;
                }
                finally
                {
                    // pValues is only cleared, not freed, because GetVARIANTs was asked to
                    // deallocate it.
                    pValues = IntPtr.Zero;
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pErrors);
                    pErrors = IntPtr.Zero;
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pQualities);
                    pQualities = IntPtr.Zero;
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pTimestamps);
                    pTimestamps = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Writes one value by item ID through IOPCItemIO, returning 0 on success and -1 when not
        /// initialized or when the server reports an error.
        /// </summary>
        public int WriteValue(string opcAddress, object value)
        {
            lock (writeLock)
            {
                if (!this.IsInitialized)
                {
                    return -1;
                }

                try
                {
                    var itemAddresses = new string[] { opcAddress };
                    var values = new object[] { value };
                    var vqt = new OpcRcw.Da.OPCITEMVQT[values.Length];
                    uint i = 0;
                    while (i < values.Length)
                    {
                        vqt[i].vDataValue = values[i];
                        // Leaving both flags 0 tells WriteVQT to write only the value, without a
                        // quality or timestamp.
                        vqt[i].bQualitySpecified = 0;
                        vqt[i].bTimeStampSpecified = 0;
                        i++;
                    }
                    IntPtr pErrors;
                    this.opcGroupItemIO.WriteVQT(itemAddresses.Length, itemAddresses, vqt, out pErrors);
                    // Any non-zero HRESULT, including unknown-item, counts as a failure here.
                    if (IsErrorReturned(ref pErrors, itemAddresses.Length))
                    {
                        this.logger.Error(string.Format("Message failed writing {0}={1}.", opcAddress, value));
                        return -1;
                    }
                    return 0;
                }
                catch (System.Exception e)
                {
                    this.logger.Error(@"Failed synchronously writing item value: " + e.Message);
                    // An exception here returns -1, the same code as a server-reported failure.
                    return -1;
                }
            }
        }

        /// <summary>
        /// Registers the address with the given format, then writes through IOPCSyncIO. It returns
        /// false on failed registration, missing sync IO, a server-reported error or an exception,
        /// and true otherwise; once the write is attempted, the register is removed in finally.
        /// </summary>
        public bool WriteValue(string opcAddress, object value, Core.Lib.Interface.OPC_COM_VARENUM format)
        {
            IOpcItemsRegister opcItemsRegister = this.opcItemsRegisterFactory
                .Create(this.commonGroupContainer.GetOpcItemMgt());
            OpcRcw.Da.OPCITEMDEF[] opcItemDefs = opcItemsRegister.CreateOpcItemDefs(opcAddress, false, format, 0);

            if (!opcItemsRegister.Register(opcItemDefs))
            {
                return false;
            }

            OpcRcw.Da.IOPCSyncIO opcSyncIO = (OpcRcw.Da.IOPCSyncIO)this.commonGroupContainer.GetOpcSyncIo();
            if (opcSyncIO == null)
            {
                logger.Debug("WriteValue: syncIO is null");
                return false;
            }

            try
            {
                IntPtr pErrors;
                opcSyncIO.Write(opcItemsRegister.ServerHandles.Length, (int[])opcItemsRegister.ServerHandles, new object[] { value }, out pErrors);

                if (this.IsErrorReturned(ref pErrors, opcItemsRegister.ServerHandles.Length))
                {
                    logger.Error("Message failed writing item.");
                    return false;
                }

                return true;
            }
            catch (System.Exception e)
            {
                logger.Error($"Exception writing item value :{e.ToString()}");
                return false;
            }
            finally
            {
                opcItemsRegister.Unregister();
            }
        }

        /// <summary>
        /// Writes the values referenced by the given OPC addresses.
        /// </summary>
        /// <param name="opcAddresses">The OPC addresses.</param>
        /// <param name="values">The values.</param>
        /// <returns>0 on success, otherwise an error code.</returns>
        public int WriteValues(string[] opcAddresses, object[] values)
        {
            if (!this.IsInitialized)
            {
                return -1;
            }
            if (opcAddresses == null)
            {
                return -1;
            }
            if (opcAddresses.Length == 0)
            {
                return -1;
            }
            if (values == null)
            {
                return -1;
            }

            // Arguments are checked before taking writeLock, so rejected calls never wait for a
            // write in progress.
            lock (writeLock)
            {
                try
                {
                    IntPtr pErrors;
                    // Each value becomes an OPCITEMVQT with only vDataValue set; the default flags
                    // leave quality and timestamp unspecified, and values pair with addresses by
                    // position.
                    this.opcGroupItemIO.WriteVQT(opcAddresses.Length, opcAddresses, values.Select(v => new OpcRcw.Da.OPCITEMVQT() { vDataValue = v }).ToArray(), out pErrors);
                    if (IsErrorReturned(ref pErrors, opcAddresses.Length))
                    {
                        this.logger.Error("message failed writing items.");
                        return -1;
                    }
                    return 0;
                }
                catch (System.Exception e)
                {
                    this.logger.Error("exception writing item value :" + e);
                    // An exception returns 1, distinct from the -1 used for rejected arguments and
                    // server-reported errors.
                    return 1;
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Joins the two 32-bit halves of a FILETIME into a UTC DateTime. The low half is cast to
        /// uint first: with high 1 and low -1 the value is 0x1FFFFFFFF, whereas a sign-extended -1
        /// would set every bit. A negative high half yields a DateTime of 0 ticks.
        /// </summary>
        private static DateTime OpcTimestampToDateTime(OpcRcw.Da.FILETIME a)
        {
            if (a.dwHighDateTime < 0) // read error
            {
                return new DateTime(0);
            }
            uint low = (uint)a.dwLowDateTime;
            return DateTime.FromFileTimeUtc(((long)a.dwHighDateTime) << 32 | low);
        }

        /// <summary>
        /// Always yields exactly length slots: a null state array gives all nulls, and an item with
        /// a non-zero Error stays null. States {A ok, B failed} with length 3 give {A.Value, null,
        /// null}.
        /// </summary>
        private static object[] GetValues(ItemState[] a, int length)
        {
            if (a == null)
            {
                return new object[length];
            }
            var values = new object[length];
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i].Error != 0)
                {
                    values[i] = null;
                    continue;
                }
                values[i] = a[i].Value;
            }
            return values;
        }

        /// <summary>
        /// Reads count OPCITEMSTATE structs from the server's pointer and converts each into an
        /// ItemState; a null read yields null, and an entry with a null value keeps the array's
        /// default.
        /// </summary>
        private ItemState[] Marshal_ToArray(ref System.IntPtr pointer, int count)
        {
            OpcRcw.Da.OPCITEMSTATE[] opcItemStates = structToPointerManager
                .ReadArray<OpcRcw.Da.OPCITEMSTATE>(pointer, count);

            if (opcItemStates == null)
            {
                return null;
            }

            var itemstates = new ItemState[opcItemStates.Length];
            for (int i = 0; i < opcItemStates.Length; i++)
            {
                var opcItemState = opcItemStates[i];
                if (opcItemState.vDataValue == null)
                {
                    continue;
                }
                itemstates[i] = new ItemState()
                {
                    ClientHandle = opcItemState.hClient,
                    TimeStamp = OpcTimestampToDateTime(opcItemState.ftTimeStamp),
                    Quality = opcItemState.wQuality,
                    Value = opcItemState.vDataValue,
                };
            }
            return itemstates;
        }


        #endregion Private Methods
    }
}
