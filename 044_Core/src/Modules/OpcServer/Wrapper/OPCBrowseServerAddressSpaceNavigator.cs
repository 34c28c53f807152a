/*
 * Moves a cursor through an OPC DA server's address space and lists what is at the current
 * position, using a COM IOPCBrowseServerAddressSpace handed in through Initialize. Until
 * Initialize receives a non-null browser, every public method returns an empty result or false
 * without calling the server. All methods share that one browser, whose browse position is kept by
 * the server: GetBranchesNames, GetLeavesNames and GetItemId act on whatever position NavigateTo
 * or GoToRootFrom last left. NavigateTo goes down one level per path element and GoToRootFrom goes
 * up one level per element, so when both succeed for the same group the position returns to where
 * it started.
 */
using Core.Lib.Interface;
using OpcRcw.Da;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Modules.OpcServer.Wrapper
{
/// <summary>
/// Клас навігатора за дверевом (Windows\OPC)
/// </summary>
    internal class OPCBrowseServerAddressSpaceNavigator
        : IOPCBrowseServerAddressSpaceNavigator
    {
        private readonly ICustomLogger logger;
        /// <summary>
        /// Null until Initialize; IsInitialized depends only on it, so passing null to Initialize
        /// puts the navigator back into the uninitialized state.
        /// </summary>
        private IOPCBrowseServerAddressSpace browser;

        public OPCBrowseServerAddressSpaceNavigator(ICustomLogger logger)
        {
            this.logger = logger;
        }

        public bool IsInitialized
        {
            get
            {
                return browser != null;
            }
        }

        public IList<string> GetBranchesNames()
        {
            return Browse(OPCBROWSETYPE.OPC_BRANCH);
        }

        public string GetItemId(string name)
        {
            if (!IsInitialized)
            {
                return string.Empty;
            }

            try
            {
                string itemId;
                // Asks the server to turn a name at the current browse position into its item ID;
                // a COM failure is logged and returned as an empty string, the same value returned
                // when uninitialized, so callers cannot tell the two cases apart.
                browser.GetItemID(name, out itemId);
                return itemId;
            }
            catch (Exception ex)
            {
                logger.Error("Failed attempt to get ItemId by name=" + ex.Message);
                return string.Empty;
            }
        }

        public IList<string> GetLeavesNames()
        {
            return Browse(OPCBROWSETYPE.OPC_LEAF);
        }

        public bool GoToRootFrom(IOpcGroup parent)
        {
            if (!IsInitialized)
            {
                return false;
            }

            // A null parent means there is nothing to climb, so it counts as success.
            if (parent == null)
            {
                return true;
            }

            // Goes up one level for each element of parent.Path, in the path's stored order; if a
            // step throws, the method returns false with the position left part-way up.
            using (IEnumerator<IOpcGroup> enumerator = parent.Path.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IOpcGroup current = enumerator.Current;
                    try
                    {
                        browser.ChangeBrowsePosition(OPCBROWSEDIRECTION.OPC_BROWSE_UP, current.Name);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Unknown error at attempt to go to root node = " + ex.Message);
                        return false;
                    }
                }
            }

            return true;
        }

        public void Initialize(IOPCBrowseServerAddressSpace browser)
        {
            this.browser = browser;
        }

        public bool NavigateTo(IOpcGroup parent)
        {
            if (!IsInitialized)
            {
                return false;
            }

            // A null parent or a null path both count as success with no movement.
            IList<IOpcGroup> path = parent != null ? parent.Path : null;
            if (path == null)
            {
                return true;
            }

            // Goes down one level per element, in the reverse of the order GoToRootFrom uses; a
            // failed step returns false without logging, and earlier steps are not undone.
            using (IEnumerator<IOpcGroup> enumerator = Enumerable.Reverse(parent.Path).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IOpcGroup current = enumerator.Current;
                    try
                    {
                        browser.ChangeBrowsePosition(OPCBROWSEDIRECTION.OPC_BROWSE_DOWN, current.Name);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static IList<string> ReadStrings(object iterator)
        {
            if (iterator == null)
            {
                return new List<string>();
            }

            List<string> result = new List<string>();
            int count = 0;
            // Each RemoteNext call fills at most 10 slots and count says how many are valid, so
            // only the first count entries are kept; for example 23 names arrive as 10, 10 and 3,
            // and the next call returns 0, which ends the loop.
            string[] array = new string[10];
            do
            {
                try
                {
                    ((IEnumString)iterator).RemoteNext(array.Length, array, out count);
                    result.AddRange(Enumerable.Take(array, count));
                }
                catch
                {
                    // An exception stops reading and returns what earlier batches collected; names
                    // from the failing call are dropped.
                    break;
                }
            }
            while (count > 0);

            return result;
        }

        private IList<string> Browse(OPCBROWSETYPE name)
        {
            if (!IsInitialized)
            {
                return new List<string>();
            }

            IEnumString enumerator;
            // Passes an empty filter and zero for the data-type and access-rights arguments; an
            // exception from this call is not caught here and reaches the caller.
            browser.BrowseOPCItemIDs(name, string.Empty, 0, 0, out enumerator);
            return ReadStrings(enumerator);
        }
    }
}
