/*
 * Turns a program-binary block container into a UI block element. It copies the position and
 * execution id, sizes the input slots, and fills each input placeholder with an IO element chosen
 * by the input's connection type. Templates come from the "ioElements" property, parameter and
 * constant definitions from "dataSection", and comments from "comments". Parameter inputs copy a
 * template matched by identifier, or build one from a generic template and the data-section
 * address. Constants get a value decoded from a fixed-point integer, and inverted boolean inputs
 * have their inverter switched after placement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.IOGroups;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection.DataItems;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.BinaryToUi
{
    /// <summary>
    /// Exported through MEF as the resolver for BlockContainer to BlockElement, so callers find it
    /// by that contract rather than by this class name.
    /// </summary>
    [Export(typeof(IMappingResolver<BlockContainer, BlockElement>))]
    public class BlockContainerToBaseBlockElementConverter :
        MappingResolver<BlockContainer, BlockElement>
    {
        #region public methods

        /// <summary>
        /// Fills the given element in place and never replaces it, so targetInstance must already
        /// be a non-null element.
        /// </summary>
        public override void Map(BlockContainer sourceInstance, ref BlockElement targetInstance)
        {
            targetInstance.X = sourceInstance.CoordX;
            targetInstance.Y = sourceInstance.CoordY;
            targetInstance.ExecutionId = sourceInstance.ExecutionId;
            // Ensures a placeholder exists for every input item's index. Example:
            // MinVisibleInputCount 2 with 3 items gives 3 slots; with 0 items it still gives 2.
            int minInputs = Math.Max(targetInstance.MinVisibleInputCount, sourceInstance.InputItems.Count);
            targetInstance.SetInputCount(minInputs, false);
            // Measured once after the input count changes and again at the end, after the IO
            // elements are placed.
            targetInstance.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            // Without IO element templates the method ends here, leaving position, id and input
            // count set but every placeholder empty.
            var ioElements = Properties["ioElements"] as IEnumerable<BaseBlockIoElement>;
            if (ioElements == null)
            {
                return;
            }

            // The data section is required only once templates are present, because parameter and
            // constant inputs resolve their definitions through it.
            var dataSection = Properties["dataSection"] as DataSection;
            if (dataSection == null)
            {
                throw new Exception(Labels.InvalidDataSectionDefinition);
            }

            // May be null; it is passed to ApplyComments as is.
            CommentSection commentSection = Properties["comments"] as CommentSection;

            foreach (InputItem inputItem in sourceInstance.InputItems)
            {
                // The placeholder is picked by the item's position in InputItems, which the input
                // count set above keeps in range.
                BlockIoPlaceholder uiInputPlaceholder = targetInstance.InputPlaceholders[sourceInstance.InputItems.IndexOf(inputItem)];

                if (inputItem.Connection == ConnectionType.OutputOfBlock)
                {
                    // A block-output input gets a fresh element of the placeholder's own type,
                    // with no value, address or comments.
                    uiInputPlaceholder.SetIoElement(Activator.CreateInstance(uiInputPlaceholder.IoElementType) as BaseBlockIoElement);
                }
                else if (inputItem.Connection == ConnectionType.Parameter
                    || inputItem.Connection == ConnectionType.ParameterPointer
                    || inputItem.Connection == ConnectionType.ParameterBitPointer)
                {
                    // Matches on identifier, and the element's type must derive from the
                    // placeholder type; IsSubclassOf is false for the placeholder type itself.
                    BaseBlockIoElement ioElement = ioElements.FirstOrDefault(x => x.IoElementIdentifier == inputItem.IdOrValueOrAddr
                        && x.GetType().IsSubclassOf(uiInputPlaceholder.IoElementType));

                    if (ioElement != null)
                    {
                        // The deep copy is placed instead of the template, so the entry in
                        // ioElements stays unchanged and can serve other inputs.
                        ioElement = ioElement.DeepCopy() as BaseBlockIoElement;
                        uiInputPlaceholder.SetIoElement(ioElement);
                        InitializeValues(inputItem, ioElement);

                        ProgramCommentApplier.ApplyComments(ioElement, commentSection, targetInstance, sourceInstance.ExecutionId);
                        // A matching element needs no data-section lookup, so the generic build
                        // below is skipped.
                        continue;
                    }

                    // The fallback template is matched by exact type; an input type other than the
                    // boolean or numeric kinds leaves it null and leads to the exception.
                    BaseBlockIoElement templateElement = null;
                    if (inputItem.Type == InputItem.InputType.Boolean
                        || inputItem.Type == InputItem.InputType.InvertedBoolean)
                    {
                        templateElement = ioElements.FirstOrDefault(x => x.GetType() == typeof(ParameterBooleanIoElement));
                    }
                    else if (inputItem.Type == InputItem.InputType.Numeric
                        || inputItem.Type == InputItem.InputType.InvertedNumeric)
                    {
                        templateElement = ioElements.FirstOrDefault(x => x.GetType() == typeof(ParameterNumericIoElement));
                    }

                    if (templateElement == null)
                    {
                        throw new Exception(Labels.InvalidParameterDefinition);
                    }

                    ioElement = templateElement.DeepCopy() as BaseBlockIoElement;
                    if (ioElement == null)
                    {
                        throw new Exception(Labels.InvalidParameterDefinition);
                    }

                    // The data-section entry is found by the same id the input carries, and it
                    // must hold a Parameter definition.
                    DataSectionItem parameter = dataSection.DataSectionItems.FirstOrDefault(x => x.Id == inputItem.IdOrValueOrAddr);
                    if (parameter == null)
                    {
                        throw new Exception(Labels.InvalidParameterDefinition);
                    }

                    var parameterDefinition = parameter.DataItem as Parameter;
                    if (parameterDefinition == null)
                    {
                        throw new Exception(Labels.InvalidParameterDefinition);
                    }

                    // Address and address type are set before the formatted address is taken from
                    // the element, which then also serves as its short name.
                    ioElement.ParameterAddress = parameterDefinition.ParGroupIdxBit;
                    ioElement.ParameterAddressType = (ushort)parameter.Type;
                    ioElement.FormattedParameterAddress = ioElement.GetFormattedParameterAddress();
                    ioElement.ShortName = ioElement.FormattedParameterAddress;
                    uiInputPlaceholder.SetIoElement(ioElement);
                    InitializeValues(inputItem, ioElement);

                    ProgramCommentApplier.ApplyComments(ioElement, commentSection, targetInstance, sourceInstance.ExecutionId);
                }
                else if (inputItem.Connection == ConnectionType.Constant)
                {
                    BaseBlockIoElement templateElement = null;
                    if (inputItem.Type == InputItem.InputType.Boolean
                        || inputItem.Type == InputItem.InputType.InvertedBoolean)
                    {
                        templateElement = ioElements.FirstOrDefault(x => x.GetType() == typeof(ConstantBooleanIoElement));
                    }
                    else if (inputItem.Type == InputItem.InputType.Numeric
                        || inputItem.Type == InputItem.InputType.InvertedNumeric)
                    {
                        templateElement = ioElements.FirstOrDefault(x => x.GetType() == typeof(ConstantNumericIoElement));
                    }

                    if (templateElement == null)
                    {
                        throw new Exception(Labels.InvalidParameterDefinition);
                    }

                    // Constants are always built from a template, since they have no
                    // identifier-matched element.
                    BaseBlockIoElement ioElement = templateElement.DeepCopy() as BaseBlockIoElement;

                    var constantSectionItem = dataSection.DataSectionItems.FirstOrDefault(x => x.Id == inputItem.IdOrValueOrAddr);
                    // The entry must exist and hold a Constant; a parameter or other item under
                    // that id is rejected.
                    if (constantSectionItem == null || !(constantSectionItem.DataItem is Constant))
                    {
                        throw new Exception(Labels.InvalidParameterDefinition);
                    }

                    // The fixed-point raw value is turned into the displayed double before the
                    // element is placed.
                    ioElement.SetValue(EvaluateConstantDisplayFormat((Constant)constantSectionItem.DataItem));
                    uiInputPlaceholder.SetIoElement(ioElement);
                    InitializeValues(inputItem, ioElement);

                    ProgramCommentApplier.ApplyComments(ioElement, commentSection, targetInstance, sourceInstance.ExecutionId);
                }
                else if (inputItem.Connection == ConnectionType.History)
                {
                    // History inputs receive only an IO group and no IO element.
                    uiInputPlaceholder.IoGroup = new HistoryIoGroup();
                }
            }

            // Measured again so the layout reflects the IO elements just placed.
            targetInstance.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        }

        /// <summary>
        /// Decimal places come from DisplayFormat shifted right by 8. The raw value is the first
        /// four bytes of Value read as Int32. Example: 1234 with 2 decimals gives "1234", separator
        /// index 2, then "12.34" and 12.34.
        /// </summary>
        private double EvaluateConstantDisplayFormat(Constant constant)
        {
            int numberOfDecimals = constant.DisplayFormat >> 8;
            int rawValue = BitConverter.ToInt32(constant.Value, 0);
            // The same culture formats and parses, so the decimal separator inserted below is the
            // one TryParse expects.
            string stringRepresentation = rawValue.ToString(CultureInfo.CurrentUICulture);

            if (numberOfDecimals > 0)
            {
                // For negatives the leading sign is excluded from the index. Example: -1234 with 2
                // decimals has index 3, then 2, and insertion happens at 3, giving "-12.34".
                int separatorIndex = stringRepresentation.Length - numberOfDecimals;
                if (stringRepresentation.StartsWith("-"))
                {
                    separatorIndex--;
                }

                // Pads with zeros after any sign until at least one integer digit precedes the
                // separator. Example: 5 with 2 decimals becomes "05", then "005", with index 1,
                // giving "0.05"; -5 becomes "-005" and "-0.05".
                while (separatorIndex < 1)
                {
                    if (stringRepresentation.StartsWith("-"))
                    {
                        stringRepresentation = stringRepresentation.Substring(0, 1) + "0" + stringRepresentation.Substring(1, stringRepresentation.Length - 1);
                    }
                    else
                    {
                        stringRepresentation = "0" + stringRepresentation;
                    }
                    separatorIndex++;
                }

                string decimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
                stringRepresentation = stringRepresentation.StartsWith("-")
                    ? stringRepresentation.Insert(separatorIndex + 1, decimalSeparator)
                    : stringRepresentation.Insert(separatorIndex, decimalSeparator);
            }

            // An unparsable result throws, with the display-format message.
            if (!double.TryParse(stringRepresentation, NumberStyles.Float, CultureInfo.CurrentUICulture, out double formattedValue))
            {
                throw new Exception(Labels.InvalidDisplayFormatDefinition);
            }
            return formattedValue;
        }

        /// <summary>
        /// Only InvertedBoolean inputs are handled here; InvertedNumeric inputs keep their
        /// defaults. The element is cast to BooleanIoElement, and First throws if no inverter item
        /// has the Inverted type.
        /// </summary>
        private static void InitializeValues(InputItem inputItem, BaseBlockIoElement ioElement)
        {
            if (inputItem.Type == InputItem.InputType.InvertedBoolean)
            {
                ((BooleanIoElement)ioElement).ValueInverter.SelectedItem = ((ValueInverter)((BooleanIoElement)ioElement).ValueInverter).InverterItems.First(x => x.ValueType == ValueInverter.ValueInverterType.Inverted);
            }
        }

        /// <summary>
        /// MEF can create the export through this parameterless constructor.
        /// </summary>
        public BlockContainerToBaseBlockElementConverter()
        {
        }

        #endregion
    }
}
