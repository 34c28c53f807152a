/*
 * Hosts the design view of the wizard's current step inside a tab page. Connect resolves its
 * services from the wizard context and subscribes to navigation changes. Each change calls
 * DisplayStep, which hides the previous step and clears the page. It then shows one of three
 * things: the step's design surface with custom behaviors pushed, the step's own control, or a
 * placeholder label when there is no step. Subscribers to OnDesignSurfaceChanged receive the
 * surface that was obtained, or null.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.ComponentModel.Design;
using System.Windows.Forms.Design.Behavior;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Drawing.Design;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using TabPage = DRAVEVIO.DriveStartup.Forms.TabPage;
using Label = DRAVEVIO.DriveStartup.Forms.Label;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls
{
    public class DesignSurfaceTabPage : TabPage, IWizardConnectable
    {
        private ICacheingDesignSurfaceManager m_DesignSurfaceManager;
        private IEventAggregator m_Aggregator;
        private IWizardStep m_PreviousStep;
        private Label noLogicalWizardComponentLabel;
        private IDSLoggerManager m_DSLoggerManager;
        private INavigationService m_NavigationService;
        private IToolboxService m_ToolboxService;
        private ServiceFactory<IUIService> m_UiServiceFactory;
        private IWizardComponentConfiguratorProvider m_ConfiguratorProvider;

        public event Action<DesignSurface> OnDesignSurfaceChanged;

        public DesignSurfaceTabPage()
        {
            // An empty handler is attached up front so OnDesignSurfaceChanged can be raised
            // without a null check, even when nothing else subscribes.
            OnDesignSurfaceChanged += surface => { };
            InitializeComponent();
        }

        public void Connect(IWizardContext context)
        {
            m_DSLoggerManager = context.Resolve<IDSLoggerManager>();
            m_ToolboxService = context.Resolve<IToolboxService>();
            m_NavigationService = context.Resolve<INavigationService>();
            // Step changes are handled only after this subscription, and DisplayStep relies on
            // every service resolved in Connect.
            m_NavigationService.StepChanged += OnNavigateComplete;
            m_DesignSurfaceManager = context.Resolve<ICacheingDesignSurfaceManager>();
            m_Aggregator = context.Resolve<IEventAggregator>();
            m_UiServiceFactory = context.Resolve<ServiceFactory<IUIService>>();
            m_ConfiguratorProvider = context.Resolve<IWizardComponentConfiguratorProvider>();
        }

        public void Disconnect()
        {
        }

        public void InitializeComponent()
        {
            noLogicalWizardComponentLabel = new Label()
            {
                BackColor = System.Drawing.SystemColors.Control,
                Dock = DockStyle.Fill,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (238))),
                Location = new System.Drawing.Point(3, 3),
                Name = "noLogicalWizardComponentLabel",
                Size = new System.Drawing.Size(995, 429),
                TabIndex = 0,
                Text = "Nothing Selected.",
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
        };

            Controls.Add(noLogicalWizardComponentLabel);
        }

        private void OnStepChanged(IWizardStep step, DesignSurface surface)
        {
            var behaviorService = (BehaviorService)surface.GetService(typeof(BehaviorService));
            // Behaviors form a stack, so the drag-and-drop behavior pushed second sits above the
            // empty-selection behavior and gets first chance at events.
            behaviorService.PushBehavior(new EmptyStepSelectionBehavior(behaviorService, step, m_Aggregator));
            behaviorService.PushBehavior(new ParameterDragAndDropBehavior(m_ToolboxService, behaviorService, step, m_ConfiguratorProvider, m_DSLoggerManager));
        }

        private void DisplayStep(IWizardStep step)
        {
            this.SuspendLayout();
            if (m_PreviousStep != null)
                m_PreviousStep.Hide();
            DesignSurface designSurface = null;
            try
            {
                this.Controls.Clear();
                if (step != null)
                {
                    // Cached surfaces are released before the new step's surface is requested.
                    m_DesignSurfaceManager.ReleaseAllSurfaces();
                    m_DSLoggerManager.LogInformation($"Displaying tab page for step {step.TranslatedDisplayName}");
                    if (!step.IsDisplayed)
                        step.Display();
                    if (step.IsDesignerEditable())
                    {
                        designSurface = m_DesignSurfaceManager.GetDesignSurface(step);
                        var surfaceControl = (Control)designSurface.View;
                        m_DSLoggerManager.DebugLog($"{step.TranslatedDisplayName} {surfaceControl.GetHashCode()}");
                        OnStepChanged(step, designSurface);
                        this.Controls.Add(surfaceControl);
                    }
                    else
                    {
                        // A surface is still obtained for a non-editable step so that
                        // OnDesignSurfaceChanged reports it. However, the step's own control is
                        // shown instead of the surface view, and no behaviors are pushed.
                        designSurface = m_DesignSurfaceManager.GetDesignSurface(step);
                        Controls.Add(step.Control);
                    }
                    
                }
                else
                {
                    m_DSLoggerManager.LogInformation($"Previous Step Is Null");
                    // The same label instance is added again because Controls.Clear removed it
                    // from the page.
                    Controls.Add(this.noLogicalWizardComponentLabel);
                    this.noLogicalWizardComponentLabel.CenterParent();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and shown rather than rethrown. The previous step and the
                // event are still updated afterwards, with a null surface if the failure came
                // before it was assigned.
                m_DSLoggerManager.LogError(e);
                m_UiServiceFactory().ShowError(e);
            }
            finally
            {
                this.ResumeLayout(true);
            }
            m_PreviousStep = step;
            OnDesignSurfaceChanged(designSurface);
        }

        private void OnNavigateComplete(object sender, EventArgs e)
        {
            DisplayStep(m_NavigationService.CurrentStep) ;
        }
    }
}
