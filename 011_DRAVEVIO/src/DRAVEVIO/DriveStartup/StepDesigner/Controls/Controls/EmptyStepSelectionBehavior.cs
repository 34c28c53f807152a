using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.ComponentModel.Design;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls
{
  /// <summary>
  /// Behavior that is used on empty steps in the step designer display.
  /// Since the panels for the steps have a flow layout they don't know about 
  /// the step visuals inside, so they cannot know if the mouse clicked on the step visuals.
  /// This behavior is added to the step panel when it's empty and handles that case. It
  /// publishes a selection changed event to indicate that the step should be selected.
  /// </summary>
  public class EmptyStepSelectionBehavior : Behavior
  {
    private readonly DesignerSelectionChangedEvent _selectionChanged;
    private readonly IWizardStep _step;

    public EmptyStepSelectionBehavior(BehaviorService behaviorService, IWizardStep step, Microsoft.Practices.Prism.PubSubEvents.IEventAggregator aggregator)
      : base(true, behaviorService)
    {
      _step = step;
      _selectionChanged = aggregator.GetEvent<DesignerSelectionChangedEvent>();
    }

    /// <inheritdoc />
    public override bool OnMouseDown(Glyph g, MouseButtons button, System.Drawing.Point mouseLoc)
    {
      // Only a step without child components is handled here; a step with children is selected
      // through its children's own behavior.
      if (!_step.ChildComponents.Any())
      {
        ControlBodyGlyph controlBodyGlyph = g as ControlBodyGlyph;
        if (controlBodyGlyph != null)
        {
          // have to call the code that would be triggered if there were no children here.
          IComponent control = (IComponent)controlBodyGlyph.RelatedComponent;
          ISelectionService selectionService = (ISelectionService)control.Site
            .GetService(typeof(ISelectionService));
          // The clicked panel is made the primary selection first, so the step config is raised
          // for the component the designer has just selected.
          selectionService.SetSelectedComponents(new object[] { control }, SelectionTypes.Primary);
          if (selectionService.PrimarySelection == control)
          {
            _selectionChanged.Publish(new DesignerSelectionChangedEventArgs(_step.Config));
          }
        }
      }
      // The base behavior still runs afterwards so normal designer mouse handling is not
      // swallowed.
      return base.OnMouseDown(g, button, mouseLoc);
    }
  }
}
