/*
 * Exposes a wizard component's configured conditions and actions as designer properties, and
 * builds a translated ConfigurationItemInfo from a clone of the current item. Design-mode,
 * container-type and translation-provider settings are pushed down through ChildComponents. While
 * the component is edited in a designer, its position relative to its parent is recorded.
 * Control_ParentChanged stores a RelativeLocation in Config, and ApplyRelativeLocation later moves
 * it into Config.Location. Translation reads and updates go to Config, with this component passed
 * along on updates.
 */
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
		/// <summary>
		/// These list properties share one property-grid category, and each one reads the matching
		/// list straight from Config.
		/// </summary>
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

		/// <summary>
		/// This property reads Config.OnInitialize, whose name differs from the other action lists.
		/// </summary>
		[Category("Conditions and Actions")]
		public virtual List<IAction> OnInitializeActions => Config.OnInitialize;

		[Category("Conditions and Actions")]
		public virtual List<IAction> OnValueChangeActions => Config.OnValueChangeActions;

		/// <summary>
		/// Gives derived types access to the string-keyed _dynamicProperties dictionary that backs
		/// this component.
		/// </summary>
		protected internal virtual Dictionary<string, DynamicProperty> DynamicProperties => _dynamicProperties;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ConfigurationItemInfo CreateTranslatedConfigurationItemInfo()
		{
			// A missing Identyfier, Configuration or ConfigurationItem, or a clone of the wrong
			// type, yields null instead of an item.
			if (string.IsNullOrEmpty(Identyfier))
			{
				return null;
			}
			if (Configuration == null)
			{
				return null;
			}
			if (ConfigurationItem == null)
			{
				return null;
			}
			// The clone is translated rather than ConfigurationItem itself, so the stored value
			// meaning stays untranslated.
			ConfigurationItem configurationItem = ConfigurationItem.Clone() as ConfigurationItem;
			if (configurationItem == null)
			{
				return null;
			}
			// ValueMeaning on the clone is rebuilt by TranslatedValueMeaningBuilder from the
			// clone's own Value before the info is created.
			configurationItem.ValueMeaning = TranslatedValueMeaningBuilder(configurationItem.Value);
			return ConfigurationItemInfo.Create(configurationItem);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetIsDesignMode(bool value)
		{
			// The flag is stored on this component first. Then each child in ChildComponents gets
			// the same value through its IsDesignMode property.
			_isInDesignerMode = value;
			ChildComponents.ForEach(delegate (IWizardComponent c)
			{
				c.IsDesignMode = value;
			});
		}

		private bool _isContainerTypeComponent;

		/// <summary>
		/// Tells whether the component holds other components; its children get the same flag.
		/// </summary>
		public virtual bool IsContainerTypeComponent
		{
			get => _isContainerTypeComponent;
			set
			{
				_isContainerTypeComponent = value;
				// The setter propagates on every assignment, even when the value has not changed.
				OnContainerTypeChanged(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnContainerTypeChanged(bool value)
		{
			// Children receive the flag too.
			ChildComponents.ForEach(delegate (IWizardComponent c)
			{
				if (c is WizardComponent component)
				{
					// Only children that are WizardComponent receive the flag, and other
					// IWizardComponent types are skipped. Each child's setter calls its own
					// OnContainerTypeChanged, so the flag reaches every WizardComponent in the
					// subtree.
					component.IsContainerTypeComponent = value;
				}
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Control_ParentChanged(object sender, EventArgs e)
		{
			// This works only in design mode on a sited control, because the root control is found
			// by casting the site's container to IDesignerHost.
			if (!IsDesignMode || Control.Site == null)
			{
				return;
			}
			// Config.Location is written before the parent check, so the position is recorded even
			// when the control has no parent.
			Config.Location = Control.Location;
			Point location = Control.Location;
			Control rootControl = (Control.Site.Container as IDesignerHost).RootComponent as Control;
			Control parent = Control.Parent;
			if (parent == null)
			{
				return;
			}
			// A relative offset is kept only when the parent is the designer's root control or the
			// component's ParentComponent is a DsTabPage. Any other parent clears it.
			if (parent != rootControl && !(ParentComponent is DsTabPage))
			{
				Config.RelativeLocation = null;
				return;
			}
			// The offset is the control's location minus the parent's location, with any negative
			// part clamped to 0. For example, a control at (30, 50) and a parent at (10, 60) give
			// (20, 0).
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
			// The handler is detached while the values are rewritten, so Control_ParentChanged
			// cannot run in between and record a new RelativeLocation. It is reattached
			// afterwards.
			Control.ParentChanged -= Control_ParentChanged;
			Config.Location = Config.RelativeLocation.Value;
			Config.RelativeLocation = null;
			Control.ParentChanged += Control_ParentChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateTranslatedText(string translatedText)
		{
			// This method makes the same call as UpdateTranslatedDisplayName.
			Config.UpdateTranslatedDisplayName(translatedText, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string FetchTranslatedDefaultValue()
		{
			return Config.FetchTranslatedDefaultValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string FetchTranslatedDescription()
		{
			// The description is only cast to string, with no Fetch call on Config as the display
			// name and default value use.
			return (string)Config.Description;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string FetchTranslatedDisplayName()
		{
			return Config.FetchTranslatedDisplayName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void FillDriveLanguageTranslations(IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider)
		{
			// The provider is stored here and then handed recursively to every child, so the whole
			// tree shares it.
			DriveLanguageTranslationsProvider = driveLanguageTranslationsProvider;
			foreach (IWizardComponent childComponent in ChildComponents)
			{
				childComponent.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateTranslatedDefaultValue(string translatedText)
		{
			Config.UpdateTranslatedDefaultValue(translatedText, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateTranslatedDescription(string translatedText)
		{
			Config.UpdateTranslatedDescription(translatedText, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateTranslatedDisplayName(string translatedText)
		{
			Config.UpdateTranslatedDisplayName(translatedText, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Point GetLocation()
		{
			// GetValue receives the live Control.Location and Config.Location adjusted by
			// GetParentOffset, and decides which of the two is used.
			return GetValue(Control.Location, GetParentOffset(Config.Location));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string Get_Guid()
		{
			return Config.Id;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Padding Get_Padding()
		{
			return GetValue(Control.Margin, Config.Margin);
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
			// A set Config.Width wins. When it is null, the live control width is used, so a null
			// width on a 120-pixel control gives 120.
			if (!Config.Width.HasValue)
			{
				return Control.Width;
			}
			return Config.Width.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int Get_ContextualDisplayHeight()
		{
			// Height follows the same rule as width: Config.Height when set, else Control.Height.
			if (!Config.Height.HasValue)
			{
				return Control.Height;
			}
			return Config.Height.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool EvaluateCondition(ICondition c)
		{
			// Conditions, actions and dynamic properties are all evaluated by the same
			// ExpressionEvalutor.
			return c.Evaluate(ExpressionEvalutor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResizeWizardComponent(Control c)
		{
			// The Control argument is not read; a resize is handled by re-running
			// InitializeFromConfig.
			InitializeFromConfig();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PerformAction(IAction c)
		{
			// Actions run against the same ExpressionEvalutor that evaluates conditions.
			c.Run(ExpressionEvalutor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateDynamicProperty(DynamicProperty c)
		{
			// Each dynamic property refreshes itself from that shared evaluator.
			c.Update(ExpressionEvalutor);
		}
	}
}
