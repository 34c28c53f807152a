using Core.Lib.BaseClass;
using DCS880_Assistant.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DCS880_Assistant.View.Components
{
    /// <summary>
    /// Interaction logic for AnalogInputAttachedParameter.xaml
    /// </summary>
    public partial class AnalogInputAttachedParameter : UserControl, INotifyPropertyChanged
    {

        private IOParameter _input;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the attached parameters.
        /// </summary>
        /// <value>
        /// The attached parameters.
        /// </value>
        public IEnumerable<Tuple<int, int>> AttachedParameters { get; private set; }

        /// <summary>
        /// Gets the group.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        public int? Group
        {
            get { return AttachedParameters.FirstOrDefault()?.Item1; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="AnalogInputAttachedParameter"/> has user changed the attached parameters.
        /// </summary>
        /// <value>
        ///   <c>true</c> if changed; otherwise, <c>false</c>.
        /// </value>
        public bool HasChangedAttachedParameters { get; private set; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int? Index {
            get { return AttachedParameters.FirstOrDefault()?.Item2; }
        }

        /// <summary>
        /// Gets the input parameter.
        /// </summary>
        /// <value>
        /// The input.
        /// </value>
        public IOParameter Input
        {
            get { return _input; }
        }

        /// <summary>
        /// Gets the name of the represented parameter.
        /// </summary>
        /// <value>
        /// The name of the parameter.
        /// </value>
        public string ParameterName {
            get
            {
                Tuple<int, int> p = AttachedParameters.FirstOrDefault();
                // With no linked parameter the name shows "none", and the group.index text is
                // collapsed by UpdateIndexVisibility.
                if (p == null) { return "none"; }

                string value = GetAttachableParameterFromTuple(p).Name;
                // A trailing " ..." marks that more links exist than the one shown, e.g. three
                // links display as the first name plus " ...".
                if (AttachedParameters.Count() > 1) { value += " ..."; }

                return value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogInputAttachedParameter"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public AnalogInputAttachedParameter(IOParameter parameter)
            : base()
        {
            _input = parameter;
            // The selection is a lazy query over the input's list, so it re-reads
            // parameter.AttachedParameters each time it is enumerated; later changes to that list
            // show up here until Edit replaces it.
            AttachedParameters = parameter.AttachedParameters.Select(P => Tuple.Create(P.Group, P.Index));
            HasChangedAttachedParameters = false;
            InitializeComponent();
            // The control binds to itself, so Group, Index and ParameterName in the XAML resolve
            // against these properties.
            DataContext = this;

            // Must run after InitializeComponent, since the named elements exist only after it.
            UpdateLanguage();
            UpdateIndexVisibility();
        }

        /// <summary>
        /// Updates the language.
        /// </summary>
        public void UpdateLanguage()
        {
            EditButton.Content = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("edit");
        }

        private void Edit(object sender, RoutedEventArgs args)
        {
            AttachedParameterSelectionDialog dialog = new AttachedParameterSelectionDialog();
            dialog.DataContext = _input.AttachableParameters;

            List<ParameterViewModel> currentSelectedParameters = new List<ParameterViewModel>();
            foreach (Tuple<int, int> tuple in AttachedParameters) { currentSelectedParameters.Add(GetAttachableParameterFromTuple(tuple)); }
            dialog.InitialSelection = currentSelectedParameters;

            if (dialog.CreateCustomWindow(null, true, true))
            {
                HasChangedAttachedParameters = true;
                // Replaces the links with the dialog's selection and marks them changed even if
                // the same parameters were picked again.
                AttachedParameters = Enumerable.Select(dialog.SelectedParameters, P => Tuple.Create(P.Item1, P.Item2));
                // Group, Index and ParameterName are computed from AttachedParameters, so each
                // must be raised here or the bindings keep showing the old values.
                OnPropertyChanged(nameof(Group));
                OnPropertyChanged(nameof(Index));
                OnPropertyChanged(nameof(ParameterName));
                // Runs after the new list is set, so an empty selection collapses the group.index
                // text.
                UpdateIndexVisibility();
            }
        }

        private ParameterViewModel GetAttachableParameterFromTuple(Tuple<int, int> tuple)
        {
            int group = tuple.Item1;
            int index = tuple.Item2;

            // First throws if a linked group/index pair is not among the attachable parameters, so
            // every attached pair must have a matching attachable entry.
            return _input.AttachableParameters.First(P => P.Group == group && P.Index == index);
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first avoids a race with a subscriber leaving between the null
            // check and the call.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged == null) { return; }

            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ShowHelp(object sender, RoutedEventArgs args)
        {
            AssistantExtensions.ShowHelp("view/new-temp-1-2.html", _input.Id);
        }

        private void UpdateIndexVisibility()
        {
            if (!AttachedParameters.Any()) {
                IndexTextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                IndexTextBlock.Visibility = Visibility.Visible;
            }
        }
    }
}
