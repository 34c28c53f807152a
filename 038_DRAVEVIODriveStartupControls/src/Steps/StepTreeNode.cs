/*
 * Shows one wizard step as a Windows Forms tree node whose icon and text colour follow the step's
 * read-only flag, state and enabled flag. The constructor subscribes to the step's change events
 * and to the browser's Cleared event. Each handler returns early once the node is disposed and
 * otherwise queues its work onto the GUI thread through the browser. Visibility and
 * translated-text changes are passed to the browser rather than handled here. Dispose and
 * OnBrowserCleared both detach the handlers.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DataStructures;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Action = System.Action;

namespace DRAVEVIO.DriveStartup.Controls.Steps
{
	public class StepTreeNode : TreeNode, IComparable<StepTreeNode>, IDisposable
	{
		protected SynchronizationContext m_synchronizationContext;
		private DRAVEVIO.DataStructures.TreeNode<IWizardStep> m_Node;
		protected readonly IDSLoggerManager m_loggerManager;
		private WizardStepsBrowser m_Browser;

		public StepTreeNode(WizardStepsBrowser browser, DRAVEVIO.DataStructures.TreeNode<IWizardStep> node, IDSLoggerManager loggerManager)
		{
			m_Browser = browser;
			m_Node = node;
			m_loggerManager = loggerManager;
			// Captured so that Invoke can later run work on the thread that built the node,
			// normally the UI thread.
			m_synchronizationContext = SynchronizationContext.Current;
			// Detached again by OnBrowserCleared and Dispose.
			m_Browser.Cleared += OnBrowserCleared;
			// With no node or no step, nothing is subscribed, Step stays null and the icon and
			// font are left unchanged.
			if (m_Node?.Value != null)
			{
				m_Node.Value.EnabledChanged += OnStepEnabledChanged;
				m_Node.Value.VisbleChanged += OnStepVisibleChanged;
				m_Node.Value.StateChanged += OnStepStateChanged;
				m_Node.Value.TranslatedTextsChanged += OnStepTranslatedTextsChanged;
			}
			UpdateIconAndFont();
		}

		public virtual bool IsDisposed { get; private set; }

		public virtual IWizardStep Step => m_Node?.Value;

		internal virtual bool Removed { get; set; }

		public virtual Color CalculateForeColor()
		{
			if (IsDisposed || Step == null)
				return Color.Gray;

			if (!Step.Enabled)
				return Color.Gray;

			return Color.Black;
		}

		/// <summary>
		/// Orders nodes by the step's index in the underlying data tree, so a step at index 1 sorts
		/// before one at index 3.
		/// </summary>
		public virtual int CompareTo(StepTreeNode y)
		{
			return Comparer<int>.Default.Compare(m_Node.Index, y.m_Node.Index);
		}

		public virtual void Dispose()
		{
			try
			{
				m_synchronizationContext = null;
				if (m_Node?.Value != null)
				{
					m_Node.Value.EnabledChanged -= OnStepEnabledChanged;
					m_Node.Value.VisbleChanged -= OnStepVisibleChanged;
					m_Node.Value.StateChanged -= OnStepStateChanged;
					m_Node.Value.TranslatedTextsChanged -= OnStepTranslatedTextsChanged;
				}
				m_Node = null;
				if (m_Browser != null)
				{
					m_Browser.Cleared -= OnBrowserCleared;
				}
				m_Browser = null;
				NodeFont = null;
			}
			finally
			{
				// Set in finally so the node counts as disposed and its handlers stop reacting
				// even if unsubscribing throws.
				IsDisposed = true;
			}
		}

		/// <summary>
		/// Send is synchronous, so this blocks until the action has finished on the captured
		/// context.
		/// </summary>
		public virtual void Invoke(Action action)
		{
			m_synchronizationContext.Send(state => action(), null);
		}

		protected virtual void UpdateIconAndFont()
		{
			int iconIndex;
			if (IsDisposed || Step == null)
			{
				return;
			}
			if (this is DriveStepTreeNode)
			{
				Console.WriteLine("");
			}
			// Read-only steps always use image 4; otherwise the numeric value of State picks the
			// image, so a state with value 2 shows image 2.
			if (Step.IsReadOnly)
				iconIndex = 4;
			else
				iconIndex = (int)Step.State;
			ImageIndex = iconIndex;
			SelectedImageIndex = iconIndex;
			ForeColor = CalculateForeColor();
		}

		/// <summary>
		/// Stops step updates when the browser is cleared, without marking this node disposed.
		/// </summary>
		void OnBrowserCleared(object a, EventArgs c)
		{
			if (m_Browser != null)
			{
				m_Browser.Cleared -= OnBrowserCleared;
			}
			if (m_Node?.Value != null)
			{
				m_Node.Value.EnabledChanged -= OnStepEnabledChanged;
				m_Node.Value.VisbleChanged -= OnStepVisibleChanged;
				m_Node.Value.StateChanged -= OnStepStateChanged;
			}
		}

		void OnStepEnabledChanged(object a, EventArgs c)
		{
			if (IsDisposed)
			{
				return;
			}
			// Step events may arrive off the UI thread, so the icon refresh is queued through the
			// browser instead of touching the control here.
			m_Browser.BeginInvokeOnGui(() => UpdateIconAndFont());
		}

		void OnStepStateChanged(object a, EventArgs c)
		{
			if (IsDisposed)
			{
				return;
			}
			m_Browser.BeginInvokeOnGui(() => UpdateIconAndFont());
		}

		void OnStepVisibleChanged(object a, EventArgs c)
		{
			if (IsDisposed)
			{
				return;
			}
			// The browser decides how a visibility change alters the tree, so it is given the data
			// node.
			m_Browser.BeginInvokeOnGui(browser => browser.UpdateNodeVisibility(m_Node));
		}

		void OnStepTranslatedTextsChanged(object a, EventArgs c)
		{
			if (IsDisposed)
			{
				return;
			}
			m_Browser.BeginInvokeOnGui(browser => browser.UpdateNodeTranslatedTexts(m_Node));
		}
	}
}
