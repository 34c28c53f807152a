/*
 * Implements the designer's clipboard commands for wizard step components by coordinating the
 * designer host, selection service, designer engine, host loader and a shared ClipboardStore. Copy
 * stores clones of the selected components, Paste clones stored entries back onto the design
 * surface with shifted positions and adjusted identifiers, and Delete destroys the selected
 * controls through the host and then notifies the engine. The Can properties gate these commands
 * on the current selection, keyboard focus and component amount limits. Collaborators are held as
 * object fields and cast back to their interface or concrete type at each use.
 */
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Clipboard;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using DRAVEVIO.StepDesigner.Core.Validation;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Core.Lib.Extensions;

namespace StepDesignerClipboard
{
    internal class StepClipboardHandler : IClipboardHandler
    {
        private readonly object _selectionService = null;
        private readonly object _designerHost = null;
        private readonly ClipboardStore<IWizardComponent> _clipboardStore;
        private readonly object _basicHostLoader = null;
        private readonly object _designerEngine = null;
        private IDSLoggerManager _loggerManager;
        
        public StepClipboardHandler(IDesignerHost host, DesignerEngine engine, ISelectionService selectionService, BasicHostLoader basicHostLoader, ClipboardStore<IWizardComponent> clipboardStore, IDSLoggerManager loggerManager) 
        {
            LoggerManager = loggerManager;
            _designerHost = host;
            _designerEngine = engine;
            _selectionService = selectionService;
            _basicHostLoader = basicHostLoader;
            _clipboardStore = clipboardStore;
        }

        /// <summary>
        /// Copy and Cut need a selected component that is not the root component of the design
        /// surface.
        /// </summary>
        public bool CanCopy => !IsDesignerRootSelected() && HasComponentSelection();

        public bool CanCut => !IsDesignerRootSelected() && HasComponentSelection();

        /// <summary>
        /// Delete also requires keyboard focus to be inside the root control's grandparent, as
        /// checked by IsSelectionFocused.
        /// </summary>
        public bool CanDelete => !IsDesignerRootSelected() && HasComponentSelection() && IsSelectionFocused();

        public bool CanPaste
        {
            get
            {
                // Pasting is refused when any non-null stored entry, or any of its nested child
                // components, makes ComponentAmountVerifier.IsAmountExceeded report true against
                // the components already in the designer.
                if (_clipboardStore.IsEmpty()) return false;
                var components = ((DesignerEngine) _designerEngine).GetAllComponents().ToList();
                foreach (var componentConf in _clipboardStore.AsEnumerable())
                {
                    if (componentConf is null || componentConf.Config is null) continue;
                    if (ComponentAmountVerifier.IsAmountExceeded(componentConf, components)) return false;
                    
                    foreach (var child in componentConf.ChildComponents.Descendants(x => x.ChildComponents))
                    {
                        if (!ComponentAmountVerifier.IsAmountExceeded(child, components)) continue;
                        return false;
                    }
                }

                return true;
            }
        }

        public IDSLoggerManager LoggerManager 
        {
            get => _loggerManager;
            set => _loggerManager = value; 
        }

        protected bool HasComponentSelection() => (((ISelectionService)_selectionService).PrimarySelection is IComponent);

        protected bool IsDesignerRootSelected() => (((IDesignerHost)_designerHost).RootComponent == ((ISelectionService) _selectionService).PrimarySelection);

        private bool IsSelectionFocused()
        {
            try
            {
                // The root is expected to be a UserControl nested two levels inside its container.
                // Any exception here, such as a null result from the cast or a missing parent, is
                // logged and treated as focused, so Delete stays enabled.
                return ((((IDesignerHost)_designerHost).RootComponent as UserControl).Parent.Parent.ContainsFocus);
            }
            catch (System.Exception ex)
            {
                LoggerManager.LogError(ex, "Exception appeared in IsSelectionFocused.");
                return true;
            }
        }

        public void Copy() 
        {
            // Clearing first means the store holds only the most recently copied selection.
            _clipboardStore.Clear();
            // Each selected item is cast to Control by the foreach, so a selected object that is
            // not a Control throws here.
            foreach (Control cmp in ((ISelectionService) _selectionService).GetSelectedComponents())
            {
                IWizardComponent wizardCmp = ((DesignerEngine)_designerEngine).GetComponentForControl(cmp);
          
                // A clone connected to the source's context is stored, not the selected component
                // itself.
                var newConf = wizardCmp.Clone();
                newConf.Connect(wizardCmp.Context);

                _clipboardStore.AddItems(new IWizardComponent[] { newConf });
                LoggerManager.LogInformation("Copied component {Identyfier} - [{ComponentType}] to clipboard", wizardCmp.Identyfier, wizardCmp.GetType().Name);
            }
        }

        public void Cut() 
        {
            // Copy must run before Delete, because Delete destroys the controls that Copy reads.
            Copy();
            Delete();
        }

        public void Delete() 
        {         
            // Delete checks nothing itself and acts on whatever is selected, so callers rely on
            // CanDelete.
            foreach (Control control in ((ISelectionService) _selectionService).GetSelectedComponents())
            {  
                ((IDesignerHost)_designerHost).DestroyComponent(control);
                ((DesignerEngine)_designerEngine).ControlDeleted(control);
                LoggerManager.DebugLog("Deleted component");
            }
        }

        public void Paste() 
        {         
            // Only controls that were actually created are collected here. They replace the
            // current selection at the end, and if none were created the selection is set to an
            // empty list.
            List<Control> selectedControls = new List<Control>();
            foreach(IWizardComponent componentConf in _clipboardStore.AsEnumerable())
            {
                if (componentConf is null || componentConf.Config is null) continue;
                
                // The component list is fetched fresh for each entry and extended locally, so
                // identifiers stay distinct even among components pasted in this same call.
                List<IWizardComponent> components = ((DesignerEngine)_designerEngine).GetAllComponents().ToList();
                // The stored entry itself is shifted before cloning, so repeated pastes cascade.
                // For example, an entry at (50,50) pastes at (60,60), and the next paste puts it
                // at (70,70).
                componentConf.Config.Location = new System.Drawing.Point(componentConf.Config.Location.X + 10, componentConf.Config.Location.Y + 10);
                var newConf = componentConf.Clone();
                newConf.Connect(componentConf.Context);
                newConf.Display();
                
                if (newConf.IsControlCreated)
                {
                    newConf.Identyfier = ControlIdGenerator.GenerateIdentyfierIfSimilarExists(newConf.Identyfier, newConf.Control.GetType(), components);
                    components.Add(newConf);

                    (_basicHostLoader as BasicHostLoader).AddSingleComponentToDesigner(newConf);

                    // Every nested child gets its identifier adjusted against the growing list as
                    // well. This happens after the parent is added to the designer.
                    foreach (var child in newConf.ChildComponents.Descendants(x => x.ChildComponents))
                    {
                        child.Identyfier = ControlIdGenerator.GenerateIdentyfierIfSimilarExists(child.Identyfier, child.Control.GetType(), components);
                        components.Add(child);
                    }
                    
                    LoggerManager.LogInformation("Pasted component {Identyfier} - [{ComponentType}]", newConf.Identyfier, newConf.GetType().Name);
                    selectedControls.Add((Control)newConf.Control);
                }
            }
            
            ((ISelectionService) _selectionService).SetSelectedComponents(selectedControls, SelectionTypes.Replace);
        }

        public void SelectAll() { }
    }
}
