using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Accessibility;

namespace DRAVEVIO.DriveStartup.Utils.Automation
{
    /// <summary>
    /// Implements <see cref="IAccessibilityInfoStructureBuilder"/>.
    /// </summary>
    public partial class AccessibilityInfoStructureBuilder : IAccessibilityInfoStructureBuilder
    {
        /// <summary>
        /// The Id of <see cref="IAccessible"/> service.
        /// </summary>
        private readonly Guid _iAccessibleGuidId = new Guid(0x618736e0, 0x3c3d, 0x11cf, 0x81, 0x0c, 0x00, 0xaa, 0x00, 0x38, 0x9b, 0x71);
        /// <summary>
        /// The Id of IAccessible2 interface.
        /// </summary>
        private readonly Guid _accGuidId = new Guid(0xe89f726e, 0xc4f4, 0x4c19, 0xbb, 0x19, 0xb6, 0x47, 0xd7, 0xfa, 0x84, 0x78);

        /// <summary>
        /// Gets the structure of accessibility and UI automation element.
        /// </summary>
        /// <param name="hWnd">The window handler whose structure is needed.</param>
        /// <returns>The accessibility info structure.</returns>
        public AccessibilityInfo GetStructure(IntPtr hWnd)
        {
            // Returns null when the window yields no IAccessible, including when a call throws;
            // the result is then Empty with no children.
            var rootAccessible = this.GetIAccessibleFromSystemCollection(hWnd);
            if (rootAccessible == null)
                return AccessibilityInfo.Empty;

            var accessibilityContentBuilderContext = this.FillAccessibilityContentBuilderContext(rootAccessible);
            // Children are only walked for a filled node; Empty is shared and must never receive
            // children.
            if (accessibilityContentBuilderContext != AccessibilityInfo.Empty)
                accessibilityContentBuilderContext.Children = this.GetChildrenAccessibilityContentBuildingContext(rootAccessible, accessibilityContentBuilderContext);

            return accessibilityContentBuilderContext;
        }

        /// <summary>
        /// Fills <see cref="AccessibilityInfo"/> with data extracted from the given accessible instance.
        /// </summary>
        /// <param name="accessible">An instance of <see cref="IAccessible"/> from which data is to be extracted.</param>
        /// <returns>An instance of partially filled <see cref="AccessibilityInfo"/> if the given object is not NULL,
        /// otherwise empty instance.</returns>
        private AccessibilityInfo FillAccessibilityContentBuilderContext(IAccessible accessible)
        {
            var accessibilityContentBuilderContext = AccessibilityInfo.Empty;
            if (accessible == null)
                return accessibilityContentBuilderContext;

            // From here a fresh instance is returned even if every property read fails, so callers
            // comparing to Empty only filter null input.
            accessibilityContentBuilderContext = new AccessibilityInfo();
            try
            {
                // Child id 0 (CHILDID_SELF) asks the object about itself rather than one of its
                // simple children.
                accessibilityContentBuilderContext.Name = (string)accessible.get_accName(0);
            }
            catch (COMException e) when (e.ErrorCode == -2147352573)
            {
                accessibilityContentBuilderContext.Name = null;
            }
            accessibilityContentBuilderContext.Role = (System.Windows.Forms.AccessibleRole)accessible.get_accRole(0);
            accessibilityContentBuilderContext.State = (System.Windows.Forms.AccessibleStates)accessible.get_accState(0);
            try
            {
                // Value is read only for Text roles, so other roles keep a null Value even when
                // the object reports one.
                if (accessibilityContentBuilderContext.Role == System.Windows.Forms.AccessibleRole.Text)
                    accessibilityContentBuilderContext.Value = (string)accessible.get_accValue(0);
            }
            catch (COMException e) when (e.ErrorCode == -2147352573)
            {
                accessibilityContentBuilderContext.Value = null;
            }

            return accessibilityContentBuilderContext;
        }

