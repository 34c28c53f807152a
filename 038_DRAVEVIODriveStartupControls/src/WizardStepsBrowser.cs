/*
 * Shows the wizard's steps as an owner-drawn tree and serves as the wizard's navigation service
 * and view. Connect must run first: it stores the context, registers the Next, Previous and MoveTo
 * commands and subscribes to project load, project unload and before-closing events. On project
 * load, LoadSteps builds two trees of the same shape: a data tree of steps and the visible tree of
 * StepTreeNode items, linked through each data node's Tag. Selecting a node first passes the
 * target step's navigation conditions and a close confirmation, then updates the current step and
 * publishes StepChangedEvent. Language change events re-translate the texts and pass the new
 * language values to the root steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Steps;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using Languages = DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// The control returns itself as the wizard view, and its explicit Next, Previous and MoveTo
    /// implementations are reached through the commands that Connect registers.
    /// </summary>
    public class WizardStepsBrowser : UserControl, DRAVEVIO.DriveStartup.WizardEngine.INavigationService, DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardConnectable, DRAVEVIO.DriveStartup.WizardEngine.IWizardView, DRAVEVIO.DriveStartup.Controls.Api.Common.IComponentTextInitialization
    {
        /// <summary>
        /// Data tree that mirrors the tree view. Each data node's Tag holds the StepTreeNode built
        /// for it, and a data node stays in this tree while its UI node is removed for being
        /// hidden.
        /// </summary>
        private DRAVEVIO.DataStructures.Tree<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep> steps;

        private DRAVEVIO.DriveStartup.Commands.ICommandRepository commandRepository;

        /// <summary>
        /// Last known configpkg language. InitializeNodesToolTips pushes it into each new step, and
        /// HandleConfigpkgLangaugeChanged and LoadSteps keep it current.
        /// </summary>
        private DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLanguageEnum selectedConfigpkgLanguageEnum;

        /// <summary>
        /// Last known drive language. It is read once in the constructor and then changed only by
        /// HandleDriveDefaultLanguageChanged.
        /// </summary>
        private DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLanguageEnum selectedDriveLanguage;

        /// <summary>
        /// Step of the node selected last, set in treeView_AfterSelect and reset to null by Clear.
        /// CheckIfCanClose reads it to decide whether to prompt.
        /// </summary>
        private DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep currentStep;

        /// <summary>
        /// Stays null until Connect runs, so OnStepChanged, and with it Clear and LoadSteps, throw
        /// if they are called before Connect.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Published through OnStepChanged whenever the browser is cleared, so listeners receive
        /// this step and not null.
        /// </summary>
        private IEmptyWizardStep emptyWizardStepInstance;

        private DRAVEVIO.DriveStartup.Services.Api.IConfigpkgLanguageService configpkgLanguageService;

        private DRAVEVIO.DriveStartup.Services.Api.ApplicationLanguageChangedEvent applicationLanguageChangedEvent;

        private DRAVEVIO.DriveStartup.Services.Api.ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent;

        private DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent;

        private DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager;

        private DRAVEVIO.DriveStartup.WizardEngine.IWizardContext context;

        /// <summary>
        /// Italic copy of the tree font, built in the constructor and used by treeView_DrawNode for
        /// disabled steps.
        /// </summary>
        private Font disabledStepFont;

        private System.ComponentModel.IContainer components;

        private DRAVEVIO.DriveStartup.Forms.TreeView treeView;

        private System.Windows.Forms.ImageList imageList;

        private DRAVEVIO.DriveStartup.Forms.ContextMenuStrip contextMenuStrip;

        private System.Windows.Forms.ToolStripMenuItem okToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem applyToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem skipTuningToolStripMenuItem;

        /// <summary>
        /// Binds menu items to command ids. Its repository stays null until Connect assigns one.
        /// </summary>
        private DRAVEVIO.DriveStartup.Commands.CommandExtender commandExtender;

        private System.Windows.Forms.ToolStripMenuItem skipToolStripMenuItem;

        private DRAVEVIO.DriveStartup.Forms.ToolTip toolTip;

        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;

        protected override void Dispose(bool disposing)
        {
            // The base control is disposed first. The managed cleanup below runs only when
            // disposing is true.
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }

            // Unsubscribing has to come before the event fields are set to null, because
            // RemoveApplicationLanguageSubscribers reads those fields and skips any that are null.
            this.RemoveApplicationLanguageSubscribers();
            this.applicationLanguageChangedEvent = null;
            this.configpkgLanguageChangedEvent = null;
            this.driveDefaultLanguageChangedEvent = null;

            if (this.components != null)
            {
                this.components.Dispose();
                this.components = null;
            }

            if (this.steps != null)
            {
                this.steps.Clear();
                this.steps = null;
            }

            if (this.currentStep != null)
            {
                // Only the selected step is disposed directly here; the rest of the tree is just
                // cleared.
                this.currentStep.Dispose();
                this.currentStep = null;
            }

            if (this.treeView != null)
            {
                this.treeView.Dispose();
                this.treeView = null;
            }

            // Dropping the handler lists releases every outside subscriber to Cleared and
            // StepChanged.
            this.Cleared = null;
            this.StepChanged = null;
        }

        public WizardStepsBrowser(DRAVEVIO.WizardEngine.Api.Steps.IEmptyWizardStep emptyWizardStepInstance, DRAVEVIO.DriveStartup.Services.Api.ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent, DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent, DRAVEVIO.DriveStartup.Services.Api.IConfigpkgLanguageService configpkgLanguageService, DRAVEVIO.DriveStartup.DriveConnectivity.Api.IDriveLanguageService driveLanguageService, DRAVEVIO.DriveStartup.Services.Api.ApplicationLanguageChangedEvent applicationLanguageChangedEvent, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
        {
            this.steps = new DRAVEVIO.DataStructures.Tree<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep>();
            // Both events start with an empty handler, so a subscriber list is present from
            // construction onward.
            this.Cleared = (object sender, System.EventArgs args) =>
            {
            };
            this.StepChanged = (object sender, System.EventArgs args) =>
            {
            };
            this.loggerManager = loggerManager;
            this.applicationLanguageChangedEvent = applicationLanguageChangedEvent;
            // InitializeComponent must run first. InitializeComponentText needs the menu items it
            // creates, and EnabldeStepFont reads the tree view's font.
            this.InitializeComponent();
            this.InitializeComponentText();
            this.DisabledStepFont = new Font(this.EnabldeStepFont, FontStyle.Italic);
            // OwnerDrawText makes the tree raise DrawNode for every node. treeView_DrawNode uses
            // it to choose a font and colour per step.
            this.treeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
            this.emptyWizardStepInstance = emptyWizardStepInstance;
            this.configpkgLanguageService = configpkgLanguageService;
            this.selectedConfigpkgLanguageEnum = configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum;
            // The drive language service is used only here, to read the starting language; it is
            // not stored.
            this.selectedDriveLanguage = driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum;
            this.configpkgLanguageChangedEvent = configpkgLanguageChangedEvent;
            this.driveDefaultLanguageChangedEvent = driveDefaultLanguageChangedEvent;
            // This also hooks treeView_DrawNode, so nodes get their step fonts only after this
            // call.
            this.AddApplicationLanguageSubscribers();
            this.skipToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// Runs on the UI thread. It re-translates this control's own menu texts first, then every
        /// nested control implementing IComponentTextInitialization that GetAllSubControls returns.
        /// </summary>
        private void HandleApplicationLanguageChanged(DRAVEVIO.DriveStartup.Services.Api.ApplicationLanguageChangedEventArgument args)
        {
            this.InitializeComponentText();
            foreach (DRAVEVIO.DriveStartup.Controls.Api.Common.IComponentTextInitialization toolstrip in this.GetAllSubControls<DRAVEVIO.DriveStartup.Controls.Api.Common.IComponentTextInitialization>())
            {
                toolstrip.InitializeComponentText();
            }
        }

        /// <summary>
        /// Returns early once disposed, so a language change arriving late does not touch disposed
        /// menu items. Each text comes from a Translator key.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.okToolStripMenuItem.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("Ok");
            this.skipTuningToolStripMenuItem.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("SkipTuningText");
            this.skipToolStripMenuItem.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("Skip");
            this.saveToolStripMenuItem.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("SavetTooltip");
            this.applyToolStripMenuItem.Text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("Apply");
        }

        public virtual event EventHandler Cleared;

        public virtual event EventHandler StepChanged;

        private DRAVEVIO.DriveStartup.WizardEngine.IWizardContext Context
        {
            get { return this.context; }
            set { this.context = value; }
        }

        /// <summary>
        /// Searches only the top-level nodes and compares by reference. It returns null when
        /// nothing matches, including when the step's node has been removed for being hidden.
        /// </summary>
        public virtual object GetStep(DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step)
        {
            return this.treeView.Nodes.OfType<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode>().FirstOrDefault(node => node.Step == step);
        }

        /// <summary>
        /// Tries the top level first. If that fails, it searches the whole tree and returns the
        /// first node found in depth-first order, or null.
        /// </summary>
        public virtual object GetStepOrSubStep(DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step)
        {
            object result = this.GetStep(step);

            if (result == null)
            {
                List<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode> foundNodesResult = new List<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode>();
                this.GetAllNodes(foundNodesResult, this.treeView.Nodes.OfType<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode>(), step);

                result = foundNodesResult.FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// At each level, matches are added before descending into each child. Children that are
        /// not StepTreeNode, and everything below them, are skipped by OfType.
        /// </summary>
        private void GetAllNodes(IList<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode> result, IEnumerable<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode> nodes, DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step)
        {
            if (nodes == null)
            {
                return;
            }

            nodes.Where(ss => ss.Step == step).ForEach(q => result.Add(q));

            foreach (var node in nodes)
            {
                if (node.Nodes != null)
                {
                    this.GetAllNodes(result, node.Nodes.OfType<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode>(), step);
                }
            }
        }

        /// <summary>
        /// Tag must hold the StepTreeNode set by InitializeNodesToolTips. The node's text and
        /// tooltip are copied from the step's translated name and description.
        /// </summary>
        public virtual void UpdateNodeTranslatedTexts(DRAVEVIO.DataStructures.TreeNode<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep> stepNode)
        {
            var node = (DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode)stepNode.Tag;
            node.Text = stepNode.Value.TranslatedDisplayName;
            node.ToolTipText = stepNode.Value.TranslatedDescription;
        }

        /// <summary>
        /// Brings the UI tree in line with the step's Visible flag. A hidden step's node is
        /// detached but kept on the Tag with Removed set to true, so it can return later. A visible
        /// step whose node is detached is reinserted into its parent's collection, or into the
        /// root, at its sorted position. Visible and present, or hidden and already removed, causes
        /// no change. If the parent's node is itself detached, the child goes back into that
        /// detached collection and reappears along with the parent.
        /// </summary>
        public virtual void UpdateNodeVisibility(DRAVEVIO.DataStructures.TreeNode<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep> stepNode)
        {
            var node = (DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode)stepNode.Tag;

            if (!stepNode.Value.Visible && !node.Removed)
            {
                node.Remove();
                node.Removed = true;
            }
            else if (stepNode.Value.Visible && node.Removed)
            {
                if (stepNode.Parent == null)
                {
                    this.treeView.Nodes.Insert(GetInsertIndex(this.treeView.Nodes, node), node);
                }
                else
                {
                    var parentNode = (DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode)stepNode.Parent.Tag;
                    parentNode.Nodes.Insert(GetInsertIndex(parentNode.Nodes, node), node);
                }

                node.Removed = false;
            }
        }

        /// <summary>
        /// Array.BinarySearch requires the siblings to be sorted and StepTreeNode to be comparable.
        /// When the node is not found, the search returns the complement of the index of the next
        /// larger element, and ~ turns that back into a position. For example, with two siblings
        /// where the node sorts between them, the search gives ~1 (-2) and this returns 1. The node
        /// must therefore compare unequal to every sibling now in the collection.
        /// </summary>
        private static int GetInsertIndex(IEnumerable nodes, DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode node)
        {
            return ~Array.BinarySearch(nodes.OfType<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode>().ToArray(), node);
        }

        /// <summary>
        /// Changes only the font and colour, then sets DrawDefault so WinForms draws the text
        /// itself. Disabled steps are drawn in italics.
        /// </summary>
        private void treeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode node = e.Node as DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode;

            if (node == null)
            {
                return;
            }

            if (node.Step == null)
            {
                return;
            }

            e.Node.NodeFont = node.Step.Enabled ? this.EnabldeStepFont : this.DisabledStepFont;
            e.Node.ForeColor = this.setlectNodeStyle(node);
            e.DrawDefault = true;
        }

        /// <summary>
        /// HideSelection is false, so the selected node stays highlighted when the tree loses
        /// focus. In that state the text is forced to white; otherwise the node works out its own
        /// colour.
        /// </summary>
        private Color setlectNodeStyle(DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode node)
        {
            if (node.IsSelected && !this.treeView.Focused)
            {
                return Color.White;
            }
            return node.CalculateForeColor();
        }

        private void RefreshNode(DRAVEVIO.DataStructures.TreeNode<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep> stepNode)
        {
            stepNode.Value.Refresh();
            this.UpdateNodeVisibility(stepNode);
        }

        /// <summary>
        /// Removes the handlers first, so calling it again does not add them twice. The application
        /// language event is subscribed with keepSubscriberReferenceAlive set to true, which keeps
        /// a strong reference to this control until Dispose unsubscribes. The other two events use
        /// Prism's default weak reference. ThreadOption.UIThread delivers all three handlers on the
        /// UI thread.
        /// </summary>
        private void AddApplicationLanguageSubscribers()
        {
            this.RemoveApplicationLanguageSubscribers();

            if (this.treeView != null)
            {
                this.treeView.DrawNode += this.treeView_DrawNode;
            }

            if (this.applicationLanguageChangedEvent != null)
            {
                this.applicationLanguageChangedEvent.Subscribe(this.HandleApplicationLanguageChanged, ThreadOption.UIThread, true);
            }

            // The field is read once into a local, so the null check and the Subscribe call use
            // the same instance.
            DRAVEVIO.DriveStartup.Services.Api.ConfigpkgWorkingLanguageChangedEvent localConfigpkgLanguageChangedEvent = this.configpkgLanguageChangedEvent;
            if (localConfigpkgLanguageChangedEvent != null)
            {
                localConfigpkgLanguageChangedEvent.Subscribe(this.HandleConfigpkgLangaugeChanged, ThreadOption.UIThread);
            }

            DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveDefaultLanguageChangedEvent localDriveDefaultLanguageChangedEvent = this.driveDefaultLanguageChangedEvent;

            if (localDriveDefaultLanguageChangedEvent != null)
            {
                localDriveDefaultLanguageChangedEvent.Subscribe(this.HandleDriveDefaultLanguageChanged, ThreadOption.UIThread);
            }
        }

        /// <summary>
        /// Mirrors AddApplicationLanguageSubscribers. Any event field that is already null is
        /// skipped.
        /// </summary>
        private void RemoveApplicationLanguageSubscribers()
        {
            if (this.applicationLanguageChangedEvent != null)
            {
                this.applicationLanguageChangedEvent.Unsubscribe(this.HandleApplicationLanguageChanged);
            }

            DRAVEVIO.DriveStartup.Services.Api.ConfigpkgWorkingLanguageChangedEvent localConfigpkgLanguageChangedEvent = this.configpkgLanguageChangedEvent;
            if (localConfigpkgLanguageChangedEvent != null)
            {
                localConfigpkgLanguageChangedEvent.Unsubscribe(this.HandleConfigpkgLangaugeChanged);
            }

            DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveDefaultLanguageChangedEvent localDriveDefaultLanguageChangedEvent = this.driveDefaultLanguageChangedEvent;

            if (localDriveDefaultLanguageChangedEvent != null)
            {
                localDriveDefaultLanguageChangedEvent.Unsubscribe(this.HandleDriveDefaultLanguageChanged);
            }

            if (this.treeView != null)
            {
                this.treeView.DrawNode -= this.treeView_DrawNode;
            }
        }

        /// <summary>
        /// Reads and writes the Ok menu item. InitializeComponentText overwrites a value set here
        /// on the next application language change.
        /// </summary>
        public virtual string ApplyCommandText
        {
            get { return this.okToolStripMenuItem.Text; }
            set { this.okToolStripMenuItem.Text = value; }
        }

        public virtual Font DisabledStepFont
        {
            get
            {
                return this.disabledStepFont;
            }
            set
            {
                this.disabledStepFont = value;
            }
        }

        /// <summary>
        /// Reads the tree view's current font on every call. It is not a stored copy.
        /// </summary>
        public virtual Font EnabldeStepFont
        {
            get { return this.treeView.Font; }
        }

        /// <summary>
        /// Empties both trees, raises Cleared and then publishes the empty step. It needs Connect
        /// to have run first, because OnStepChanged uses the event aggregator.
        /// </summary>
        public virtual void Clear()
        {
            this.currentStep = null;
            this.steps.Clear();
            this.treeView.Nodes.Clear();
            if (this.Cleared != null)
            {
                this.Cleared(this, EventArgs.Empty);
            }
            this.OnStepChanged(this.emptyWizardStepInstance);
        }

        /// <summary>
        /// Builds the UI node for one data node, then recurses into its sub steps. Each child data
        /// node comes from subStep.ChildNodes.Add and its UI node is added under currentTreeNode,
        /// so both trees keep the same shape.
        /// </summary>
        private void InitializeNodesToolTips(System.Windows.Forms.TreeNodeCollection nodes, DRAVEVIO.DataStructures.TreeNode<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep> subStep, DRAVEVIO.DriveStartup.Services.Api.Events.DongleIdSetEvent dongleIdSetEvent, DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityService driveConnectivityService)
        {
            DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode currentTreeNode = null;

            // The step is brought up to the cached languages before its node is built, so the node
            // starts with the current language texts.
            if (subStep.Value.CurrentConfigpkgLanguageEnum != (int)this.selectedConfigpkgLanguageEnum)
            {
                subStep.Value.OnConfigpkgLanguageChanged((int)this.selectedConfigpkgLanguageEnum);
            }

            if (subStep.Value.CurrentDriveLanguageEnum != (int)this.selectedDriveLanguage)
            {
                subStep.Value.OnDriveLanguageChanged((int)this.selectedDriveLanguage);
            }

            // The first matching interface wins. A step that is both an IDriveStep and an
            // IMultiCFRWizardStep gets a DriveStepTreeNode.
            if (subStep.Value is DRAVEVIO.DriveStartup.WizardEngine.IDriveStep)
            {
                currentTreeNode = new DRAVEVIO.DriveStartup.Controls.Steps.DriveStepTreeNode(this, subStep, driveConnectivityService, dongleIdSetEvent, this.loggerManager);
            }
            else if (subStep.Value is DRAVEVIO.DriveStartup.Services.Api.IMultiCFRWizardStep)
            {
                currentTreeNode = new DRAVEVIO.DriveStartup.Controls.Steps.IdentyfierStepTreeNode(this, subStep, this.loggerManager);
            }
            else
            {
                currentTreeNode = new DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode(this, subStep, this.loggerManager);
            }

            // This Tag link is what UpdateNodeVisibility and UpdateNodeTranslatedTexts cast back
            // to a StepTreeNode.
            subStep.Tag = currentTreeNode;
            nodes.Add(currentTreeNode);

            foreach (DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step in subStep.Value.SubSteps)
            {
                this.InitializeNodesToolTips(currentTreeNode.Nodes, subStep.ChildNodes.Add(step), dongleIdSetEvent, driveConnectivityService);
            }
        }

        /// <summary>
        /// BeginUpdate and SuspendLayout hold back repainting while the tree is rebuilt, and the
        /// finally block restores them even if a step throws. It depends on Connect having set the
        /// event aggregator and the context.
        /// </summary>
        private void LoadSteps(IEnumerable<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep> model)
        {
            this.treeView.SuspendLayout();
            this.treeView.BeginUpdate();

            try
            {
                this.Clear();

                DRAVEVIO.DriveStartup.Services.Api.Events.DongleIdSetEvent dongleIdSetEvent = this.eventAggregator.GetEvent<DRAVEVIO.DriveStartup.Services.Api.Events.DongleIdSetEvent>();
                var driveConnectivityService = this.Context.Resolve<DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityService>();

                // The configpkg language is read again here in case it changed without an event.
                // The drive language relies only on its change event.
                if (this.selectedConfigpkgLanguageEnum != this.configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum)
                {
                    this.selectedConfigpkgLanguageEnum = this.configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum;
                }

                foreach (DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step in model)
                {
                    this.InitializeNodesToolTips(this.treeView.Nodes, this.steps.Add(step), dongleIdSetEvent, driveConnectivityService);
                }

                // Two passes are used. Every step is initialized and its visibility applied before
                // any step runs its initialize script, so each script sees an initialized tree.
                this.steps.TraversePreorder(step =>
                {
                    step.Value.Initialize();
                    this.UpdateNodeVisibility(step);
                });
                this.steps.TraversePreorder(step => step.Value.RunInitializeScript());

                // This selection fires BeforeSelect and AfterSelect. Clear has just set the
                // current step to null, so CheckIfCanClose returns false without showing a dialog,
                // and the first step becomes current.
                if (this.treeView.Nodes.Count > 0)
                {
                    this.treeView.SelectedNode = this.treeView.Nodes[0];
                }
            }
            finally
            {
                this.treeView.EndUpdate();
                this.treeView.ResumeLayout();
            }
        }

        /// <summary>
        /// The setter only changes the field. It does not select a node or raise StepChanged.
        /// </summary>
        public virtual DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep CurrentStep
        {
            get { return this.currentStep; }
            set { this.currentStep = value; }
        }

        /// <summary>
        /// Selects the step's node through SelectedNode, so BeforeSelect can still cancel the move.
        /// Hidden steps are not in the collections and are not found.
        /// </summary>
        void DRAVEVIO.DriveStartup.WizardEngine.INavigationService.MoveTo(DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step)
        {
            this.FindByStep(step, this.treeView.Nodes);
        }

        /// <summary>
        /// Depth-first search. The foreach casts every node to StepTreeNode, so the collections are
        /// expected to hold only that type.
        /// </summary>
        private void FindByStep(DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step, System.Windows.Forms.TreeNodeCollection nodes)
        {
            foreach (DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode node in nodes)
            {
                if (node.Step == step)
                {
                    this.treeView.SelectedNode = node;
                    return;
                }

                this.FindByStep(step, node.Nodes);
            }
        }

        private void SelectFirstNode()
        {
            if (this.treeView.Nodes.Count > 0)
            {
                this.treeView.SelectedNode = this.treeView.Nodes[0];
            }
        }

        /// <summary>
        /// Wraps to the first node when nothing is current, nothing is selected or the selection is
        /// the last visible node. Otherwise the selected node is expanded first, so NextVisibleNode
        /// moves into its children. For example, a collapsed root A with children A1 and A2 moves
        /// to A1 and not to A's next sibling.
        /// </summary>
        void DRAVEVIO.DriveStartup.WizardEngine.INavigationService.Next()
        {
            if (this.CurrentStep == null || this.treeView.SelectedNode == null || this.treeView.SelectedNode.NextVisibleNode == null)
            {
                this.SelectFirstNode();
            }
            else
            {
                if (!this.treeView.SelectedNode.IsExpanded)
                {
                    this.treeView.SelectedNode.Expand();
                }

                this.treeView.SelectedNode = this.treeView.SelectedNode.NextVisibleNode;
            }

            // Expands whichever node ends up selected, including the old node if BeforeSelect
            // cancelled the move.
            if (this.treeView.SelectedNode != null)
            {
                this.treeView.SelectedNode.Expand();
            }
        }

        /// <summary>
        /// Does not wrap. At the first visible node, or with nothing current, it does nothing.
        /// </summary>
        void DRAVEVIO.DriveStartup.WizardEngine.INavigationService.Previous()
        {
            if (this.CurrentStep == null || this.treeView.SelectedNode == null)
            {
                return;
            }

            if (this.treeView.SelectedNode.PrevVisibleNode != null)
            {
                this.treeView.SelectedNode = this.treeView.SelectedNode.PrevVisibleNode;
            }
        }

        public virtual void Connect(DRAVEVIO.DriveStartup.WizardEngine.IWizardContext context)
        {
            this.Context = context;
            this.commandRepository = context.Resolve<DRAVEVIO.DriveStartup.Commands.ICommandRepository>();
            // The casts are needed because Next, Previous and MoveTo are explicit interface
            // implementations.
            this.commandRepository.AddCommand(new ActionCommand("Next", ((INavigationService)this).Next, this.loggerManager));
            this.commandRepository.AddCommand(new ActionCommand("Previous", ((INavigationService)this).Previous, this.loggerManager));
            this.commandRepository.AddCommand(new ParametrizedCommand<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep>("MoveTo", ((INavigationService)this).MoveTo, this.loggerManager));
            this.eventAggregator = context.Resolve<IEventAggregator>();
            // Subscribed on the publisher's thread. Closing is cancelled only when CheckIfCanClose
            // returns true, which happens only when the dialog returns No.
            this.eventAggregator.GetEvent<BeforeApplicationClosingEvent>().Subscribe(args =>
            {
                if (this.CheckIfCanClose())
                {
                    args.CancelClosing();
                }
            });
            this.eventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(this.HandleProjectLoaded, ThreadOption.UIThread);
            this.eventAggregator.GetEvent<ProjectUnloadedEvent>().Subscribe(this.HandleProjectUnloaded, ThreadOption.UIThread);
            // Only from this point can the menu items bound in InitializeComponent find their
            // commands.
            this.commandExtender.CommandRepository = this.commandRepository;
        }

        public virtual void Disconnect()
        {
        }

        Control DRAVEVIO.DriveStartup.WizardEngine.IWizardView.Control
        {
            get { return this; }
        }

        /// <summary>
        /// Raises the local StepChanged with empty arguments and then publishes the step itself,
        /// which may be the empty step, on StepChangedEvent.
        /// </summary>
        protected virtual void OnStepChanged(DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step)
        {
            if (this.StepChanged != null)
            {
                this.StepChanged(this, EventArgs.Empty);
            }

            this.eventAggregator.GetEvent<StepChangedEvent>().Publish(step);
        }

        /// <summary>
        /// Both application closing and tree navigation use this, through BeforeSelect. It returns
        /// false without a dialog when no step is current or the current step cannot be cancelled.
        /// Each tuple holds a button label, its result and whether it is enabled; OK is enabled
        /// only while the SaveSetStep command can execute.
        /// </summary>
        private bool CheckIfCanClose()
        {
            if (this.CurrentStep == null)
            {
                return false;
            }

            if (!this.CurrentStep.CanCancel)
            {
                return false;
            }

            DRAVEVIO.DriveStartup.Commands.ICommand okCommand = this.commandRepository.GetCommand(DriveStartupCommands.SaveSetStep);
            DRAVEVIO.DriveStartup.Commands.ICommand saveCommand = this.commandRepository.GetCommand(DriveStartupCommands.Save);
            string message = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("CloseConfirmationMessage");
            string caption = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("CloseConfirmationCaption");

            DialogResult result;

            // In Production mode the dialog offers no Yes button, so the save command cannot be
            // reached from here. The other modes add Yes, which is enabled only while the save
            // command can execute.
            if (this.Context.Resolve<DRAVEVIO.Model.DriveStartupMode>() == DRAVEVIO.Model.DriveStartupMode.Production)
            {
                result = ConfirmationDialog.ShowDialog(this.Parent, message, caption, SystemIcons.Question,
                                    new Tuple<string, DialogResult, bool>(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("ok"), DialogResult.OK, okCommand.CanExecute),
                                    new Tuple<string, DialogResult, bool>(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("cancel"), DialogResult.Cancel, true),
                                    new Tuple<string, DialogResult, bool>(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("No"), DialogResult.No, true));
            }
            else
            {
                result = ConfirmationDialog.ShowDialog(this.Parent, message, caption, SystemIcons.Question,
                                    new Tuple<string, DialogResult, bool>(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("ok"), DialogResult.OK, okCommand.CanExecute),
                                    new Tuple<string, DialogResult, bool>(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("Yes"), DialogResult.Yes, saveCommand.CanExecute),
                                    new Tuple<string, DialogResult, bool>(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("cancel"), DialogResult.Cancel, true),
                                    new Tuple<string, DialogResult, bool>(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("No"), DialogResult.No, true));
            }

            // Only No returns true. OK and Yes run their commands first and return false, and
            // every other result returns false with no action.
            switch (result)
            {
                case DialogResult.OK:
                    okCommand.Execute(null);
                    return false;
                case DialogResult.Yes:
                    saveCommand.Execute(null);
                    return false;
                case DialogResult.No:
                    return true;
                case DialogResult.Cancel:
                    return false;
                case DialogResult.Abort:
                case DialogResult.Retry:
                case DialogResult.Ignore:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Caches the language for steps built later, then notifies only the root steps. Sub steps
        /// receive nothing directly from this method.
        /// </summary>
        private void HandleConfigpkgLangaugeChanged(DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLanguageChangedEventArgument args)
        {
            this.selectedConfigpkgLanguageEnum = args.ConfigpkgLangaugeSourceItem.ConfigpkgLanguageEnum;

            var rootSteps = this.GetAllRootSteps();
            if (rootSteps.Count == 0)
            {
                return;
            }

            rootSteps.ForEach(q =>
            {
                q.OnConfigpkgLanguageChanged((int)args.ConfigpkgLangaugeSourceItem.ConfigpkgLanguageEnum);
            });
        }

        private void HandleDriveDefaultLanguageChanged(DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLanguageChangedEventArgument args)
        {
            this.selectedDriveLanguage = args.DriveLangaugeSourceItem.DriveLanguageEnum;

            var rootSteps = this.GetAllRootSteps();
            if (rootSteps.Count == 0)
            {
                return;
            }

            rootSteps.ForEach(q =>
            {
                q.OnDriveLanguageChanged((int)args.DriveLangaugeSourceItem.DriveLanguageEnum);
            });
        }

        /// <summary>
        /// The preorder walk visits the whole tree but keeps only nodes without a parent. After
        /// Dispose the tree is null and the list is empty.
        /// </summary>
        private List<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep> GetAllRootSteps()
        {
            var result = new List<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep>();
            if (this.steps != null)
            {
                this.steps.TraversePreorder(node =>
                {
                    if (node.Parent == null && node.Value != null)
                    {
                        result.Add(node.Value);
                    }
                });
            }
            return result;
        }

        /// <summary>
        /// The step collection is resolved from the context on every load, and the tree is rebuilt
        /// from scratch.
        /// </summary>
        private void HandleProjectLoaded(DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo project)
        {
            this.LoadSteps(this.Context.Resolve<IEnumerable<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep>>());
        }

        private void HandleProjectUnloaded(DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo project)
        {
            this.Clear();
        }

        /// <summary>
        /// Built only from nodes now in the tree view, so hidden root steps are left out. It is
        /// evaluated anew on each enumeration.
        /// </summary>
        public virtual IEnumerable<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep> RootSteps
        {
            get
            {
                return this.treeView.Nodes.OfType<DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode>().Where(x => x.Step != null).Select(node => node.Step);
            }
        }

        /// <summary>
        /// A node that is not a StepTreeNode makes the current step null. Exceptions from
        /// StepChanged subscribers are logged as critical and not passed on to the WinForms event
        /// loop.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                var tn = e.Node as DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode;
                this.currentStep = tn != null ? tn.Step : null;
                this.OnStepChanged(this.currentStep);
            }
            catch (Exception exception)
            {
                this.loggerManager.LogCritical(exception.ToString());
            }
        }

        /// <summary>
        /// Walks up from the step and returns the first non-empty BoardType found in a step's
        /// config, or an empty string once it passes the root. The step must also implement
        /// ITreeNode of IWizardStep for the cast to the parent to succeed. For example, a step
        /// whose config has an empty BoardType returns its parent's BoardType if the parent has
        /// one.
        /// </summary>
        public virtual string GetParentBoardType(DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step)
        {
            if (step == null)
            {
                return string.Empty;
            }

            DRAVEVIO.DriveStartup.Services.Api.IDriveWizardStepConfig config = step.Config as DRAVEVIO.DriveStartup.Services.Api.IDriveWizardStepConfig;

            if (config != null)
            {
                if (!string.IsNullOrEmpty(config.BoardType))
                {
                    return config.BoardType;
                }
            }

            return this.GetParentBoardType(((DRAVEVIO.WizardEngine.Api.ITreeNode<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep>)step).Parent);
        }

        /// <summary>
        /// The target step's navigation conditions run first, and short-circuiting skips them for
        /// nodes with no step. If they fail, selection is cancelled with no dialog. Otherwise
        /// CheckIfCanClose, which checks the step being left, decides: only No cancels.
        /// </summary>
        private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            var tn = e.Node as DRAVEVIO.DriveStartup.Controls.Steps.StepTreeNode;
            if (tn == null || tn.Step == null || tn.Step.RunOnNavigatingConditions())
            {
                e.Cancel = this.CheckIfCanClose();
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Creates the tree, menu and image list and wires BeforeSelect and AfterSelect. Ok and
        /// Apply are bound to SaveSetStep, Save to Save, and the two skip items to nothing. The
        /// design-time texts are replaced by InitializeComponentText in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardStepsBrowser));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.treeView = new DRAVEVIO.DriveStartup.Forms.TreeView();
            this.contextMenuStrip = new DRAVEVIO.DriveStartup.Forms.ContextMenuStrip();
            this.okToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.skipTuningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.skipToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandExtender = new DRAVEVIO.DriveStartup.Commands.CommandExtender();
            this.toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();

            this.imageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageList.ImageStream");
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "image00");
            this.imageList.Images.SetKeyName(1, "image01");
            this.imageList.Images.SetKeyName(2, "image02");
            this.imageList.Images.SetKeyName(3, "image03");
            this.imageList.Images.SetKeyName(4, "image04");
            this.imageList.Images.SetKeyName(5, "image05");
            this.imageList.Images.SetKeyName(6, "image06");
            this.imageList.Images.SetKeyName(7, "image07");
            this.imageList.Images.SetKeyName(8, "image08");
            this.imageList.Images.SetKeyName(9, "image09");
            this.imageList.Images.SetKeyName(10, "image10");
            this.imageList.Images.SetKeyName(11, "image11");

            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.ContextMenuStrip = this.contextMenuStrip;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.imageList;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.SelectedImageIndex = 0;
            this.treeView.ShowNodeToolTips = true;
            this.treeView.Size = new System.Drawing.Size(244, 236);
            this.treeView.TabIndex = 0;
            this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);

            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.okToolStripMenuItem,
                this.saveToolStripMenuItem,
                this.applyToolStripMenuItem,
                this.skipTuningToolStripMenuItem,
                this.skipToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(131, 114);

            this.okToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("okToolStripMenuItem.Image");
            this.okToolStripMenuItem.Name = "okToolStripMenuItem";
            this.okToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.okToolStripMenuItem.Text = "Ok";

            this.saveToolStripMenuItem.Image = Properties.Resources.Save;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.saveToolStripMenuItem.Text = "Save";

            this.applyToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("applyToolStripMenuItem.Image");
            this.applyToolStripMenuItem.Name = "applyToolStripMenuItem";
            this.applyToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.applyToolStripMenuItem.Text = "Apply";

            this.skipTuningToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("skipTuningToolStripMenuItem.Image");
            this.skipTuningToolStripMenuItem.Name = "skipTuningToolStripMenuItem";
            this.skipTuningToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.skipTuningToolStripMenuItem.Text = "Skip tuning";

            this.skipToolStripMenuItem.Name = "skipToolStripMenuItem";
            this.skipToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.skipToolStripMenuItem.Text = "Skip";

            this.commandExtender.CommandRepository = null;
            this.commandExtender.CommandSource = typeof(DriveStartupCommands);
            this.commandExtender.SetCommandId(this.okToolStripMenuItem, DriveStartupCommands.SaveSetStep);
            this.commandExtender.SetCommandId(this.saveToolStripMenuItem, DriveStartupCommands.Save);
            this.commandExtender.SetCommandId(this.applyToolStripMenuItem, DriveStartupCommands.SaveSetStep);

            this.Controls.Add(this.treeView);
            this.Name = "WizardStepsBrowser";
            this.Size = new System.Drawing.Size(244, 236);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
