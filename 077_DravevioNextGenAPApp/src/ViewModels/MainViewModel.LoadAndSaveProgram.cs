/*
 * Loads a parsed program binary into the view model's diagram hosts, and saves the current
 * sequence program as a zip archive. LoadProgram checks the file checksum and, when online, the
 * engine major version against the drive. It then converts the program's containers into state
 * elements with a Mapper that is given the available blocks, inputs, outputs, states and the
 * parser's data and extra sections. The base diagram and SequenceHost are cleared and refilled,
 * transition outputs are rebuilt, and layout and connections are restored. SaveProgram packs block
 * bytes, a generated program binary and metadata JSON into zip entries, and reports failures with
 * localized message boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Dravevio.NextGenAP.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Converters;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Core.Lib;
using Core.Lib.Interface;
using Ionic.Zip;
using Microsoft.Practices.Prism;
using System.Diagnostics.CodeAnalysis;
using Core.Lib.Exceptions;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.Mvvm;
using Dravevio.Tools.Common.Messaging;
using Dravevio.Tools.Common.Localization;

namespace Dravevio.NextGenAP.App.ViewModels
{
    /// <summary>
    /// Class defining the main view model.
    /// </summary>
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        private bool LoadProgram(ProgramBinaryParser parser)
        {
            // Captured before BaseState is replaced below, so the expander state can be put back
            // afterwards when sequence programming is supported.
            bool baseProgramExpanderWasExpanded = BaseProgramExpanderIsExpanded;
            uint checksum;
            // A program with engine major version above 1 is checked with GetCalculatedCrcs for
            // its engine version; major 0 or 1 uses GetCalculatedLansara instead.
            if (GetMajorVersion(parser.ProgramInfo.EngineVersion) > 1)
            {
                checksum = parser.GetCalculatedCrcs(parser.ProgramInfo.EngineVersion);
            }
            else
            {
                checksum = parser.GetCalculatedLansara();
            }

            // The stored value must equal the recomputed one; on mismatch the load stops before
            // any host is cleared, so the program already shown stays in place.
            if (parser.GetLansaraFromFile() != checksum)
            {
                ExecuteStateChangedCommands();
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramChecksumInvalid"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["Error"], MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Online, a program is rejected when its engine major version is higher than the
            // drive's, e.g. program major 3 against drive major 2; offline this check is skipped.
            if (!DriveSettings.IsOffline && GetMajorVersion(parser.ProgramInfo.EngineVersion) > GetMajorVersion(DriveSettings.ProgramVersion))
            {
                ExecuteStateChangedCommands();
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramVersionNotSupported"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["Error"], MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Stored only after both checks have passed.
            _programEngineVersion = parser.ProgramInfo.EngineVersion;

            // Every named property is registered before the first ConvertFrom call below, so each
            // conversion sees the same catalogs and sections.
            var mapper = new Mapper<SequenceStateContainer, SequenceStateElement>(parser.GetType().Assembly);
            mapper.Properties.Add("Blocks", AvailableBlocks.Select(g => g.Element).OfType<BlockElement>());
            mapper.Properties.Add("Inputs", AvailableInputs.Select(g => g.Element).OfType<BaseBlockIoElement>());
            mapper.Properties.Add("Outputs", AvailableOutputs.Select(g => g.Element).OfType<BaseDiagramOutputElement>());
            mapper.Properties.Add("States", AvailableStates.Select(g => g.Element).OfType<SequenceStateElement>());
            mapper.Properties.Add("Parameters", parser.DataSection);
            mapper.Properties.Add("CamPrograms", parser.ExtraSection);

            // Clears items and transition outputs left from a previously loaded program before the
            // new ones are added.
            BaseState.DiagramHost.Items.Clear();
            SequenceHost.Items.Clear();
            AvailableStateTransitionOutputs.Clear();
            SequenceHost.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            // Top-level block containers are wrapped in one SequenceStateContainer so the same
            // mapper can turn them into a single base state. If there are none, BaseState keeps
            // its old object with an emptied diagram.
            if (parser.ProgramSection.BlockContainers != null && parser.ProgramSection.BlockContainers.Any())
            {
                var baseContainers = new List<SequenceStateContainer>();
                var baseContainer = new SequenceStateContainer();
                baseContainer.BlockContainers.AddRange(parser.ProgramSection.BlockContainers);
                baseContainers.Add(baseContainer);
                List<SequenceStateElement> baseStates = baseContainers.Select(container => mapper.ConvertFrom(container)).ToList();
                if (baseStates.Any())
                {
                    baseStates.ForEach(SetStateHost);
                    BaseState = baseStates.FirstOrDefault();
                }
            }

            // Each container becomes one SequenceStateElement, added to SequenceHost in file
            // order; the first one added becomes the selected state.
            if (parser.ProgramSection.SequenceStateContainers != null && parser.ProgramSection.SequenceStateContainers.Any())
            {
                List<SequenceStateElement> states = parser.ProgramSection.SequenceStateContainers.Select(container => mapper.ConvertFrom(container)).ToList();
                if (states.Any())
                {
                    states.ForEach(SetStateElementHost);
                    foreach (SequenceStateElement state in states)
                    {
                        SequenceHost.Items.Add(state);
                    }

                    SelectedSequenceState = SequenceHost.Items.OfType<SequenceStateElement>().FirstOrDefault();

                    // One StateTransitionDiagramOutput is built per state and tied to it through
                    // ParentState, so three states give three outputs, each passed through
                    // TransitionOutputSelector.
                    var transitionOutputs = new List<StateTransitionDiagramOutput>();
                    foreach (SequenceStateElement state in states)
                    {
                        var transitionOutput = new StateTransitionDiagramOutput();
                        transitionOutput.ParentState = state;
                        transitionOutputs.Add(transitionOutput);
                    }

                    AvailableStateTransitionOutputs.AddRange(transitionOutputs.Select(TransitionOutputSelector));
                    // The message is published only after the new outputs have been added to
                    // AvailableStateTransitionOutputs.
                    Messager.Instance.Publish(new DiagramOutputListChangedMessage());
                    SequenceHost.UpdateParentStateForStOutputs(states);
                }
            }

            // When the host already has a width after layout, state positions are validated now.
            // At width 0 the host is only flagged so that positions are updated later.
            SequenceHost.UpdateLayout();
            if (SequenceHost.ActualWidth > 0d)
            {
                SequenceHost.ValidatePositionsOfStates();
            }
            else
            {
                SequenceHost.UpdatePositionsOfStates = true;
            }

            // Connections are restored only after the states have been placed.
            SequenceHost.RestoreConnections();

            if (SequenceProgrammingSupported)
            {
                BaseProgramExpanderIsExpanded = baseProgramExpanderWasExpanded;
            }
            else
            {
                // Without sequence programming support, the base program expander is always forced
                // open.
                BaseProgramExpanderIsExpanded = true;
            }

            // Both paths return true. State-changed commands run when the expander is open and the
            // base diagram has no connections, or when the expander is closed; an open expander
            // with connections runs none here.
            if (BaseProgramExpanderIsExpanded && BaseState.DiagramHost.Connections.Count() == 0)
            {
                ExecuteStateChangedCommands();
                return true;
            }

            if (!BaseProgramExpanderIsExpanded)
            {
                ExecuteStateChangedCommands();
            }

            return true;
        }

        private void SaveProgram(string filePath)
        {
            // A null or empty path writes nothing and shows no message.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // Entries in order: the block file bytes under blocksFilePath, the program binary
            // under programFilePath, then the metadata JSON.
            var zipFile = new ZipFile();
            zipFile.AddEntry(blocksFilePath, _blockFileBytes);

            ProgramBinaryGenerator generator;
            if (DriveSettings.IsOffline)
            {
                generator = new ProgramBinaryGenerator(_availableDriveMemorySize);
            }
            else
            {
                generator = new ProgramBinaryGenerator(_availableDriveMemorySize);
            }

            try
            {
                // The binary is generated from SequenceHost. Any exception shows a message and
                // returns before zipFile.Save, so no file is written.
                byte[] programBinary = generator.WriteToBinaryArray(SequenceHost);
                zipFile.AddEntry(programFilePath, programBinary);
            }
            catch (Exception)
            {
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramGenerationFailed"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["Error"], MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Metadata from the loaded program is preferred, with the drive's metadata as
            // fallback; when connected and online, the drive's metadata is always used.
            ProgramMetadata metadata = _loadedProgramMetadata ?? _driveProgramMetadata;
            if (DriveSettings.IsConnected && !DriveSettings.IsOffline)
            {
                metadata = _driveProgramMetadata;
            }

            string metadataJson = metadata.ToJson();
            zipFile.AddEntry(NY0gS6BdiX, metadataJson);

            try
            {
                // A save failure is reported in a message box and not rethrown, so the caller
                // cannot tell success from failure.
                zipFile.Save(filePath);
            }
            catch (Exception)
            {
                MessageBox.Show(Dravevio.Tools.Common.Localization.LocalizationManager.Instance["ProgramSaveFailed"], Dravevio.Tools.Common.Localization.LocalizationManager.Instance["Error"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