        /// <summary>
        /// Extract <see cref="IAccessible"/> instance from accessible <see cref="IntPtr"/>.
        /// </summary>
        /// <param name="systemCollection">The accessible <see cref="IntPtr"/> from which <see cref="IAccessible"/> is to be extracted.</param>
        /// <returns>An <see cref="IAccessible"/> instance from the accessible <see cref="IntPtr"/> if available, otherwise null.</returns>
        private IAccessible GetIAccessibleFromSystemCollection(IntPtr systemCollection)
        {
            IAccessible rootAccessible = null;

            try
            {
                // Attempt to get IAccessible interface from "SystemIAccessible"
                if (AccessibleObjectFromWindow(systemCollection.ToInt32(), 0x00000000, _iAccessibleGuidId.ToByteArray(), out rootAccessible) == 0)
                    return rootAccessible;

                // If not found, attempt to get IAccessible interface from the special children objects having known IDs.
                // This is applicable for MSAA servers where the non-client area has special IDs.
                // NOTE : Internaly, standard MSAA implementations supply standard objects for a set of special child IDs regardless of whether you implement
                // them explicitly     or not.
                foreach (uint idChild in Enumerable.Cast<uint>(Enum.GetValues(typeof(IdChild))))
                {
                    // Already checked with 0 as child ID.
                    if (idChild == 0x00000000)
                        continue;

                    // Any non-zero HRESULT moves on to the next id instead of failing the whole
                    // lookup.
                    if (AccessibleObjectFromWindow(systemCollection.ToInt32(), idChild, _iAccessibleGuidId.ToByteArray(), out rootAccessible) != 0)
                        continue;

                    // A success code can still come with a null object, which would otherwise end
                    // the search with nothing.
                    if (rootAccessible == null)
                        continue;

                    return rootAccessible;
                }
            }
            catch
            {
                // Any exception, including an overflow from ToInt32 on a 64-bit handle, is
                // reported as no accessible object.
                return null;
            }

            // Reached only when every id failed; holds whatever the last attempt left, normally
            // null.
            return rootAccessible;
        }

        /// <summary>
        /// Extracts children's data iteratively from the given <see cref="IAccessible"/> and parent <see cref="AccessibilityInfo"/>.
        /// </summary>
        /// <param name="accessible">An accessible instance whose children's data is to be extracted.</param>
        /// <param name="accessibilityInfo">The parent's info where the children are to be added.</param>
        /// <returns>An accessibility info having the children's info if available, otherwise null.</returns>
        private List<AccessibilityInfo> GetChildrenAccessibilityContentBuildingContext(IAccessible accessible, AccessibilityInfo accessibilityInfo)
        {
            if (accessible == null || accessibilityInfo == null)
                return new List<AccessibilityInfo>();

            List<AccessibilityInfo> accessibilityInfoList = new List<AccessibilityInfo>();
            // Iterate through all child objects
            var childIds = new object[accessible.accChildCount];
            if (AccessibleChildren(accessible, 0, accessible.accChildCount, childIds, out _) != 0)
                return new List<AccessibilityInfo>();

            if (childIds == null)
                return new List<AccessibilityInfo>();

            foreach (var childId in childIds)
            {
                // Simple children come back as integer ids rather than IAccessible objects; they
                // are skipped, so only full objects appear in the tree.
                if (!(childId is IAccessible iAccessibleChild))
                    continue;
                    
                var childAccessibilityInfo = FillAccessibilityContentBuilderContext(iAccessibleChild);
                if (childAccessibilityInfo == AccessibilityInfo.Empty)
                    continue;

                childAccessibilityInfo.Parent = accessibilityInfo;
                // Recursion depth equals the tree depth, so a very deep window can exhaust the
                // stack.
                childAccessibilityInfo.Children = GetChildrenAccessibilityContentBuildingContext(iAccessibleChild, childAccessibilityInfo);
                accessibilityInfoList.Add(childAccessibilityInfo);
            }

            return accessibilityInfoList;
        }
    }
}
