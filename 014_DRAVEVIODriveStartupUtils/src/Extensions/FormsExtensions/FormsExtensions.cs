/*
 * Marshals work onto a WinForms control's thread, ties WPF windows to WinForms owners, and adds
 * small helpers for controls and tree views. The Invoke helpers either queue an action with
 * BeginInvoke or block with Invoke, and they skip the action when the control is null or disposed.
 * AssignOwnerToWpfWindow stores a control's handle as a WPF window's interop owner, and
 * ShowWpfWindowOwner later reads that handle back to bring the owner forward. The other helpers
 * walk control trees and tree nodes recursively, force handle creation, build parent-to-child name
 * paths, center a control in its parent and clear radio buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Core.Lib.Extensions;
using Utils.Extensions;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions
{
    public static class FormsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignOwnerToWpfWindow(this Window window, Control owner)
        {
            // A null owner leaves the window's current owner unchanged. Reading owner.Handle below
            // creates the WinForms handle if it does not exist yet.
            if (owner == null)
            {
                return;
            }

            if (window != null)
            {
                // ShowWpfWindowOwner reads this same Owner value back to find the control to
                // raise.
                new WindowInteropHelper(window).Owner = owner.Handle;
            }
        }

        /// <summary>
        /// Execute an action on the GUI thread of this Control. This method
        /// is non-blocking, and will continue after scheduling the action.
        /// </summary>
        /// <param name="source">The source Control.</param>
        /// <param name="action">The action to perform.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BeginInvokeOnGui(this Control source, Action action)
        {
            //Don't want to fail if the source is null.
            if (source == null)
            {
                return;
            }
            // A disposed control can no longer marshal calls, so the action is silently dropped.
            if (source.IsDisposed)
            {
                return;
            }
            // InvokeRequired is true only off the thread that owns the handle. On the GUI thread
            // the action runs at once and synchronously, despite the non-blocking summary.
            if (source.InvokeRequired)
            {
                source.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Execute an action on the GUI thread of this Control. This method
        /// is non-blocking, and will continue after scheduling the action.
        /// </summary>
        /// <param name="source">The source Control.</param>
        /// <param name="action">The action to perform.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BeginInvokeOnGui<T>(this T source, Action<T> action) where T : Control
        {
            //Don't want to fail if the source is null.
            if (source == null)
            {
                return;
            }
            if (source.IsDisposed)
            {
                return;
            }
            if (source.InvokeRequired)
            {
                // The source is passed as the delegate's argument, so the action receives the
                // control typed as T.
                source.BeginInvoke(action, source);
            }
            else
            {
                action(source);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Control CenterParent(this Control control)
        {
            // This needs a non-null Parent. For example, a parent client width of 400 and a
            // control width of 100 give a Left of 150; integer division rounds an odd gap down.
            control.Left = (control.Parent.ClientSize.Width - control.Width) / 2;
            control.Top = (control.Parent.ClientSize.Height - control.Height) / 2;

            return control;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateHandle(this Control source, IDSLoggerManager loggerManager)
        {
            CreateHandle(source, true, loggerManager);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateHandle(this Control source, bool withChildControls, IDSLoggerManager loggerManager)
        {
            if (loggerManager != null)
            {
                // The log call runs for each control visited, so when children are included every
                // descendant is logged too.
                loggerManager.LogImportantInfo(StringResources.FormHandle, source.Name);
            }

            // Reading Handle forces the native window to be created now, so later InvokeRequired
            // and BeginInvoke calls work before the control is shown.
            _ = source.Handle;

            if (!withChildControls)
            {
                return;
            }

            foreach (Control control in source.Controls)
            {
                // Children always recurse with true, so the whole subtree below gets handles.
                CreateHandle(control, true, loggerManager);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Control> GetAllSubControls<T>(this Control control)
        {
            var controlList = control.Controls.Cast<Control>();
            // Each child's descendants come first and the direct children are appended after them.
            // The type filter applies to all of them, so a non-matching container is dropped while
            // its matching children are kept. The query is lazy and walks the tree again on each
            // enumeration.
            return controlList.SelectMany(ctrl => ctrl.GetAllSubControls<T>())
                              .Concat(controlList)
                              .Where(c => c is T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFullName(this Control control)
        {
            // Recursion ends at the topmost control. For example, a button "Ok" in panel "Top" on
            // form "Main" yields "Main", "Top" and "Ok" joined by Separator.
            if (control.Parent == null)
            {
                return control.Name;
            }

            return control.Parent.GetFullName() + StringUtils.Separator + control.Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InvokeOnGui(this Control source, Action action)
        {
            //Don't want to fail if the source is null.
            if (source == null)
            {
                return;
            }
            if (source.IsDisposed)
            {
                return;
            }
            if (source.InvokeRequired)
            {
                // Unlike BeginInvokeOnGui, this blocks the caller until the GUI thread has run the
                // action.
                source.Invoke(action);
            }
            else
            {
                action();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InvokeOnGui<T>(this T source, Action<T> action) where T : Control
        {
            //Don't want to fail if the source is null.
            if (source == null)
            {
                return;
            }
            if (source.IsDisposed)
            {
                return;
            }
            if (source.InvokeRequired)
            {
                source.Invoke(action, source);
            }
            else
            {
                action(source);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowWpfWindowOwner(this Window window)
        {
            var handle = new WindowInteropHelper(window).Owner;
            // A zero handle means no owner was assigned, so nothing is raised.
            if (handle != IntPtr.Zero)
            {
                // FromHandle returns null when the handle does not belong to a WinForms control in
                // this process.
                Control controlWithOwnerHandle = Control.FromHandle(handle);
                if (controlWithOwnerHandle != null)
                {
                    controlWithOwnerHandle.Focus();
                    if (controlWithOwnerHandle is Form controlWithOwnerHandleAsForm)
                    {
                        // TopMost is forced on briefly so BringToFront lifts the form above other
                        // windows, then restored so the form keeps its earlier setting.
                        var wasTopMost = controlWithOwnerHandleAsForm.TopMost;
                        controlWithOwnerHandleAsForm.TopMost = true;
                        controlWithOwnerHandle.BringToFront();
                        controlWithOwnerHandleAsForm.TopMost = wasTopMost;
                    }
                    else
                    {
                        controlWithOwnerHandle.BringToFront();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraversePreorder(this TreeView source, Action<TreeNode> action)
        {
            // An empty tree does nothing. Starting from the first root is enough, because the
            // private overload follows NextNode through the other roots.
            if (source.Nodes.Count > 0)
            {
                TraversePreorder(source.Nodes[0], action);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UncheckAll(this IEnumerable<RadioButton> radioButtons)
        {
            radioButtons.ForEach(btn => btn.Checked = false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TraversePreorder(TreeNode node, Action<TreeNode> action)
        {
            // Each node is visited before its children, then its first child's subtree, then its
            // next sibling. Sibling steps also nest, so recursion depth grows with the number of
            // siblings as well as with tree depth.
            action(node);
            if (node.FirstNode != null)
            {
                TraversePreorder(node.FirstNode, action);
            }
            if (node.NextNode != null)
            {
                TraversePreorder(node.NextNode, action);
            }
        }

    }
}
