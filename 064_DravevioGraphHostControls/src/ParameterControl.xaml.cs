/*
 * Shows one parameter as a name and a value with a single output pin, and lets the user edit the
 * value in place. OnRebindRequest binds PrimaryParameter to a path built from ParameterGroup and
 * ParameterId, binds name and value to it, and puts an edit control into the ctt content host.
 * IsInValueEditMode switches between the read-only viewLabel and that editor, and each switch goes
 * through UpdateInternalVisuals. A double-click on the label turns edit mode on; Return, a
 * ComboBox selection or a TextBox losing focus turns it off. ControlOrientation rearranges the
 * name and value boxes in stak and moves the output pin to match.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Core.Lib;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System.Collections.ObjectModel;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Interaction logic for ParameterControl.xaml
    /// </summary>
    public partial class ParameterControl : GraphHostControl
    {
        /// <summary>
        /// These keep the XAML's nameBox and valueBox so the static orientation callback can re-add
        /// them to stak after clearing it.
        /// </summary>
        private TextBlock _nameBox;
        private Border _valueBox;

        /// <summary>
        /// A change here rebuilds the name/value layout and moves the output pin through
        /// ControlOrientationChanged.
        /// </summary>
        public static readonly DependencyProperty ControlOrientationProperty = DependencyProperty.Register("ControlOrientation"
            , typeof(ControlOrientations), typeof(ParameterControl), new UIPropertyMetadata(ControlOrientations.Undefined, ControlOrientationChanged));

        /// <summary>
        /// Every change, in either direction, runs UpdateInternalVisuals through OnEditModeChanged.
        /// </summary>
        public static readonly DependencyProperty IsInValueEditModeProperty = DependencyProperty.Register("IsInValueEditMode", typeof(bool), typeof(ParameterControl), new UIPropertyMetadata(false, OnEditModeChanged));
        /// <summary>
        /// The bracketed defaults show until OnRebindRequest binds name and value to the primary
        /// parameter.
        /// </summary>
        public static readonly DependencyProperty ParameterNameProperty = DependencyProperty.Register("ParameterName", typeof(string), typeof(ParameterControl), new UIPropertyMetadata("[Parameter name]"));
        public static readonly DependencyProperty ParameterValueProperty = DependencyProperty.Register("ParameterValue", typeof(object), typeof(ParameterControl), new UIPropertyMetadata("[parameter value]"));
        /// <summary>
        /// Define the dependency-property
        /// </summary>
        public static readonly DependencyProperty PredefinedValuesProperty = DependencyProperty.Register("PredefinedValues"
            , typeof(ObservableCollection<object>), typeof(ParameterControl), new UIPropertyMetadata(new ObservableCollection<object>()));

        public ParameterControl()
        {
            // The metadata default collection would be shared by every instance, so each control
            // gets its own before its XAML content is created.
            this.SetValue(PredefinedValuesProperty, new ObservableCollection<object>());
            // InitializeComponent creates the named elements, so it must run before the fields and
            // pin list below read them.
            InitializeComponent();
            this._nameBox = this.nameBox;
            this._valueBox = this.valueBox;
            // The output pin becomes entry 0 of OutputPins, the only index GetPin answers for.
            this.OutputPins.Add(this.outPin);

            // A double-click on the read-only label enters edit mode; Loaded applies the first
            // visibility and pin state.
            this.viewLabel.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.viewLabel_MouseDoubleClick);
            this.Loaded += new RoutedEventHandler(ParameterControl_Loaded);
        }

        public ParameterControl.ControlOrientations ControlOrientation
        {
            get { return (ControlOrientations)GetValue(ControlOrientationProperty); }
            set { SetValue(ControlOrientationProperty, value); }
        }

        public bool IsInValueEditMode
        {
            get
            {
                return (bool)GetValue(IsInValueEditModeProperty);
            }
            set
            {
                SetValue(IsInValueEditModeProperty, value);
            }
        }

        /// <summary>
        /// The name of the parameter.
        /// </summary>
        public string ParameterName
        {
            get
            {
                return (string)GetValue(ParameterNameProperty);
            }
            set
            {
                SetValue(ParameterNameProperty, value);
            }
        }

        /// <summary>
        /// The value of a parameter.
        /// </summary>
        public object ParameterValue
        {
            get
            {
                return (object)GetValue(ParameterValueProperty);
            }
            set
            {
                SetValue(ParameterValueProperty, value);
            }
        }

        /// <summary>
        /// The predefined values of a parameter.
        /// </summary>
        public ObservableCollection<object> PredefinedValues
        {
            get { return (ObservableCollection<object>)GetValue(PredefinedValuesProperty); }
            set { SetValue(PredefinedValuesProperty, value); }
        }

        /// <summary>
        /// Answers only for the output pin at index 0; any other type or index, including every
        /// input pin, returns null.
        /// </summary>
        public override GraphHostPin GetPin(GraphHostControl.PinTypes pinType, int pinIndex)
        {
            if (pinType == GraphHostControl.PinTypes.OutputPin && pinIndex == 0)
            {
                // A content host with zero ActualWidth has not been laid out yet, so no pin is
                // handed out.
                if (this.ctt.ActualWidth == 0.0)
                {
                    return null;
                }
                else
                {
                    this.outPin.Visibility = Visibility.Visible;
                    // A ZIndex of -1 draws the pin behind its siblings in the containing panel.
                    this.outPin.SetValue(Panel.ZIndexProperty, -1);
                    return this.outPin;
                }
            }
            else
                return null;
        }

        public override void OnRebindRequest()
        {
            // Skipped when there is no data context, and also whenever BitmaskPosition is zero or
            // more; only negative values go on.
            if (this.DataContext == null || this.BitmaskPosition > -1)
            {
                return;
            }
            // A null or empty path skips all bindings below, but UpdateInternalVisuals still runs
            // at the end.
            string dravevioParameterPath = Utils.GetDravevioParameterPath(this.ParameterGroup, this.ParameterId, this.GetValue(DataContextProperty) as IGraphHostDataContext);
            if (!string.IsNullOrEmpty(dravevioParameterPath))
            {
                // PrimaryParameter is bound first because the bindings that follow take its
                // current value as their Source, and they keep that object even if
                // PrimaryParameter changes later. The name shows group, a dot, the id padded to
                // two digits, a space and the Name: group A with id 7 gives "A.07 " plus the Name,
                // while id 123 stays "123". The value binding is two-way, so edits write back to
                // the parameter.
                BindingOperations.SetBinding(this, GraphHostControl.PrimaryParameterProperty, new Binding(dravevioParameterPath));

                // Bind name:
                BindingOperations.SetBinding(this, ParameterNameProperty, new Binding("Name")
                {
                    Source = this.PrimaryParameter,
                    StringFormat = this.ParameterGroup + "." + this.ParameterId.ToString("00") + " {0}",
                });
                // Bind value itself:
                BindingOperations.SetBinding(this, ParameterValueProperty, new Binding("Value") { Source = this.PrimaryParameter, Mode = BindingMode.TwoWay });

                // EditControl-framework:
                FrameworkElement editCtl = null;
                // Any exception from getting the factory or from GetControl is swallowed; editCtl
                // then stays null and the TextBox fallback below is used.
                try
                {
                    IParameterEditControl EditControl = null;
                    try
                    {
                        EditControl = FactoryInstanceContainer.ParameterEditControlFactory;
                    }
                    catch (Exception) { }

                    if (EditControl != null)
                    {
                        editCtl = EditControl.GetControl(this.PrimaryParameter);
                    }
                }
                catch (Exception)
                {
                }
                // Fallback editor: a TextBox bound to Value, which for TextBox.Text is two-way by
                // default and writes back when the box loses focus.
                if (editCtl == null)
                {
                    TextBox txtb = new TextBox();
                    BindingOperations.SetBinding(txtb, TextBox.TextProperty, new Binding("Value") { Source = this.PrimaryParameter });
                    editCtl = txtb;
                }
                // The editor lives in ctt while viewLabel shows the same Value;
                // UpdateInternalVisuals decides which of the two is visible.
                this.ctt.Content = editCtl;
                BindingOperations.SetBinding(this.viewLabel, ContentProperty, new Binding("Value") { Source = this.PrimaryParameter });
            }
            this.UpdateInternalVisuals();
        }

        public override void UpdateInternalVisuals()
        {
            // Every input and output pin takes this control's IsInDefaultLine flag.
            for (int i = 0; i < this.InputPins.Count; i++)
            {
                this.InputPins[i].IsDefaultPin = this.IsInDefaultLine;
            }
            for (int j = 0; j < this.OutputPins.Count; j++)
            {
                this.OutputPins[j].IsDefaultPin = this.IsInDefaultLine;
            }
            if (this.IsInValueEditMode)
            {
                this.ctt.Visibility = Visibility.Visible;
                // Hidden rather than Collapsed keeps the label's layout space, so swapping label
                // and editor does not resize the control.
                this.viewLabel.Visibility = Visibility.Hidden;

                FrameworkElement fe = this.ctt.Content as FrameworkElement;
                if (fe != null)
                {
                    // Focus goes to the editor so typing reaches it directly. The handlers below
                    // end edit mode on Return, on a ComboBox selection, or when a TextBox loses
                    // focus.
                    fe.Focus();
                    fe.KeyUp += new KeyEventHandler(editctrl_KeyUp);

                    ComboBox cb = fe as ComboBox;
                    if (cb != null)
                    {
                        cb.SelectionChanged += new SelectionChangedEventHandler(cbc_SelectionChanged);
                    }
                    TextBox tb = fe as TextBox;
                    if (tb != null)
                    {
                        tb.LostFocus += new RoutedEventHandler(tbc_LostFocus);
                    }
                }
            }
            else
            {
                this.ctt.Visibility = Visibility.Hidden;
                this.viewLabel.Visibility = Visibility.Visible;

                // Disable part if locked:
                if (this.PrimaryParameter != null)
                {
                    // A locked parameter disables the label; with no primary parameter the label's
                    // enabled state stays as it was.
                    this.viewLabel.IsEnabled = !this.PrimaryParameter.IsLocked;
                }
            }
        }

        /// <summary>
        /// Clears stak and re-adds both boxes in the chosen order. It then places the output pin at
        /// an offset given in ctt's coordinates, translated into pinCanvas coordinates.
        /// </summary>
        private static void ControlOrientationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ParameterControl pctrl = sender as ParameterControl;
            if (pctrl == null)
                return;

            ControlOrientations orientation = (ControlOrientations)e.NewValue;

            // Undefined keeps the current children, and since no case sets an offset, the pin
            // moves to ctt's origin shifted 8 units up.
            if (orientation != ControlOrientations.Undefined)
                pctrl.stak.Children.Clear();

            Point offsetPosition = new Point();

            switch (orientation)
            {
                // ValueOnTop and ValueOnLeft both put the value box first; they differ in stack
                // orientation, name alignment and pin offset.
                case ControlOrientations.ValueOnTop:
                    pctrl._nameBox.TextAlignment = TextAlignment.Center;
                    pctrl.stak.Children.Add(pctrl._valueBox);
                    pctrl.stak.Children.Add(pctrl._nameBox);
                    pctrl.stak.Orientation = Orientation.Vertical;

                    offsetPosition.X = 153;
                    offsetPosition.Y = 14;

                    break;

                case ControlOrientations.ValueOnRight:

                    pctrl._nameBox.TextAlignment = TextAlignment.Right;
                    pctrl.stak.Children.Add(pctrl._nameBox);
                    pctrl.stak.Children.Add(pctrl._valueBox);
                    pctrl.stak.Orientation = Orientation.Horizontal;

                    offsetPosition.X = 335;
                    offsetPosition.Y = 14;

                    break;

                case ControlOrientations.ValueOnBottom:

                    pctrl._nameBox.TextAlignment = TextAlignment.Center;
                    pctrl.stak.Children.Add(pctrl._nameBox);
                    pctrl.stak.Children.Add(pctrl._valueBox);
                    pctrl.stak.Orientation = Orientation.Vertical;

                    offsetPosition.X = 153;
                    offsetPosition.Y = 40;

                    break;

                case ControlOrientations.ValueOnLeft:

                    pctrl._nameBox.TextAlignment = TextAlignment.Left;
                    pctrl.stak.Children.Add(pctrl._valueBox);
                    pctrl.stak.Children.Add(pctrl._nameBox);
                    pctrl.stak.Orientation = Orientation.Horizontal;

                    offsetPosition.X = 50;
                    offsetPosition.Y = 40;
                    break;
            }

            // Example: ValueOnRight gives an offset of (335, 14). If ctt's origin sits at (20, 10)
            // in pinCanvas, the pin lands at Left 355 and Top 24 − 8 = 16.
            Point pp = pctrl.ctt.TranslatePoint(offsetPosition, pctrl.pinCanvas);

            pctrl.outPin.SetValue(Canvas.LeftProperty, pp.X);
            pctrl.outPin.SetValue(Canvas.TopProperty, pp.Y - 8);
        }

        private static void OnEditModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ParameterControl).UpdateInternalVisuals();
        }

        /// <summary>
        /// Setting the orientation runs ControlOrientationChanged, which rebuilds the layout for
        /// ValueOnBottom.
        /// </summary>
        private void ValueOnBottomButton_Click(object sender, RoutedEventArgs e)
        {
            ControlOrientation = ControlOrientations.ValueOnBottom;
        }

        /// <summary>
        /// Picking an item in a ComboBox editor ends edit mode at once.
        /// </summary>
        private void cbc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsInValueEditMode = false;
        }

        /// <summary>
        /// Only Return ends edit mode; every other key is ignored.
        /// </summary>
        private void editctrl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.IsInValueEditMode = false;
        }

        private void ParameterControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateInternalVisuals();
        }

        /// <summary>
        /// Leaving a TextBox editor ends edit mode.
        /// </summary>
        private void tbc_LostFocus(object sender, RoutedEventArgs e)
        {
            this.IsInValueEditMode = false;
        }

        /// <summary>
        /// A locked parameter blocks editing, but with no primary parameter bound, edit mode is
        /// still entered.
        /// </summary>
        private void viewLabel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.PrimaryParameter != null)
            {
                if (this.PrimaryParameter.IsLocked)
                    return;
            }

            IsInValueEditMode = true;
        }
    }
}
