/*
 * Builds a wizard step whose control is a scrolling panel and which, at run time, inserts a hidden
 * info panel that tells the user how to enable the step. Display adds the panel once, unless a
 * component with InfoPanelId, or a DsInfoPanel shown by the same enabled-check script, already
 * exists among the non-step descendants. The panel text gathers translated enable-condition
 * descriptions from this step and its disabled ancestors. It is rebuilt after enable conditions
 * run and when the language changes. When the panel's visibility flips, undocked child components
 * are shifted down or up by its height.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
  public class GenericWizardStep : DriveStartupStep
  {
    /// <summary>
    /// Identifier given to the created info panel and used to find an existing one by equality.
    /// </summary>
    public string InfoPanelId;

    public override Control CreateControl()
    {
      DRAVEVIO.DriveStartup.Forms.Panel panel = new DRAVEVIO.DriveStartup.Forms.Panel();
      panel.AutoScroll = true;
      return panel;
    }

    public override void Display()
    {
      // Skipped in design mode, so the panel is only added when the wizard runs.
      if (!IsDesignMode)
      { 
        AddInfoPanel();
      }

      base.Display();
    }

    private void AddInfoPanel()
    {
      // Python expression that reads this step's Enabled flag; it becomes the panel's display
      // condition, and the same text detects a panel already bound to this step.
      var isEnabledScript = "ds.GetElementById(\"" + this.Identyfier + "\").Enabled";
      var childList = GetDescendantComponents();

      if (InfoPanelExists(childList))
      {
        return;
      }

      if (ConditionsAreApplicable(childList, isEnabledScript))
      {
        return;
      }

      DsInfoPanel panel = CreateDsInfoPanel(isEnabledScript);
      this.ChildComponents.Add(panel);
      panel.Connect(Context);
    }

    private bool InfoPanelExists(IEnumerable<IWizardComponent> components)
    {
      return GetDsInfoPanel(components) != null;
    }

    /// <summary>
    /// Walks up through Parent. A disabled step adds one translated line, ending in &lt;br&gt;, per
    /// description-providing enable condition, then appends its parent's text. The walk stops at
    /// the first enabled step or a null parent, which returns empty. Example: a disabled step with
    /// two described conditions under an enabled parent yields exactly two lines.
    /// </summary>
    private string FetchToEnableDescription(IWizardStep step)
    {
      var ret = string.Empty;
      if (step == null)
      {
        return string.Empty;
      }

      if (step.Enabled)
      {
        return ret;
      }

      foreach (var item in step.EnableConditions)
      {
        if (item is IConditionDescriptionProvider infoCond)
        {
          string desc = infoCond.Description;

          ret += Config.FetchTranslatedToEnableDescription(desc) + "<br>";
        }
      }

      // add description from parent steps as well
      return ret + FetchToEnableDescription(step.Parent);
    }

    private bool ConditionsAreApplicable(IEnumerable<IWizardComponent> components, string isEnabledScript)
    {
      return components.Any(component => component is DsInfoPanel &&
                      ((IWizardComponent)component).Config.visible != null &&
                      ((IWizardComponent)component).Config.visible.Expression == isEnabledScript);
    }

    private DsInfoPanel CreateDsInfoPanel(string isEnabledScript)
    {
      DsInfoPanel panel = new DsInfoPanel();
      panel.Identyfier = InfoPanelId;
      panel.Config.DisplayName = Translator.Translate("#WizardTemplate_NewInfoPanel");
      panel.Visible = false;
      panel.Config.Dock = DockStyle.Top;
      panel.DisplayConditions.Add(new PythonCodeCondition(isEnabledScript));
      QuickEditModeOnText(panel);
      panel.VisbleChanged += (s, e) => { OnInfoPanelVisibleChanged(panel); };
      return panel;
    }

    private IEnumerable<IWizardComponent> GetDescendantComponents()
    {
      // Direct children that are steps are dropped together with their subtrees, so panels inside
      // nested steps are not found; the other children are searched with all their descendants.
      return ChildComponents.Where(component => !typeof(IWizardStep).IsAssignableFrom(component.GetType()))
                             .Descendants(component => component.ChildComponents);
    }

    private IWizardComponent GetDsInfoPanel(IEnumerable<IWizardComponent> components)
    {
      return components.FirstOrDefault(component => component.Identyfier == InfoPanelId);
    }

    public override bool IsDesignerEditable()
    {
      return true;
    }

    public override void OnApplicationLanguageChanged()
    {
      QuickEditModeOnText();
    }

    public override void RunEnableConditions()
    {
      base.RunEnableConditions();
      // Rebuilds the panel text after the base call, since the text depends on which steps are
      // enabled.
      QuickEditModeOnText();
    }

    private void OnInfoPanelVisibleChanged(DsInfoPanel panel)
    {
      LocateComponents(panel);
    }

    private void LocateComponents(DsInfoPanel panel)
    {
      // Fallback shift used before the panel's control exists.
      int offset = 55;
      if (panel.IsControlCreated)
      {
        offset = panel.Control.Height;
      }

      // The two negations leave offset positive when the panel became visible and negative when
      // hidden: with height 40, showing moves each undocked child down 40 and hiding moves it back
      // up 40.
      if (panel.Visible)
      {
        offset *= -1;
      }

      offset = offset * -1;

      using var iter = ChildComponents.GetEnumerator();
      while (iter.MoveNext())
      {
        var childComponent = iter.Current;
        // Docked children are placed by docking, so only undocked direct children other than the
        // panel are moved.
        if (childComponent.Config.Dock != DockStyle.None)
        {
          continue;
        }
        if (childComponent == panel)
        {
          continue;
        }
        Point old = childComponent.Config.Location;
        childComponent.Config.Location = new Point(old.X, old.Y + offset);
      }
    }

    private void QuickEditModeOnText()
    {
      var childList = GetDescendantComponents();

      var panel = GetDsInfoPanel(childList);

      // If the matching component is not a DsInfoPanel, the cast yields null and nothing is
      // updated.
      QuickEditModeOnText(panel as DsInfoPanel);
    }

    private void QuickEditModeOnText(DsInfoPanel panel)
    {
      if (panel != null)
      { 
        panel.Config.DisplayName = Translator.Translate("#WizardTemplate_NewInfoPanel");
        string toEnable = FetchToEnableDescription(this);
        // Empty when nothing needs enabling; otherwise the aggregator format is filled with the
        // edit-mode prefix and the collected descriptions.
        panel.Config.Text = string.IsNullOrEmpty(toEnable) ? string.Empty : string.Format(Translator.Translate("#WizardTemplate_ToEnableTextAggregator"), Translator.Translate("#WizardTemplate_EditModeOnEnable"), toEnable);
      }
    }
  }
}
