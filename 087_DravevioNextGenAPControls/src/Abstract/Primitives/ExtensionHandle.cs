namespace Dravevio.NextGenAP.Controls.Abstract.Primitives
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Interactivity;
    using System.Windows.Media;
    using Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop;
    using Dravevio.NextGenAP.Core.BaseClasses;
    using Dravevio.NextGenAP.Core.Models;

    /// <summary>
    /// This is the class for an ExtensionHandle of a FuncFormula element.
    /// </summary>
    public class ExtensionHandle : BaseElement
    {
        /// <summary>
        /// Sets or gets a value indicating whether the inputGroups of the function.
        /// </summary>
        private List<AdditiveInputGroup> inputGroups;

        /// <summary>
        /// Gets or sets the input index in the control template of a function to determine the correct calculated offset.
        /// </summary>
        private int offsetNextAdditiveInputGroup;

        /// <summary>
        /// Gets or sets the NextAdditive inputGroup index in the control template of a function to determineing the correct calculated offset.
        /// </summary>
        private int offsetNextAdditiveInputInOneOnlyInputGroup;

        /// <summary>
        /// Variable for the DestinationIndexForNextAdditiveInputGroup.
        /// </summary>
        public int DestinationIndexForNextAdditiveInputGroup;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionHandle" /> class.
        /// </summary>
        public ExtensionHandle()
        {
            // The group list starts empty, not null, so callers can add groups without a null
            // check.
            this.AdditiveInputGroups = new List<AdditiveInputGroup>();
            // The theme brushes are merged here so FindResource in OnRender can resolve
            // AdditiveInput.Triangle.Brush even when the handle is not yet in a tree that supplies
            // them.
            this.Resources.MergedDictionaries.Add(ResourceDictionaries.ColorsAndBrushes);
            // Behaviors are attached once at construction; InitializeBehaviors adds to the
            // collection, so calling it again would attach a second drag behavior.
            this.InitializeBehaviors(this.GetBehaviors());
        }

        /// <summary>
        /// Gets or sets the input groups of the function.
        /// </summary>
        /// <summary>Where the handle stands on its block.</summary>
        public Point Position
        {
            get => new Point(X, Y);
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        public List<AdditiveInputGroup> AdditiveInputGroups
        {
            get
            {
                return this.inputGroups;
            }

            set
            {
                this.inputGroups = value;
            }
        }

        /// <summary>
        /// Gets or sets the input Index in the control template of a function to determine the correct calculated offset.
        /// </summary>
        public int NextAdditiveInputGroup
        {
            get
            {
                return this.offsetNextAdditiveInputGroup;
            }

            set
            {
                this.offsetNextAdditiveInputGroup = value;
            }
        }

        /// <summary>
        /// Gets or sets the NextAdditive inputGroup index in the control template of a function to determineing the correct calculated offset.
        /// </summary>
        public int NextAdditiveInputInOnlyInputGroup
        {
            get
            {
                return this.offsetNextAdditiveInputInOneOnlyInputGroup;
            }

            set
            {
                this.offsetNextAdditiveInputInOneOnlyInputGroup = value;
            }
        }

        /// <summary>
        /// Initialize the element´s behavior.
        /// </summary>
        /// <param name="behaviors">Defines the behavior collection.</param>
        protected override void InitializeBehaviors(BehaviorCollection behaviors)
        {
            // Dragging the handle is handled by this behavior; the handle itself has no mouse
            // handling.
            behaviors.Add(new ExtensionHandleDragBehavior());
        }

        /// <summary>
        /// Measures the visual tree and returns the size of the element.
        /// </summary>
        /// <param name="constraint">Defines the constraining size that is offered by the parent element.</param>
        /// <returns>Return the new size of the element.</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The handle is a fixed 58 by 3 strip, independent of the constraint, so its height
            // also sets the corner radius used in OnRender.
            return new Size(58, 3);
        }

        /// <summary>
        /// Arranges the visual tree and returns the size of the element.
        /// </summary>
        /// <param name="arrangeBounds">Defines the constraining size that is offered by the parent element.</param>
        /// <returns>Returns the new size of the element.</returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Arrange keeps the same fixed size as measure, so the strip never stretches with its
            // slot.
            return new Size(58, 3);
        }

        /// <summary>
        /// Renders the element.
        /// </summary>
        /// <param name="drawingContext">Defines the drawing context.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            var traingleBrush = this.FindResource("AdditiveInput.Triangle.Brush") as Brush;
            // A transparent fill, unlike no fill, still takes part in hit testing, so the
            // invisible area can be grabbed.
            var transpartentBrush = new SolidColorBrush(Colors.Transparent);

            // This transparent rectangle reaches 5 units above and below the strip, giving a 58 by
            // 13 grab area around the 3-unit bar so it is easier to drag.
            drawingContext.DrawRoundedRectangle(transpartentBrush, null, new Rect(0, -5, this.DesiredSize.Width, this.DesiredSize.Height + 10), this.DesiredSize.Height / 2, this.DesiredSize.Height / 2);
            // The visible bar uses half its height as radius, 1.5 for height 3, which rounds the
            // ends fully into a pill shape.
            drawingContext.DrawRoundedRectangle(traingleBrush, null, new Rect(0, 0, this.DesiredSize.Width, this.DesiredSize.Height), this.DesiredSize.Height / 2, this.DesiredSize.Height / 2);
        }

        /// <summary>
        /// Class of an additive input group.
        /// </summary>
        public class AdditiveInputGroup
        {
            /// <summary>
            /// Gets or sets a list with inputs.
            /// </summary>
            public List<AdditiveInput> Inputs;

            /// <summary>
            /// Initializes a new instance of the <see cref="AdditiveInputGroup" /> class.
            /// </summary>
            public AdditiveInputGroup()
            {
                // Each group starts with an empty input list rather than null.
                this.Inputs = new List<AdditiveInput>();
            }
        }

        /// <summary>
        /// Class of an additive input.
        /// </summary>
        public class AdditiveInput
        {
            /// <summary>
            /// Sets or gets the name of this InputExtensionHandle.
            /// <remarks>
            /// Is stored local in ANL as a variable.
            /// </remarks>
            /// </summary>
            private string name;

            /// <summary>
            /// Sets or gets the type of the input.
            /// <remarks>
            /// Is stored local in ANL as a variable.
            /// </remarks>
            /// </summary>
            private InputType type;

            /// <summary>
            /// Initializes a new instance of the <see cref="AdditiveInput" /> class.
            /// </summary>
            public AdditiveInput()
            {
                // New inputs default to Boolean with an empty name until the caller sets them.
                this.Type = InputType.Boolean;
                this.Name = string.Empty;
            }

            /// <summary>
            /// Gets or sets the name and allows to overwrite this value.
            /// </summary>
            /// <value>
            /// Sets or gets the name of this InputExtensionHandle.
            ///     <para> Also updates the variable defined and used in ANL. </para>
            /// </value>
            /// <remarks>
            /// Returns the value saved in local variable name .
            /// </remarks>
            public string Name
            {
                get
                {
                    return this.name;
                }

                set
                {
                    this.name = value;
                }
            }

            /// <summary>
            /// Gets or sets the input type of the input.
            /// </summary>
            /// <value>
            /// Sets or gets the type of the input.
            /// </value>
            /// <remarks>
            /// Returns the value saved in local variable type.
            /// </remarks>
            public InputType Type
            {
                get
                {
                    return this.type;
                }

                set
                {
                    this.type = value;
                }
            }

            /// <summary>
            /// Enum defines the input types.
            /// </summary>
            public enum InputType
            {
                /// <summary>
                /// Input type Boolean.
                /// </summary>
                Boolean,

                /// <summary>
                /// Input type Numeric.
                /// </summary>
                Numeric
            }
        }
    }
}
