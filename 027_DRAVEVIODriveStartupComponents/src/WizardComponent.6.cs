using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components
{
	public abstract partial class WizardComponent : IWizardConnectable
	{
		[Category("Conditions and Actions")]
		public virtual List<ICondition> DisplayConditions => Config.DisplayConditions;

		[Category("Conditions and Actions")]
		public virtual List<ICondition> EnableConditions => Config.EnableConditions;

		[Category("Conditions and Actions")]
		public virtual List<IAction> OnApplyActions => Config.OnApplyActions;

		[Category("Conditions and Actions")]
		public virtual List<IAction> OnClickActions => Config.OnClickActions;

		[Category("Conditions and Actions")]
		public virtual List<IAction> OnDisplayActions => Config.OnDisplayActions;

		[Category("Conditions and Actions")]
		public virtual List<IAction> OnHideActions => Config.OnHideActions;

		[Category("Conditions and Actions")]
		public virtual List<IAction> OnInitializeActions => Config.OnInitialize;

		[Category("Conditions and Actions")]
		public virtual List<IAction> OnValueChangeActions => Config.OnValueChangeActions;

		protected internal virtual Dictionary<string, DynamicProperty> DynamicProperties => dUKK5MGG6H;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ConfigurationItemInfo CreateTranslatedConfigurationItemInfo()
		{
			// A missing Name, Wq8KiMYBq8 or ConfigurationItem, or a clone of the wrong type,
			// yields null instead of an item.
			if (string.IsNullOrEmpty(Name))
			{
				return null;
			}
			if (Wq8KiMYBq8 == null)
			{
				return null;
			}
			if (ConfigurationItem == null)
			{
				return null;
			}
			// The clone is translated rather than ConfigurationItem itself, so the stored text
			// stays untranslated.
			ConfigurationItem configurationItem = ConfigurationItem.Clone() as ConfigurationItem;
			if (configurationItem == null)
			{
				return null;
			}
			configurationItem.Text = FindTranslationForText(configurationItem.Text);
			return configurationItem.Cast<ConfigurationItemInfo>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetIsDesignMode(bool value)
		{
			// The condition is set on this component first, then the flag is pushed to every
			// child, whose own setters pass it further down.
			SetIsDesignModeCondition();
			ChildComponents.ForEach(delegate (IWizardComponent c)
			{
				c.IsDesignMode = value;
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnContainerTypeChanged(bool value)
		{
			// The control may not exist yet, but children still receive the flag.
			if (Control != null)
			{
				Control.IsUserCreated(value);
			}
			ChildComponents.ForEach(delegate (IWizardComponent c)
			{
				c.IsContainerTypeComponent = value;
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Control_ParentChanged(object sender, EventArgs e)
		{
			// This only runs in design mode with a sited control, because the root control comes
			// from the site's designer host.
			if (!IsDesignMode || Control.Site == null)
			{
				return;
			}
			// The absolute location is recorded before the parent checks, so it is saved even when
			// the method returns early.
			Config.Location = Control.Location;
			Point location = Control.Location;
			Control rootControl = (Control.Site.Container as IDesignerHost).RootComponent as Control;
			Control parent = Control.Parent;
			if (parent == null)
			{
				return;
			}
			// A relative offset is kept only when the parent is the designer's root control or the
			// component's Parent is a DsTabPage. Any other parent clears it.
			if (parent != rootControl && !(Parent is DsTabPage))
			{
				Config.RelativeLocation = null;
				return;
			}
			// The offset is clamped at zero on each axis. For example, a control at (30, 50)
			// inside a parent at (40, 20) gets a relative location of (0, 30).
			int x = location.X - parent.Location.X >= 0 ? location.X - parent.Location.X : 0;
			int y = location.Y - parent.Location.Y >= 0 ? location.Y - parent.Location.Y : 0;
			Config.RelativeLocation = new Point(x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyRelativeLocation()
		{
			if (!Config.RelativeLocation.HasValue)
			{
				return;
			}
			// The handler is detached while Location is rewritten. A parent change raised during
			// the rewrite would otherwise recompute RelativeLocation from a half-updated state. It
			// is re-attached afterwards.
			Control.ParentChanged -= Control_ParentChanged;
			// The stored relative offset becomes the absolute location and is then cleared, so it
			// is applied at most once.
			Config.Location = Config.RelativeLocation.Value;
			Config.RelativeLocation = null;
			Control.ParentChanged += Control_ParentChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateTranslatedText(string translatedText)
		{
			Config.SetText(translatedText, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string FetchTranslatedDefaultValue()
		{
			return (string)Config.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string FetchTranslatedDescription()
		{
			return (string)Config.Description;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string FetchTranslatedDisplayName()
		{
			return (string)Config.Text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void FillDriveLanguageTranslations(IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider)
		{
			// The provider is stored here and handed to each child, so the whole subtree shares
			// one provider.
			DriveLanguageTranslationsProvider = driveLanguageTranslationsProvider;
			foreach (IWizardComponent childComponent in ChildComponents)
			{
				childComponent.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateTranslatedDefaultValue(string translatedText)
		{
			Config.SetValue(translatedText, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateTranslatedDescription(string translatedText)
		{
			Config.SetDescription(translatedText, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateTranslatedDisplayName(string translatedText)
		{
			Config.SetText(translatedText, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Point GetLocation()
		{
			return GetValue(Control.Location, ConvertLocation(Config.Location));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string Get_Guid()
		{
			return (string)Config.Guid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Padding Get_Padding()
		{
			return GetValue(Control.Padding, Config.Padding);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private DockStyle Get_ConfigDock()
		{
			return Config.Dock;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private AnchorStyles Get_ConfigAnchor()
		{
			return GetValue(Control.Anchor, Config.Anchor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int Get_ContextualDisplayWidth()
		{
			// When no width is configured, the control's current width is used. The same applies
			// to height below.
			if (!Config.Width.HasValue)
			{
				return Control.Width;
			}
			return Config.Width.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int Get_ContextualDisplayHeight()
		{
			if (!Config.Height.HasValue)
			{
				return Control.Height;
			}
			return Config.Height.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool EvaluateCondition(ICondition c)
		{
			// Conditions, actions and dynamic properties are all evaluated against the same
			// ScopeObject.
			return c.EvaluateResult(ScopeObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResizeWizardComponent(Control c)
		{
			ResizeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PerformAction(IAction c)
		{
			c.PerformAction(ScopeObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateDynamicProperty(DynamicProperty c)
		{
			c.UpdateProperty(ScopeObject);
		}
	}
}
