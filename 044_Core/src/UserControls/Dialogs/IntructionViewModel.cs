/*
 * Drives a seven-step picture walkthrough. A zero-based stepIndex from 0 to 6 selects a step
 * image, a progress image and the localization keys for the step title and description, each built
 * by appending index + 1 to a fixed prefix. The constructor sets the prefixes, calls Update to
 * show step 0, and then creates PreviousCommand and NextCommand. Each command moves the index by
 * one within 0..6 and calls ImageController, which recomputes every step-dependent property. Every
 * property setter raises a change notification, even when the value is the same.
 */
using ActiproSoftware.Windows.Input;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using System.Windows.Input;

namespace Core.UserControls.Dialogs
{
    internal class IntructionViewModel : BaseViewModel
    {
        /// <summary>
        /// Current step, zero-based; the two command handlers keep it within 0..6, so the 1-based
        /// numbers in built paths and keys run from 1 to 7.
        /// </summary>
        private int stepIndex = 0;
        /// <summary>
        /// Fixed parts of the generated paths and keys, set once in the constructor; the Get*
        /// helpers append index + 1, plus ".png" for the two image paths.
        /// </summary>
        private readonly string _IMAGE_PATH_PREFIX;
        private readonly string _PROGRESS_PATH_PREFIX;
        private readonly string _STEP_TITLE;
        private readonly string _STEP_DESCRIPTION;

        /// <summary>
        /// Created once in the constructor after Update has run; each handler only moves one step
        /// and refreshes the view.
        /// </summary>
        public ICommand PreviousCommand { get; private set; }
        public ICommand NextCommand { get; private set; }

