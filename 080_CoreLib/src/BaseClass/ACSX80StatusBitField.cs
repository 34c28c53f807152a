namespace Core.Lib.BaseClass {
    /// <summary>
    /// Each flag maps to one bit index of the BitField, written as group base plus offset, so 12 +
    /// 3 is bit 15. The groups of four follow the X.n numbering in the comments.
    /// </summary>
    public class ACSX80StatusBitField : BitField {
        // Property to get and set Bit_Inititialized
        public bool BIT_Inititialized {
            get { return GetBitStatus(0 + 0); }  // Adjusted index from X.0 to 0.0
            set { SetBitStatus(0 + 0, value); }  // Adjusted index from X.0 to 0.0
        }

        // Property to get and set Bit_ReadyToRun
        public bool BIT_ReadyToRun {
            get { return GetBitStatus(0 + 1); }  // Adjusted index from X.1 to 0.1
            set { SetBitStatus(0 + 1, value); }  // Adjusted index from X.1 to 0.1
        }

        // Property to get and set Bit_ReadyForReference
        public bool BIT_ReadyForReference {
            get { return GetBitStatus(0 + 2); }  // Adjusted index from X.2 to 0.2
            set { SetBitStatus(0 + 2, value); }  // Adjusted index from X.2 to 0.2
        }

        // Property to get and set BIT_Modulating
        public bool BIT_Modulating {
            get { return GetBitStatus(0 + 3); }  // Adjusted index from X.3 to 0.3
            set { SetBitStatus(0 + 3, value); }  // Adjusted index from X.3 to 0.3
        }

        // ================================================================================

        // Property to get and set Bit_Inhibit
        public bool BIT_Inhibit {
            get { return GetBitStatus(4 + 2); }  // Adjusted index from X.6 to 4.2
            set { SetBitStatus(4 + 2, value); }  // Adjusted index from X.6 to 4.2
        }

        // Property to get and set Bit_Warning
        public bool BIT_Warning {
            get { return GetBitStatus(4 + 3); }  // Adjusted index from X.7 to 4.3
            // The getter reads bit 7 through 4 + 3, while the setter writes 0 + 7; both resolve to
            // index 7.
            set { SetBitStatus(0 + 7, value); }  // Adjusted index from X.7 to 0.7
        }

        // ================================================================================

        // Property to get and set Bit_Fault
        public bool BIT_Fault {
            // Bit 9 sits in the group starting at 8, so 8 + 1 gives index 9.
            get { return GetBitStatus(8 + 1); }  // Adjusted index from X.9 to 8.1
            set { SetBitStatus(8 + 1, value); }  // Adjusted index from X.9 to 8.1
        }

        // Property to get and set Bit_Limit
        public bool BIT_Limit {
            get { return GetBitStatus(8 + 4); }  // Adjusted index from X.12 to 8.4
            set { SetBitStatus(8 + 4, value); }  // Adjusted index from X.12 to 8.4
        }

        // Property to get and set Bit_ExternalEnable
        public bool BIT_ExternalEnable {
            get { return GetBitStatus(12 + 2); }  // Adjusted index from X.14 to 12.2
            set { SetBitStatus(12 + 2, value); }  // Adjusted index from X.14 to 12.2
        }

        // Property to get and set Bit_Remote
        public bool BIT_Remote {
            get { return GetBitStatus(12 + 3); }  // Adjusted index from X.15 to 12.3
            set { SetBitStatus(12 + 3, value); }  // Adjusted index from X.15 to 12.3
        }

        // Property to get and set Bit_Started
        public bool BIT_Started {
            get { return GetBitStatus(16 + 4); }  // Adjusted index from X.20 to 16.4
            set { SetBitStatus(16 + 4, value); }  // Adjusted index from X.20 to 16.4
        }

        // ================================================================================

        // Property to get and set BIT_ControlGranted
        public bool BIT_ControlGranted {
            // Bits 29 to 31 are the top three of a 32-bit word, so the field must hold at least 32
            // bits for these flags.
            get { return GetBitStatus(28 + 1); }  // Adjusted index from X.29 to 28.1
            set { SetBitStatus(28 + 1, value); }  // Adjusted index from X.29 to 28.1
        }

        // Property to get and set BIT_ReferenceGranted
        public bool BIT_ReferenceGranted {
            get { return GetBitStatus(28 + 2); }  // Adjusted index from X.30 to 28.2
            set { SetBitStatus(28 + 2, value); }  // Adjusted index from X.30 to 28.2
        }

        // Property to get and set Bit_SafetyFunctionActive
        public bool BIT_SafetyFunctionActive {
            get { return GetBitStatus(28 + 3); }  // Adjusted index from X.31 to 28.3
            set { SetBitStatus(28 + 3, value); }  // Adjusted index from X.31 to 28.3
        }

        // ================================================================================

        public override string ToString() {
            // With no bits set the result is an empty string, not null.
            var output = string.Empty;

            // Each set flag adds a group_offset token followed by "; ", in the fixed order below;
            // for example Ready to run and Fault together give "0_1; 8_1; ".
            if (BIT_Inititialized) {
                output += "0_0; ";
            }
            if (BIT_ReadyToRun) {
                output += "0_1; ";
            }
            if (BIT_ReadyForReference) {
                output += "0_2; ";
            }
            if (BIT_Modulating) {
                output += "0_3; ";
            }

            if (BIT_Inhibit) {
                output += "4_2; ";
            }
            if (BIT_Warning) {
                output += "4_3; ";
            }

            if (BIT_Fault) {
                output += "8_1; ";
            }
            if (BIT_Limit) {
                // This token is 4_4 while the property reads 8 + 4, so the text does not match the
                // index used in the property.
                output += "4_4; ";
            }

            if (BIT_ExternalEnable) {
                output += "12_2; ";
            }
            if (BIT_Remote) {
                output += "12_3; ";
            }

            if (BIT_Started) {
                output += "16_4; ";
            }

            if (BIT_ControlGranted) {
                output += "28_1; ";
            }
            if (BIT_ReferenceGranted) {
                output += "28_2; ";
            }
            if (BIT_SafetyFunctionActive) {
                output += "28_3; ";
            }

            return output;
        }
    }
}
