/*
 * Adds two entries to a plot's menu. One writes the current plot to a file path supplied by the
 * path provider. The other opens a submenu of saved measurement files, which is rebuilt from the
 * provider's data files each time it opens, newest first, with Load and Delete entries for each
 * file. Loading goes through the plot's asynchronous deserialization: its begin callback masks the
 * parent, remembers the caption and clears the plot, and its completion callback unmasks the
 * parent. Initialize must run before the menu items exist, and Dispose detaches the handlers and
 * releases both items.
 */
using System;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class SignalsPlotMeasurements : IComponentTextInitialization, IDisposable
    {
        protected readonly IMaskControl m_parent;

        private readonly IPlotView m_plot;

        private readonly ISignalsPlotPathProvider m_plotPathProvider;

        /// <summary>
        /// Caption of the last measurement whose load began. It is compared with each rebuilt
        /// caption to tick the loaded entry, so it holds the shown, possibly shortened caption
        /// rather than the path.
        /// </summary>
        private string m_currentFileName;

        private ToolStripMenuItem m_saveMeasurementButton;

        private ToolStripMenuItem m_loadMeasurementButton;

        private readonly IFileSystem m_fileSystem;

        public SignalsPlotMeasurements(IPlotView plot, ISignalsPlotPathProvider plotPathProvider, IFileSystem fileSystem, IMaskControl parent)
        {
            m_plot = plot;
            m_fileSystem = fileSystem;
            m_plotPathProvider = plotPathProvider;
            m_parent = parent;
        }

        /// <summary>
        /// Can run more than once, because the menu setup unhooks and disposes any earlier items
        /// before creating new ones.
        /// </summary>
        public virtual void Initialize()
        {
            InitializeMeasurementsContextMenu();
        }

        /// <summary>
        /// Retranslates existing items only: before Initialize both fields are null, and after
        /// Dispose they are null, so nothing is touched then.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            if (m_saveMeasurementButton != null && !m_saveMeasurementButton.IsDisposed)
            {
                m_saveMeasurementButton.Text = Translator.Translate(PROTOMANLOCALIZATION.SavePlotAsTooltip);
            }

            if (m_loadMeasurementButton != null && !m_loadMeasurementButton.IsDisposed)
            {
                m_loadMeasurementButton.Text = Translator.Translate(PROTOMANLOCALIZATION.LoadMeasurement);
            }
        }

        private void InitializeMeasurementsContextMenu()
        {
            // Unhooking before disposal keeps a rerun from leaving the old item's handler
            // attached.
            if (m_saveMeasurementButton != null)
            {
                m_saveMeasurementButton.Click -= SaveMeasurementButton_Click;
                m_saveMeasurementButton.Dispose();
                m_saveMeasurementButton = null;
            }

            m_saveMeasurementButton = new ToolStripMenuItem(Translator.Translate(PROTOMANLOCALIZATION.SavePlotAsTooltip));
            m_saveMeasurementButton.Click += SaveMeasurementButton_Click;

            if(m_loadMeasurementButton != null)
            {
                m_loadMeasurementButton.DropDownOpening -= LoadMeasurementButton_DropDownOpening;
                m_loadMeasurementButton.Dispose();
                m_loadMeasurementButton = null;
            }

            m_loadMeasurementButton = new ToolStripMenuItem(Translator.Translate(PROTOMANLOCALIZATION.LoadMeasurement));
            // The placeholder gives the item a submenu; each time it opens, the DropDownOpening
            // handler clears it and lists the current files.
            m_loadMeasurementButton.DropDownItems.Add(Translator.Translate(PROTOMANLOCALIZATION.LoadMeasurementPlaceholder));
            m_loadMeasurementButton.DropDownOpening += LoadMeasurementButton_DropDownOpening;

            m_plot.AddMenuItems(new ToolStripItem[] { m_saveMeasurementButton, m_loadMeasurementButton });
        }

        public virtual void SaveMeasurement()
        {
            string fileName = m_plotPathProvider.GetNewMeasurementFilePath();

            // A null or empty path from the provider ends the method without writing anything.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            m_plot.SerializeTo(fileName);
        }

        private void SaveMeasurementButton_Click(object sender, EventArgs e)
        {
            SaveMeasurement();
        }

        private void LoadMeasurementButton_DropDownOpening(object sender, EventArgs e)
        {
            CleanUpOldMeasurementsSubmenu(m_loadMeasurementButton);
        }

        private void DeleteFile(string fileName)
        {
            m_fileSystem.File.Delete(fileName);
        }

        private void CleanUpOldMeasurementsSubmenu(ToolStripMenuItem menu)
        {
            // Clearing first drops the placeholder or the previous opening's list, so each opening
            // shows the files present now.
            menu.DropDownItems.Clear();

            // Each data file path is paired with its creation time and sorted descending, so the
            // newest measurement is listed first.
            m_plotPathProvider
                .GetDataFiles()
                .Select(i => new Tuple<string, DateTime>(i, m_fileSystem.FileInfo.FromFileName(i).CreationTime))
                .OrderByDescending(i => i.Item2)
                .ToList()
                .ForEach(f =>
                {
                    var caption = m_fileSystem.Path.GetFileNameWithoutExtension(f.Item1);
                    // Names longer than 25 characters are shortened by EndWithDots with 27, and
                    // the full path stays available as the tooltip.
                    if (caption.Length > 25)
                    {
                        caption = caption.EndWithDots(27);
                    }

                    // Ticked when this caption equals the one stored when the last load began.
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(caption)
                    {
                        Checked = (caption == m_currentFileName)
                    };
                    menuItem.ToolTipText = f.Item1;

                    // These per-iteration copies give each closure its own path for this file.
                    string currentFile = f.Item1;
                    string fn = f.Item1;
                    // Passes the shown caption on, which OnLoadBegin stores as m_currentFileName.
                    Action onLoadBegin = () =>
                    {
                        OnLoadBegin(menuItem.Text);
                    };
                    Action loadMeasurement = () =>
                    {
                        // Masking happens in OnBegin and unmasking in OnCompleted, so the parent
                        // stays masked while the file is read.
                        m_plot.DeserializeAsync(new DeserializeArgument()
                        {
                            OnBegin = onLoadBegin,
                            Filename = currentFile,
                            OnCompleted = () =>
                                {
                                    m_parent.UnMask();
                                }
                        });
                    };
                    // Deleting removes only the file; its entry disappears when the submenu is
                    // next opened and rebuilt.
                    EventHandler deleteMeasurement = (s, e) => { DeleteFile(fn); };
                    EventHandler menuItemClickedHandler = (s, e) => { loadMeasurement(); };

                    ToolStripMenuItem deleteItem = new ToolStripMenuItem(Translator.Translate(PROTOMANLOCALIZATION.DeleteMeasurement));
                    deleteItem.Click += deleteMeasurement;

                    ToolStripMenuItem loadItem = new ToolStripMenuItem(Translator.Translate(PROTOMANLOCALIZATION.LoadSelectedMeasurement));
                    loadItem.Click += menuItemClickedHandler;

                    menuItem.DropDownItems.Add(loadItem);
                    menuItem.DropDownItems.Add(deleteItem);

                    menu.DropDownItems.Add(menuItem);
                });

            // With no data files the list stays empty, so a disabled notice is shown instead.
            if (menu.DropDownItems.Count == 0)
            {
                menu.DropDownItems.Add(new ToolStripMenuItem(Translator.Translate(PROTOMANLOCALIZATION.NoMeasurementDaveData)) { Enabled = false });
            }
        }

        /// <summary>
        /// Called through the OnBegin callback. It stores the caption for the tick mark, masks the
        /// parent with a loading text, and then clears both the plotted data and the whole plot
        /// before the file's data is drawn.
        /// </summary>
        protected virtual void OnLoadBegin(string caption)
        {
            m_currentFileName = caption;

            m_parent.Mask(Translator.Translate(PROTOMANLOCALIZATION.TEXTLOADING_STUFF));

            m_plot.Clear();
            m_plot.ClearWholePlot();
        }

        /// <summary>
        /// Mirrors the teardown in the menu setup. The fields are set to null, so a repeated
        /// Dispose or a later InitializeComponentText does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_saveMeasurementButton != null)
            {
                m_saveMeasurementButton.Click -= SaveMeasurementButton_Click;
                m_saveMeasurementButton.Dispose();
                m_saveMeasurementButton = null;
            }

            if (m_loadMeasurementButton != null)
            {
                m_loadMeasurementButton.DropDownOpening -= LoadMeasurementButton_DropDownOpening;
                m_loadMeasurementButton.Dispose();
                m_loadMeasurementButton = null;
            }
        }
    }
}
