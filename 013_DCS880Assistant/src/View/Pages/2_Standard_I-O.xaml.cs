/*
 * Code-behind for the standard I/O page that fills its headers and labels with translated text and
 * shows the actual values of the first two analog outputs. The constructor binds the view model,
 * then subscribes to it: any property change on the view model's Assistant re-runs UpdateLanguage,
 * and any change on either analog output status parameter schedules UpdateAnalogOutputValues on
 * the UI dispatcher. All text comes through Localize, which prefixes a fixed key root.
 */
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using DCS880_Assistant.ViewModel;
using DCS880_Assistant.ViewModel.Pages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace DCS880_Assistant.View.Pages
{
    public partial class _2_StandardIO : UserControlView
    {
        /// <summary>
        /// Runs on every Assistant property change, not only language changes, so each call
        /// rewrites every label from the current translations.
        /// </summary>
        public void UpdateLanguage()
        {
            StandardDigitalInputs.Header = Localize("2_IO", "41_Standard_Digital_Inputs");
            StandardDigitalInputsOutputsUsedAsInputs.Header = Localize("2_IO", "51_Standard_Digital_Outputs_Used_as_Inputs");

            StandardDigitalInputsOutputsUsedAsOutputs.Header = Localize("2_IO", "52_Standard_Digital_Outputs_Used_as_Outputs");
            MainContactorCloseCommandMeaning.Text = Localize("2_IO.CONT_Main_Contactor_Meaning");

            // The Safe Torque Off header needs mixed bold and plain runs, so a fresh TextBlock is
            // built on each call instead of assigning a string.
            TextBlock safeTorqueOffHeader = new TextBlock();
            safeTorqueOffHeader.Inlines.AddRange(GetSafeTorqueOffInlines());
            SafeTorqueOff.Header = safeTorqueOffHeader;
            STOCurrentDetectionMeaning.Text = Localize("2_IO.STO_Current_Detection_Meaning");

            StandardAnalogInputs.Header = Localize("2_IO", "45_Standard_Analog_Input");

            StandardAnalogOutputs.Header = Localize("2_IO", "54_Standard_Analog_Outputs");
            Xao2.Text = Localize("2_IO.XAO2_Board");

            Xao4.Text = Localize("2_IO.XAO4_Board");

            Key.Header = Localize("2_IO", "KEY_Key");
            NotInvertedLabel.Text = Localize("2_IO.Not_Inverted");
            InvertedLabel.Text = Localize("2_IO.Inverted");
            NotInvertedExampleText.Text = Localize("2_IO.Main_Contactor_On");
            InvertedExampleText.Text = Localize("2_IO.Main_Contactor_On");
        }

        /// <summary>
        /// Bolds the first letter of each word of the translated title. For example, "Safe Torque
        /// Off" gives bold S + "afe ", bold T + "orque " and bold O + "ff ". A word starting with a
        /// non-letter stays wholly plain, and every word gets a trailing space.
        /// </summary>
        private IEnumerable<Inline> GetSafeTorqueOffInlines()
        {
            List<Inline> inlines = new List<Inline>();
            foreach (string word in Localize("2_IO", "46_Safe_Torque_Off").Split())
            {
                if (char.IsLetter(word, 0))
                {
                    inlines.Add(new Bold(new Run(word.Substring(0, 1))));
                    inlines.Add(new Run(word.Substring(1) + " "));
                }
                else
                {
                    inlines.Add(new Run(word + " "));
                }
            }
            return inlines;
        }

        /// <summary>
        /// Prefixes the root keys, so Localize("2_IO", "KEY_Key") looks up
        /// JuicyTranslations/General/Pages/2_IO/KEY_Key. A dotted argument such as "2_IO.Inverted"
        /// is passed on as a single path element.
        /// </summary>
        private string Localize(params string[] path)
        {
            List<string> fullPath = new List<string>(new string[] { "JuicyTranslations", "General", "Pages" });
            fullPath.AddRange(path);
            return FactoryInstanceContainer.Localization.Translate(fullPath.ToArray());
        }

        private DCS880_Assistant.ViewModel.Pages._2_StandardIO MV;
        public _2_StandardIO(DCS880_Assistant.ViewModel.Pages._2_StandardIO viewModel) : base(viewModel.Assistant)
        {
            // The DataContext is set before InitializeComponent so that XAML bindings resolve
            // against this view model as soon as they are created.
            DataContext = viewModel;
            InitializeComponent();
            MV = (DCS880_Assistant.ViewModel.Pages._2_StandardIO)DataContext;
            ((PageViewModel)DataContext).Assistant.PropertyChanged += delegate { UpdateLanguage(); };

            // Indexes 0 and 1 require the view model to expose at least two standard analog
            // outputs.
            ParameterViewModel ao1Value = MV.StandardAnalogOutputs[0].StatusParameter;
            ParameterViewModel ao2Value = MV.StandardAnalogOutputs[1].StatusParameter;
            ao1Value.PropertyChanged += Parameter_PropertyChanged;
            ao2Value.PropertyChanged += Parameter_PropertyChanged;

        }

        private void Parameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on either parameter refreshes both value texts.
            this.Dispatcher.BeginInvoke(new Action(UpdateAnalogOutputValues)); //Thread-safe invokation
        }

        private void UpdateAnalogOutputValues()
        {
            ParameterViewModel ao1Value = MV.StandardAnalogOutputs[0].StatusParameter;
            ParameterViewModel ao2Value = MV.StandardAnalogOutputs[1].StatusParameter;
            // The translated pattern receives the value as argument 0 and the unit as argument 1.
            AO1Value.Text = string.Format(Localize("2_IO.AO_Actual_Real_Unit"), ao1Value.Value, ao1Value.Unit);
            AO2Value.Text = string.Format(Localize("2_IO.AO_Actual_Real_Unit"), ao2Value.Value, ao2Value.Unit);
        }
    }
}