        private string _imageSource;
        /// <summary>
        /// Path of the current step picture, for example /Resources/Images/ChangePad/Step3.png when
        /// stepIndex is 2.
        /// </summary>
        public string ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                _imageSource = value;
                NotifyPropertyChanged("ImageSource");
            }
        }

        private string _progressSource;
        public string ProgressSource
        {
            get
            {
                return _progressSource;
            }
            set
            {
                _progressSource = value;
                NotifyPropertyChanged("ProgressSource");
            }
        }

        private bool _isPreviousEnable;
        /// <summary>
        /// False only at step 0, where the back command would do nothing.
        /// </summary>
        public bool IsPreviousEnable
        {
            get
            {
                return _isPreviousEnable;
            }
            set
            {
                _isPreviousEnable = value;
                NotifyPropertyChanged("IsPreviousEnable");
            }
        }

        private bool _isNextEnable;

        /// <summary>
        /// False only at step 6, the last step, matching the upper bound in NextCommand_Invoked.
        /// </summary>
        public bool IsNextEnable
        {
            get
            {
                return _isNextEnable;
            }
            set
            {
                _isNextEnable = value;
                NotifyPropertyChanged("IsNextEnable");
            }
        }

        private string _previousImageSource;
        /// <summary>
        /// Back-arrow picture: one path at step 0 and a different one on every later step.
        /// </summary>
        public string PreviousImageSource
        {
            get
            {
                return _previousImageSource;
            }
            set
            {
                _previousImageSource = value;
                NotifyPropertyChanged("PreviousImageSource");
            }
        }

        private string _nextImageSource;
        public string NextImageSource
        {
            get
            {
                return _nextImageSource;
            }
            set
            {
                _nextImageSource = value;
                NotifyPropertyChanged("NextImageSource");
            }
        }
        private string _stepTitle;
        /// <summary>
        /// Holds the translated text, not the key; the key is built by GetStepTitle.
        /// </summary>
        public string StepTitle
        {
            get
            {
                return _stepTitle;
            }
            set
            {
                _stepTitle = value;
                NotifyPropertyChanged("StepTitle");
            }
        }

        private string _stepDescription;
        public string StepDescription
        {
            get
            {
                return _stepDescription;
            }
            set
            {
                _stepDescription = value;
                NotifyPropertyChanged("StepDescription");
            }
        }
        private string _instructionTitle;
        /// <summary>
        /// Looked up once in Update from INSTRUCTIONS_LIST and not changed when the step changes.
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

        private readonly ILocalizationProvider _localizationProvider;
        /// <summary>
        /// The prefixes are assigned before Update because Update builds paths and keys from them;
        /// with a null prefix, C# concatenation would yield a bare value such as "1.png".
        /// </summary>
        public IntructionViewModel(ILocalizationProvider localizationProvider) : base()
        {
            _IMAGE_PATH_PREFIX = "/Resources/Images/ChangePad/Step";
            _PROGRESS_PATH_PREFIX = "/Resources/Images/ChangePad/progressPower";
            _STEP_TITLE = "STEP_TITLE";
            _STEP_DESCRIPTION = "STEP_DESCRIPTION";

            _localizationProvider = localizationProvider;
            Update();
            PreviousCommand = new DelegateCommand<object>(PreviousCommand_Invoked);
            NextCommand = new DelegateCommand<object>(NextCommand_Invoked);
        }

        /// <summary>
        /// Resets to step 0 and sets the same values ImageController would give at index 0, plus
        /// the dialog title, which ImageController never touches.
        /// </summary>
        private void Update()
        {
            stepIndex = 0;
            IsPreviousEnable = false;
            IsNextEnable = true;
            InstructionTitle = (string)_localizationProvider.GetTranslation("INSTRUCTIONS_LIST");
            ImageSource = GetImageSource(stepIndex);
            ProgressSource = GetProgressSource(stepIndex);
            PreviousImageSource = "/Resources/Images/ChangePad/arrowrightblack.png";
            NextImageSource = "/Resources/Images/ChangePad/arrowforward.png";
            StepTitle = (string)_localizationProvider.GetTranslation(GetStepTitle(stepIndex));
            StepDescription = (string)_localizationProvider.GetTranslation(GetStepDescription(stepIndex));
        }

        /// <summary>
        /// Recomputes every step-dependent property from stepIndex. The last step, 6, appears here
        /// and in NextCommand_Invoked, so changing the number of steps means updating both places
        /// and supplying the matching images and keys.
        /// </summary>
        private void ImageController()
        {
            PreviousImageSource = stepIndex == 0 ? "/Resources/Images/ChangePad/arrowrightblack.png" : "/Resources/Images/ChangePad/arrowforwardblack.png";
            NextImageSource = stepIndex == 6 ? "/Resources/Images/ChangePad/arrowright.png" : "/Resources/Images/ChangePad/arrowforward.png";
            IsPreviousEnable = stepIndex != 0;
            IsNextEnable = stepIndex != 6;
            ImageSource = GetImageSource(stepIndex);
            StepTitle = (string)_localizationProvider.GetTranslation(GetStepTitle(stepIndex));
            StepDescription = (string)_localizationProvider.GetTranslation(GetStepDescription(stepIndex));
            ProgressSource = GetProgressSource(stepIndex);
        }

        private string GetProgressSource(int index)
        {
            // Index 0 gives /Resources/Images/ChangePad/progressPower1.png.
            return _PROGRESS_PATH_PREFIX + (index + 1) + ".png";
        }

        private string GetStepDescription(int index)
        {
            // Index 3 gives the key STEP_DESCRIPTION4, which is then passed to the localization
            // provider.
            return _STEP_DESCRIPTION + (index + 1);
        }

        private string GetStepTitle(int index)
        {
            return _STEP_TITLE + (index + 1);
        }

        private string GetImageSource(int index)
        {
            return _IMAGE_PATH_PREFIX + (index + 1) + ".png";
        }

        private void PreviousCommand_Invoked(object obj)
        {
            // At step 0 nothing changes and no properties are refreshed.
            if (stepIndex > 0)
            {
                stepIndex--;
                ImageController();
            }
        }

        private void NextCommand_Invoked(object obj)
        {
            // At step 6 nothing changes, so repeated Next calls stay on the last step.
            if (stepIndex < 6)
            {
                stepIndex++;
                ImageController();
            }
        }
    }
}
