/*
 * Supplies localized text for a pairing instruction view. The constructor stores the localization
 * provider and calls Update once. Update looks up fixed keys and assigns each translation to a
 * bound property, and each setter raises a change notification with its property name. Nothing in
 * the class reloads the text after construction, so a later language change is not picked up here.
 */
using Core.Lib.Interface;
using Core.Lib.ViewModel;

namespace Core.UserControls.Dialogs
{
    internal class PairInstructionViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by Update during construction; a null provider makes the constructor throw a
        /// NullReferenceException.
        /// </summary>
        private readonly ILocalizationProvider _localizationProvider;

        private string _instructionTitle;
        /// <summary>
        /// Uses the same INSTRUCTIONS_LIST key as the stepped instruction dialog, so both show the
        /// same heading.
        /// </summary>
        public string InstructionTitle
        {
            get
            {
                return _instructionTitle;
            }
            set
            {
                _instructionTitle = value;
                NotifyPropertyChanged("InstructionTitle");
            }
        }

        private string _instructionDetail;
        public string InstructionDetail
        {
            get
            {
                return _instructionDetail;
            }
            set
            {
                _instructionDetail = value;
                NotifyPropertyChanged("InstructionDetail");
            }
        }

        private string _instructionLine1;
        public string InstructionLine1
        {
            get
            {
                return _instructionLine1;
            }
            set
            {
                _instructionLine1 = value;
                NotifyPropertyChanged("InstructionLine1");
            }
        }

        private string _instructionLine2FirstHalf;
        /// <summary>
        /// The second line is split into two separately bound halves with their own keys,
        /// PAIR_LINE2_FIRST_HALF and PAIR_LINE2_SECOND_HALF. The view can then lay them out or
        /// style them apart, but each language needs both halves to read correctly together.
        /// </summary>
        public string InstructionLine2FirstHalf
        {
            get
            {
                return _instructionLine2FirstHalf;
            }
            set
            {
                _instructionLine2FirstHalf = value;
                NotifyPropertyChanged("InstructionLine2FirstHalf");
            }
        }

        private string _instructionLine2SecondHalf;
        public string InstructionLine2SecondHalf
        {
            get
            {
                return _instructionLine2SecondHalf;
            }
            set
            {
                _instructionLine2SecondHalf = value;
                NotifyPropertyChanged("InstructionLine2SecondHalf");
            }
        }

        private string _instructionLine3;
        public string InstructionLine3
        {
            get
            {
                return _instructionLine3;
            }
            set
            {
                _instructionLine3 = value;
                NotifyPropertyChanged("InstructionLine3");
            }
        }

        private string _instructionLine4;
        public string InstructionLine4
        {
            get
            {
                return _instructionLine4;
            }
            set
            {
                _instructionLine4 = value;
                NotifyPropertyChanged("InstructionLine4");
            }
        }

        private string _instructionLine5;
        /// <summary>
        /// Filled from the TIPS key rather than a PAIR_ key, so it shares that text with anything
        /// else that uses TIPS.
        /// </summary>
        public string InstructionLine5
        {
            get
            {
                return _instructionLine5;
            }
            set
            {
                _instructionLine5 = value;
                NotifyPropertyChanged("InstructionLine5");
            }
        }

        private string _detailedInstruction;
        /// <summary>
        /// Longer explanatory text, filled from the PAIR_DETAIL key.
        /// </summary>
        public string DetailedInstruction
        {
            get
            {
                return _detailedInstruction;
            }
            set
            {
                _detailedInstruction = value;
                NotifyPropertyChanged("DetailedInstruction");
            }
        }

        /// <summary>
        /// All text is ready when construction finishes, because Update runs inside the
        /// constructor.
        /// </summary>
        public PairInstructionViewModel(ILocalizationProvider localizationProvider) : base()
        {
            _localizationProvider = localizationProvider;
            Update();
        }

        /// <summary>
        /// Runs once from the constructor. It fetches each key separately and casts the result to
        /// string, so a missing translation shows as whatever the provider returns for that key.
        /// </summary>
        private void Update()
        {
            InstructionTitle = (string)_localizationProvider.GetTranslation("INSTRUCTIONS_LIST");
            InstructionLine1 = (string)_localizationProvider.GetTranslation("PAIR_LINE1");
            InstructionLine2FirstHalf = (string)_localizationProvider.GetTranslation("PAIR_LINE2_FIRST_HALF");
            InstructionLine2SecondHalf = (string)_localizationProvider.GetTranslation("PAIR_LINE2_SECOND_HALF");
            InstructionLine3 = (string)_localizationProvider.GetTranslation("PAIR_LINE3");
            InstructionLine4 = (string)_localizationProvider.GetTranslation("PAIR_LINE4");
            InstructionLine5 = (string)_localizationProvider.GetTranslation("TIPS");
            DetailedInstruction = (string)_localizationProvider.GetTranslation("PAIR_DETAIL");
        }
    }
}
