using System;
using System.Windows.Forms;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    /// <summary>
    /// Resolves wizard components and their configuration for design-time editors.
    /// </summary>
    public class ComponentProvider
    {
        #region Member variables
        private readonly IServiceProvider mProvider;
        #endregion

        #region Public methods
        /// <summary>
        /// Initializes a new instance of the ComponentProvider class.
        /// </summary>
        /// <param name="provider">The service provider.</param>
        public ComponentProvider(IServiceProvider provider)
        {
            mProvider = provider;
        }

        /// <summary>
        ///  Gets the configuration.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The configuration, null if no config associated.</returns>
        public IComponentConfig GetConfig(ITypeDescriptorContext context)
        {
            // An instance that is already a configuration is returned as is. Only other instances
            // fall through to the control search.
            if (context.Instance is IComponentConfig)
            {
                return context.Instance as IComponentConfig;
            }

            IWizardComponent component = GetComponent(context);

            if(component != null)
            {
                // The direct cast throws InvalidCastException when a component's Config does not
                // implement IComponentConfig. It does not return null in that case.
                return (IComponentConfig)component.Config;
            }

             return null;
        }

        /// <summary>
        /// Gets the component wizard component.
        /// </summary>
        /// <param name="context"> The context.</param>
        /// <returns>Returns the component.</returns>
        public IWizardComponent GetComponent(ITypeDescriptorContext context)
        { 
            // Only a Control can be matched against component controls, so any other instance
            // yields null.
            Control myControl = context.Instance as Control;
            if(myControl == null)
            {
                return null;
            }

            INavigationService navigationService =  GetNavigationService();
            IWizardComponent result = null;
            // The search is depth-first and the first match wins. Each direct child is compared
            // before its own subtree is searched, and if nothing matches, result stays null.
            foreach(IWizardComponent child in navigationService.CurrentStep.ChildComponents)
            {
                // this if statement is for top level component
                if(child.Control == myControl)
                {
                    result = child;
                    break;
                }
                else if( GetTopLevel(child, myControl, out result) )
                {
                    // GetTopLevel has already written the match into result through its out
                    // parameter, so breaking here keeps it.
                    break;
                }
            }
            return result;
        }
        #endregion

        #region helpers
        private INavigationService GetNavigationService()
        {
            return mProvider.GetService( typeof(INavigationService)) as INavigationService;
        }

        /// <summary>
        /// Searches the children of the component for the control.
        /// </summary>
        /// <param name="c">The component.</param>
        /// <param name="control">The control.</param>
        /// <param name="f">The found component.</param>
        /// <returns>Returns true if top level component is found.</returns>
        private bool FindTopLevel(IWizardComponent c, Control control, out IWizardComponent f)
        {
            // This method and GetTopLevel call each other, so the recursion depth grows with the
            // nesting depth of the component tree.
            foreach(IWizardComponent child in c.ChildComponents)
            {
                if(child.Control == control)
                {
                    f = child;
                    return true;
                }
                else if( GetTopLevel(child, control, out f) )
                {
                    return true;
                }
            }
            // The out parameter must be assigned on every path. Null together with false means the
            // control is not anywhere in this subtree.
            f = null;
            return false;
        }

        /// <summary>
        /// Gets the top level component.
        /// </summary>
        /// <param name="c">The component.</param>
        /// <param name="control">The control.</param>
        /// <param name="f">The found component.</param>
        /// <returns>Returns true if top level component is found.</returns>
        private bool GetTopLevel(IWizardComponent c, Control control, out IWizardComponent f)
        {
            // FindTopLevel assigns f on every path, so this value is always overwritten by the
            // call.
            f = null;
            return FindTopLevel(c, control, out f);
        }
        #endregion
    }
}
