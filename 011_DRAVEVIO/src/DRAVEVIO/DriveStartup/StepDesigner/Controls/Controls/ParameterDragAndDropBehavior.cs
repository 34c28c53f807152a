/*
 * Sets up a wizard step's controls from drive parameters dragged onto the step in the designer.
 * When a Parameter or EnumParameter enters, the behaviour resolves a control type for it, selects
 * the matching toolbox item and registers a ControlInitializer callback. When that callback runs
 * for a created control, it finds the matching wizard component in the selected step and copies
 * the parameter's name, description, address binding, mode and type-specific limits into it. A
 * dragged wizard component instead gets English translations through its configurator.
 */
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;
using System;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls
{
    public class ParameterDragAndDropBehavior : Behavior
    {
        private readonly IDSLoggerManager _logger;
        private readonly IWizardStep _selectedStep;
        private readonly IToolboxService _toolboxService;
        private readonly IWizardComponentConfiguratorProvider _componentConfiguratorProvider;

        public ParameterDragAndDropBehavior(IToolboxService toolboxService, BehaviorService behaviorService, IWizardStep selectedStep,
            IWizardComponentConfiguratorProvider componentConfiguratorProvider, IDSLoggerManager logger)
            : base(true, behaviorService)
        {
            _toolboxService = toolboxService;
            _selectedStep = selectedStep;
            _componentConfiguratorProvider = componentConfiguratorProvider;
            _logger = logger;
        }

        /// <summary>
        /// Both generic calls run on every drag-enter. Each returns early when the drag data holds
        /// no object of its type, so at most the matching one does any work before the
        /// wizard-component check.
        /// </summary>
        public override void OnDragEnter(Glyph g, DragEventArgs e)
        {
            OnDragEnterInternal<Parameter>(g, e);
            OnDragEnterInternal<EnumParameter>(g, e);
            base.OnDragEnter(g, e);

            IWizardComponent component = e.Data.GetData(typeof(IWizardComponent)) as IWizardComponent;

            if (component == null)
                return;

            UpdateComponentStep(component);
        }

        /// <summary>
        /// Unit is always copied, but Max, Min and DefaultValue only when non-empty, so an empty
        /// parameter limit leaves the control's existing value in place. The default goes through
        /// the shared IWizardComponent config rather than the textbox-specific one.
        /// </summary>
        private void OnNumericParameterDragDrop(IWizardComponent e, IParameter g)
        {
            DsNumericTextBox numericTextBox = e as DsNumericTextBox;
            if (numericTextBox == null)
                return;

            numericTextBox.Config.Unit = g.Unit;
            if (!string.IsNullOrEmpty(g.Max))
            {
                numericTextBox.Config.Max = g.Max;
            }
            if (!string.IsNullOrEmpty(g.Min))
            {
                numericTextBox.Config.Min = g.Min;
            }
            if (!string.IsNullOrEmpty(g.DefaultValue))
            {
                e.Config.DefaultValue = g.DefaultValue;
            }
        }

        /// <summary>
        /// Same pattern as the numeric case, except that each raw hex string is reformatted with
        /// ValueUtils before it is stored.
        /// </summary>
        private void OnHexParameterDragDrop(IWizardComponent e, IParameter g)
        {
            DsHexTextBox hexTextBox = e as DsHexTextBox;
            if (hexTextBox == null)
                return;

            hexTextBox.Config.Unit = g.Unit;
            if (!string.IsNullOrEmpty(g.Max))
            {
                hexTextBox.Config.Max = ValueUtils.FormatRawHexStringToFormattedHexString(g.Max);
            }
            if (!string.IsNullOrEmpty(g.Min))
            {
                hexTextBox.Config.Min = ValueUtils.FormatRawHexStringToFormattedHexString(g.Min);
            }
            if (!string.IsNullOrEmpty(g.DefaultValue))
            {
                e.Config.DefaultValue = ValueUtils.FormatRawHexStringToFormattedHexString(g.DefaultValue);
            }
        }

        /// <summary>
        /// Same pattern again; the raw binary strings are converted to the 16-bit spaced form the
        /// binary textbox displays.
        /// </summary>
        private void OnBinaryParameterDragDrop(IWizardComponent e, IParameter g)
        {
            DsBinaryTextBox binaryParameterControl = e as DsBinaryTextBox;
            if (binaryParameterControl == null)
                return;

            binaryParameterControl.Config.Unit = g.Unit;
            if (!string.IsNullOrEmpty(g.Max))
            {
                binaryParameterControl.Config.Max = ValueUtils.FormatRawBinaryStringTo16BitsSpacedString(g.Max);
            }
            if (!string.IsNullOrEmpty(g.Min))
            {
                binaryParameterControl.Config.Min = ValueUtils.FormatRawBinaryStringTo16BitsSpacedString(g.Min);
            }
            if (!string.IsNullOrEmpty(g.DefaultValue))
            {
                e.Config.DefaultValue = ValueUtils.FormatRawBinaryStringTo16BitsSpacedString(g.DefaultValue);
            }
        }

        /// <summary>
        /// Only DefaultValue is copied here; a combo box gets no unit or range.
        /// </summary>
        private void OnEnumParameterDragDrop(IWizardComponent e, IParameter g)
        {
            DsComboBox comboBox = e as DsComboBox;
            if (comboBox == null)
                return;

            if (!string.IsNullOrEmpty(g.DefaultValue))
            {
                comboBox.Config.DefaultValue = g.DefaultValue;
            }

            // The direct cast requires g to implement IEnumParameter whenever the component is a
            // DsComboBox. The possible values are copied into a new list, not shared with the
            // parameter.
            IEnumParameter enumParameter = (IEnumParameter)g;
            comboBox.Config.PossibleValues.ValueAsObject = new System.Collections.Generic.List<EnumValue>(enumParameter.PossibleValues);
        }

        /// <summary>
        /// Mirrors the numeric handler with no reformatting: unit always, limits and default only
        /// when non-empty.
        /// </summary>
        private void OnTextBoxParameterDragDrop(IWizardComponent e, IParameter g)
        {
            DsStringTextBox stringTextBox = e as DsStringTextBox;
            if (stringTextBox == null)
                return;

            stringTextBox.Config.Unit = g.Unit;
            if (!string.IsNullOrEmpty(g.Max))
            {
                stringTextBox.Config.Max = g.Max;
            }
            if (!string.IsNullOrEmpty(g.Min))
            {
                stringTextBox.Config.Min = g.Min;
            }
            if (!string.IsNullOrEmpty(g.DefaultValue))
            {
                e.Config.DefaultValue = g.DefaultValue;
            }
        }

        /// <summary>
        /// Runs before the type-specific handlers. It fills the fields every control kind shares,
        /// and it binds only when the parameter has an address.
        /// </summary>
        private void SetCommonParametersToControl(IWizardComponent e, IParameter g)
        {
            e.DisplayName = g.ToString();
            e.Description = g.Description;

            if (g.HasAddress)
            {
                e.Identyfier = GetParameterIdentyfierFromDriveAddress(g);
                // A channel's board type takes priority over the address's board identifier, in
                // the same way as in the identifier built below.
                string board = g.Channel != null ? g.Channel.BoardType : g.Address.BoardIdentyfier;
                // Doubled braces escape to literal braces. For example, board "B" with relative
                // address 5 yields "{Binding ParameterService.Parameters[B:5]}".
                e.Config.DataBinding = string.Format("{{Binding ParameterService.Parameters[{0}:{1}]}}", board, g.Address.RelativeAddress);
            }

            if (g.Readable)
            {
                e.Config.Mode = ControlMode.Read;
            }
            // A writeable parameter always ends up Write, even when it is also readable,
            // because this check runs after the read-only one; a parameter that is neither keeps
            // the control's existing mode.
            if (g.Writeable)
            {
                e.Config.Mode = ControlMode.Write;
            }
        }

        /// <summary>
        /// Drops the first and last character of the board string, so it must be at least two
        /// characters long or Substring throws. For example, "(AB)" with group 3 and index 7 gives
        /// "parameterControl_AB_3_7".
        /// </summary>
        private string GetParameterIdentyfierFromDriveAddress(IParameter e)
        {
            string result;
            if (e.Channel != null)
            {
                result = e.Channel.BoardType.Substring(1, e.Channel.BoardType.Length - 2);
            }
            else
            {
                result = e.Address.BoardIdentyfier.Substring(1, e.Address.BoardIdentyfier.Length - 2);
            }

            return string.Format("parameterControl_{0}_{1}_{2}", result, e.Address.GroupNumber, e.Address.Index);
        }

        /// <summary>
        /// On any lookup failure it logs, sets Effect to None and returns, so that parameter cannot
        /// be dropped.
        /// </summary>
        private void OnDragEnterInternal<TParameter>(Glyph g, DragEventArgs e) where TParameter : IParameter
        {
            TParameter parameter = (TParameter)e.Data.GetData(typeof(TParameter));
            if (parameter == null)
                return;

            var controlType = ParameterControlTypeResolver.GetControlType(parameter);
            if (controlType == null)
            {
                _logger.LogInformation(string.Format(Resources.String_ParameterDragAndDropBehavior_OnDragEnterInternal_ControlTypeIsNullMessage, parameter.ParameterDisplayFormat));
                e.Effect = DragDropEffects.None;
                return;
            }

            ToolboxItem item = GetToolboxItemByControlType(controlType);
            if (item == null)
            {
                _logger.LogInformation(string.Format(Resources.String_ParameterDragAndDropBehavior_OnDragEnterInternal_ToolboxItemIsNotFoundMessage, parameter.ParameterDisplayFormat));
                e.Effect = DragDropEffects.None;
                return;
            }

            // The lambda captures this drag's parameter, so the values applied later come from the
            // object that was dragged in.
            ControlInitializer toolboxItemCreationListener = new ControlInitializer(controlToInitialize =>
            {
                var currentComponent = GetCurrentComponent(controlToInitialize);
                OnControlDragDrop(currentComponent, parameter);
            }, _logger);

            // The listener is attached to the toolbox item's ComponentsCreated event, and the item
            // is then made the toolbox selection.
            item.ComponentsCreated += toolboxItemCreationListener.ComponentsCreated;
            _toolboxService.SetSelectedToolboxItem(item);

            e.Effect = DragDropEffects.Copy;

            // Puts the toolbox item into the drag data, keyed by the item's full type name.
            e.Data.SetData(item.GetType().FullName, item);
        }

        /// <summary>
        /// Any failure here is logged as an error prefixed with the component's type name, and no
        /// translations are added.
        /// </summary>
        private void UpdateComponentStep(IWizardComponent e)
        {
            IWizardComponentConfigurator configurator = _componentConfiguratorProvider.GetConfigurator(e.GetType());
            if (configurator == null)
            {
                _logger.LogError(e.GetType()?.ToString() + Resources.String_ParameterDragAndDropBehavior_UpdateComponentStep_ConfiguratorIsNull);
                return;
            }

            configurator.AddEnglishTranslations(e);
        }

        /// <summary>
        /// Each type-specific handler returns at once unless the component is its control type.
        /// UpdateDynamicProperties runs last so it sees every value set above.
        /// </summary>
        private void OnControlDragDrop(IWizardComponent e, IParameter g)
        {
            SetCommonParametersToControl(e, g);
            OnTextBoxParameterDragDrop(e, g);
            OnNumericParameterDragDrop(e, g);
            OnBinaryParameterDragDrop(e, g);
            OnEnumParameterDragDrop(e, g);
            OnHexParameterDragDrop(e, g);

            e.UpdateDynamicProperties();
        }

        private IWizardComponent GetCurrentComponent(Control controlToInitialize)
        {
            // Searches the whole component tree of the selected step, not just its direct
            // children. Single throws when no component, or more than one, owns the given control.
            return _selectedStep.ChildComponents.Descendants(component => component.ChildComponents).Single(component => component.IsControlCreated && component.Control == controlToInitialize);
        }

        private ToolboxItem GetToolboxItemByControlType(Type controlType)
        {
            // Accepts a toolbox item whose TypeName is either the full or the short type name.
            // SingleOrDefault returns null when none match and throws when several do.
            return _toolboxService.GetToolboxItems().OfType<ToolboxItem>().Where(item => item.TypeName == controlType.FullName || item.TypeName == controlType.Name).SingleOrDefault();
        }
    }
}
