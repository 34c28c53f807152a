/*
 * Keeps a designer tree view in step with a wizard's steps and passes node choices on to other
 * parts of the program. Adding a step goes through the navigation service manager, whose
 * registered and unregistered events add or remove tree nodes. The presenter holds the selected
 * step, which becomes the parent of new steps. It syncs that selection both ways with the
 * navigation service's current step, and it publishes each node choice as a designer selection
 * event.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System;

using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.WizardEngine.Api;

using Autofac;

namespace DRAVEVIO.DriveStartup.Controls.Steps
{

	public class DesignerStepsBrowserPresenter : IDesignerStepsBrowserPresenter
	{
		private readonly IDesignerStepsBrowserView _view;
		private readonly IComponentContext _context;
		private readonly INavigationService _navigationService;
		private readonly INavigationServiceManager _navigationServiceManager;
		private readonly DesignerSelectionChangedEvent _designerSelectionChangedEvent;

		private IWizardStep _selectedStep;

		public DesignerStepsBrowserPresenter(IDesignerStepsBrowserView view,
			IComponentContext context,
			INavigationService navigationService,
			IEventAggregator eventAggregator,
			INavigationServiceManager navigationServiceManager,
			ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent)
		{
			_designerSelectionChangedEvent = eventAggregator.GetEvent<DesignerSelectionChangedEvent>();
			_view = view;
		    _context = context;
		    _navigationService = navigationService;
		    _navigationServiceManager = navigationServiceManager;

		    navigationServiceManager.OnStepRegistered += OnStepRegistered;
		    navigationServiceManager.OnStepUnregistered += OnStepUnRegistered;
            configpkgLanguageChangedEvent.Subscribe(OnConfigpkgLanguageChanged, ThreadOption.PublisherThread, true);
            
		    navigationService.StepChanged += OnNavigationStepChanged;
        }

        #region IDesignerStepsBrowserPresenter members

	    /// <summary>
		/// Adds new <see cref="IWizardStep"/> as a child of <see cref="_selectedStep"/>.
		/// </summary>
		public virtual void AddNewStep()
		{
			// With no selection, _selectedStep is null here. A null return from the factory adds
			// nothing.
			var newStep = _context.Resolve<IWizardStepFactory>().CreateStep(_selectedStep);
			if (newStep != null)
			{
				// Register raises OnStepRegistered, which adds the tree node, so the node exists
				// before SelectStep highlights it.
				_navigationServiceManager.Register(newStep);

				SelectStep(newStep);
			}
		}

		public virtual void DeleteStep(IWizardStep step)
		{
			if (step.Parent != null)
			{
				step.Parent.SubSteps.Remove(step);
			}
			// UnRegister raises OnStepUnRegistered, which clears the selection and removes the
			// node from the view.
			_navigationServiceManager.UnRegister(step);
		}

		public virtual void MoveStep(IWizardStep stepToMove, IWizardStep newParent, IWizardStep nextSibling)
		{
		    // The manager takes the sibling before the parent, unlike this method's own parameter
		    // order.
		    _navigationServiceManager.Move(stepToMove, nextSibling, newParent);
			_view.MoveNodeForStep(stepToMove, newParent, nextSibling);
			_view.SelectNodeForStep(stepToMove);
        }

		public virtual void OnNodeClicked(IWizardStep step)
		{
			// A click on empty space publishes null, and the selection is cleared only if one
			// existed.
			_designerSelectionChangedEvent.Publish(new DesignerSelectionChangedEventArgs(step == null ? null : step.Config));
			if (step == null && _selectedStep != null)
			{
				_selectedStep = null;
				_view.ClearSelection();
			}
		}

		public virtual void OnNodeSelected(IWizardStep step)
		{
			// _selectedStep is set before CurrentStep, so any StepChanged this raises takes the
			// early return in OnNavigationStepChanged.
			_selectedStep = step;
		    _navigationService.CurrentStep = step;
			_designerSelectionChangedEvent.Publish(new DesignerSelectionChangedEventArgs(step.Config));
        }

		public virtual void SelectStep(IWizardStep step)
		{
			if (_selectedStep != step)
			{
				_selectedStep = step;
				_view.SelectNodeForStep(step);
			}
		}

		#endregion

		private void OnStepRegistered(IWizardStep step)
		{
			_view.AddNewNodeForStep(step, step.Parent);
		}

		private void OnNavigationStepChanged(object sender, EventArgs arg)
		{
		    if (_navigationService.CurrentStep == _selectedStep)
		    {
		        return;
		    }
            // A current step that is not an IWizardStep becomes null, and the view then gets null
            // to select.
            _selectedStep = _navigationService.CurrentStep as IWizardStep;
            _view.SelectNodeForStep(_selectedStep);
        }

		private void OnConfigpkgLanguageChanged(ConfigpkgLanguageChangedEventArgument argument)
		{
		}

		private void OnStepUnRegistered(IWizardStep step)
		{
		    // The selection is cleared whichever step was removed, not only when the selected one
		    // goes.
		    _selectedStep = null;
		    _navigationService.CurrentStep = null;
		    _view.ClearSelection();
            _view.DeleteNodeForStep(step);
        }
    }
}
