/*
 * Collects a view's docking, sizing, image, menu and visibility settings through a fluent builder
 * whose steps are explicit interface implementations, so each call returns the interface that
 * allows only the next steps. The chain runs from sizing to docking, hide mode, image, menu
 * placement and conditions, and ends with Configure, which calls ViewManager.OnChange. All values
 * sit in properties that callers can read after the chain finishes. IsVisible evaluates the
 * collected conditions each time it is called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.ViewManager
{
	public class ViewSettings : ITypeConfigured, ISizeConfigured, IDockingConfigured, IHideModeSet, IImageSet, IMenuStrategySet, IEventsSet, IReadyToConfigure, IConditionSet
	{
		public bool AutoHide { get; private set; }
		public ViewArea DockState { get; private set; }
		public ViewManager ViewManager { get; private set; }
		public Events Events { get; private set; }

		public Image Image { get; private set; }

		public bool CannotHide { get; private set; }

		public bool ShowInMenu { get; private set; }

		public ToolStripMenuItem ParentMenuItem { get; private set; }

		public readonly List<Func<bool>> ConditionsList = new List<Func<bool>>();

		public int? Height { get; set; }
		public Keys? ShortcutKey { get; private set; }
		public int? Width { get; set; }

		public bool? AddSeparatorAbove { get; private set; }


		/// <summary>
		/// Defaults: views auto-hide, have no size or menu entry, and get Events.Empty until
		/// AddEvents replaces it.
		/// </summary>
		public ViewSettings(ViewManager viewManager)
		{
			ViewManager = viewManager;
			AutoHide = true;
			Width = null;
			Height = null;
			Events = Events.Empty;
			ShowInMenu = false;
		}

		/// <summary>
		/// And only extends an existing condition list and throws InvalidOperationException when no
		/// ShowIf condition was added first.
		/// </summary>
		IConditionSet IConditionSet.And(Func<bool> condition)
		{
			if (ConditionsList.Count == 0)
			{
				throw new InvalidOperationException();
			}

			ConditionsList.Add(condition);
			return this;
		}

		IConditionSet IMenuStrategySet.ShowIf(Func<bool> condition)
		{
			ConditionsList.Add(condition);
			return this;
		}

		/// <summary>
		/// Reuses the parent-only overload to set ShowInMenu and ParentMenuItem, then stores the
		/// shortcut.
		/// </summary>
		IMenuStrategySet IImageSet.ShowInMenu(ToolStripMenuItem parent, Keys shortcut)
		{
			((IImageSet)this).ShowInMenu(parent);
			ShortcutKey = shortcut;
			return this;
		}

		/// <summary>
		/// A null putSeparatorAboveMenuItem leaves AddSeparatorAbove null.
		/// </summary>
		IMenuStrategySet IImageSet.ShowInMenu(ToolStripMenuItem parent, Keys shortcut, bool? putSeparatorAboveMenuItem)
		{
			((IImageSet)this).ShowInMenu(parent, shortcut);
			AddSeparatorAbove = putSeparatorAboveMenuItem;
			return this;
		}

		IMenuStrategySet IImageSet.ShowInMenu(ToolStripMenuItem parent)
		{
			ShowInMenu = true;
			ParentMenuItem = parent;
			return this;
		}

		IImageSet IHideModeSet.SetImage(Bitmap bmp)
		{
			Image = bmp;
			return this;
		}

		IDockingConfigured ISizeConfigured.SetDocking(ViewArea dock)
		{
			DockState = dock;
			return this;
		}

		ISizeConfigured ITypeConfigured.SetHeight(int height)
		{
			Height = height;
			return this;
		}

		ISizeConfigured ITypeConfigured.SetWidth(int width)
		{
			Width = width;
			return this;
		}

		ISizeConfigured ITypeConfigured.SetSize(Size size)
		{
			Width = size.Width;
			Height = size.Height;
			return this;
		}

		/// <summary>
		/// Only notifies the ViewManager; these settings are read from the properties after this
		/// call.
		/// </summary>
		void IReadyToConfigure.Configure()
		{
			ViewManager.OnChange();
		}

		IReadyToConfigure IEventsSet.AddEvents(Events events)
		{
			Events = events;
			return this;
		}

		IHideModeSet IDockingConfigured.SetAutoHide(bool hide)
		{
			AutoHide = hide;
			return this;
		}

		/// <summary>
		/// Also forces AutoHide to false, overriding any earlier SetAutoHide(true).
		/// </summary>
		public IHideModeSet SetCannotHide()
		{
			this.CannotHide = true;
			this.AutoHide = false;
			return this;
		}

		/// <summary>
		/// All returns true for an empty list, so a view with no conditions is visible; evaluation
		/// stops at the first false condition.
		/// </summary>
		public bool IsVisible()
		{
			return ConditionsList.All(c => c() );
		}
	}
}
