/*
 * Shows a dialog with one checkbox for each bit of an unsigned value, lets the user toggle the
 * bits, and exposes the resulting number in SelectionValue. The second constructor builds a
 * BitElement list from count, value and bitnames. It then creates checkboxes whose Checked and
 * Unchecked handlers call SetValue, which rebuilds the number from every element and refreshes the
 * ValHex label. OK and Cancel set DialogResult, so a ShowDialog caller can tell which button was
 * pressed. The window position is kept in a static field set by SetWindowPos and applied when the
 * next dialog is built.
 */
using Core.Lib.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;


namespace BitEditWindow
{
    /// <summary>
    /// Interaction logic for BitEditWnd.xaml
    /// </summary>
    public partial class BitEditWnd : Window
    {
        public uint SelectionValue { get; set; }

        /// <summary>
        /// Static, so a position stored by SetWindowPos on any instance is used by every dialog
        /// constructed afterwards; until then it is (0,0).
        /// </summary>
        private static Point WindowPos;
        private readonly LocalizationProvider loc;


        /// <summary>
        /// Holds one element per bit, with the list index equal to the bit position; SetValue
        /// relies on this to give element i the weight 1 &lt;&lt; i.
        /// </summary>
        List<BitElement> lstBits;
        public BitEditWnd(LocalizationProvider loc)
        {
            InitializeComponent();
            this.loc = loc;

            lstBits = new List<BitElement>();     // make empty list
        
            // Translation is optional here; with no provider the button captions stay as the XAML
            // defines them.
            if (this.loc != null)
            {
                buttonOK.Content = this.loc.GetTranslation("OK");
                buttonCancel.Content = this.loc.GetTranslation("Cancel");
            }

        }

        /// <summary>
        /// Chains to the first constructor, so the components and the empty list exist before they
        /// are filled.
        /// </summary>
        public BitEditWnd(LocalizationProvider loc, uint count, uint value, List<string> bitnames):this( loc)
        {
            // restore saved window pos.
            Top = WindowPos.Y;
            Left = WindowPos.X;


            // Declared outside the loop, so when bitnames is null every bit gets this empty text.
            string tooltip=string.Empty;
            string strBitWithoutName =  "Bit";
            if(this.loc != null)
            {
                strBitWithoutName = this.loc.GetTranslation("BitWithoutName");
            }

            for (int i = 0; i < count; i++)
            {
                if (bitnames != null)
                {
                    try
                    {
                        // A name "Pump" at i = 3 gives "Pump [ Bit 3 ]" when untranslated; an
                        // index past the end of bitnames goes to the catch instead.
                        tooltip = bitnames[i] + " [ "+ strBitWithoutName +" " + i.ToString() + " ]";
                        if (string.IsNullOrWhiteSpace(bitnames[i]))
                        {
                            tooltip = strBitWithoutName +" " + i.ToString();
                        }
                    }
                    catch
                    {
                        tooltip = (strBitWithoutName + " ") + i.ToString();
                    }
                }
                
                lstBits.Add(new BitElement { Tooltip = tooltip, Value = false, ID = i });
            }
            // now set the bits according the file value
            for (int i = 0; i < count; i++)
            {
                // Tests bit i of value; for example, value 6 sets elements 1 and 2 true and leaves
                // the rest false.
                if ((value & (1 << i)) > 0)
                {
                    lstBits[i].Value = true;
                }
                else
                {
                    lstBits[i].Value = false;
                }
            }
            StackPanel stackChecks0 = this.FindName("stackChecks0") as StackPanel;
            StackPanel stackChecks1 = this.FindName("stackChecks1") as StackPanel;
            // create checkboxes
            if (stackChecks0 != null && stackChecks1 != null)
            {
                // add all 32 checked buttons
                for (int i = 0; i < lstBits.Count; i++)
                {
                    CheckBox cb = new CheckBox
                    {
                        Name = "chkBit" + i.ToString(System.Globalization.CultureInfo.CurrentCulture),
                        Margin = new Thickness(8, 2, 0, 0)
                    };

                    cb.Content = lstBits[i].Tooltip;
                    // The handlers are attached before IsChecked is set, so each bit that starts
                    // set already runs Cb_Checked and SetValue during construction.
                    cb.Checked += Cb_Checked;
                    cb.Unchecked += Cb_Unchecked;

                    cb.IsChecked = lstBits[i].Value;

                    // Bits 0 to 15 go into the first panel, and all higher bits go into the
                    // second.
                    if (i < 16)
                    {
                        stackChecks0.Children.Add(cb);
                    }
                    else
                    {
                        stackChecks1.Children.Add(cb);
                    }

                }

                var strValue = loc.GetTranslation("Value");
                var strHex = loc.GetTranslation("Hex");
                ValHex.Content = string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", strValue, strHex, value);
                // initialize the select value
                SelectionValue = value;
            }


        }

        /// <summary>
        /// Writes only the static field; the window that is already shown does not move, and the
        /// position takes effect in the next constructed dialog.
        /// </summary>
        public void SetWindowPos(Point topleft)
        {
            WindowPos.Y = topleft.Y;
            WindowPos.X = topleft.X;
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false to the caller.
            this.DialogResult = false;

            this.Close();
        }

        private void Button_OK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;

            this.Close();
        }

        private void Cb_Checked(object sender, RoutedEventArgs e)
        {

            CheckBox cb = sender as CheckBox;
            int cbIndex;

            if (cb == null)
            {
                return;
            }
            cbIndex = 0;
            // The index comes from the name "chkBit" + i by dropping those six characters, so
            // renaming the checkboxes means changing this parse as well.
            cbIndex = Convert.ToInt32(cb.Name.Remove(0, 6));

                          
            SetValue(cbIndex, true);
        }

        private void Cb_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            int cbIndex;

            if (cb == null)
            {
                return;
            }
            cbIndex = 0;
            // Same name parse as in Cb_Checked.
            cbIndex = Convert.ToInt32(cb.Name.Remove(0, 6));

            SetValue(cbIndex, false);
        }

        /// <summary>
        /// Updates one element, then rebuilds the whole number from all elements rather than
        /// flipping a single bit; for example, elements 0 and 2 true give 1 + 4 = 5.
        /// </summary>
        private void SetValue(int cbIndex, bool value)
        {
            string strValue;
            string strHex;
            uint sv = 0;

            lstBits[cbIndex].Value = value;

            for(int i=0; i<lstBits.Count; i++)
            {
                if(lstBits[i].Value)
                {
                    sv += (uint)(1 << i); ;
                }
            }

            strValue = loc.GetTranslation("Value");
            strHex = loc.GetTranslation("Hex");

            ValHex.Content = string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", strValue, strHex, sv);
            SelectionValue = sv;
        }
    }
}
