/*
 * Dialog that lists attachment items by Name with multiple selection: setting Files replaces the
 * list and refills the box, Remove drops the selected items from both, and a double click hands
 * the selected item's path to the shell, logging any failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    /// <summary>
    /// Lists a step's attached files: a double click opens one, Remove drops the selected ones from
    /// Files (the files stay on disk).
    /// </summary>
    public class AttachmentList : Form
    {
        private readonly IDSLoggerManager _logger;
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(AttachmentItem.Name), SelectionMode = SelectionMode.MultiExtended };
        /// <summary>
        /// Files returns this same list, so the caller's list loses whatever Remove drops.
        /// </summary>
        private List<AttachmentItem> _files = new List<AttachmentItem>();

        public AttachmentList(IDSLoggerManager logger)
        {
            _logger = logger;
            var remove = new System.Windows.Forms.Button { Text = "Remove", Dock = DockStyle.Bottom };
            remove.Click += (s, e) =>
            {
                // ToList copies the selection first, since removing from Items changes
                // SelectedItems during the loop.
                foreach (var item in _list.SelectedItems.Cast<AttachmentItem>().ToList())
                {
                    _files.Remove(item);
                    _list.Items.Remove(item);
                }
            };
            _list.DoubleClick += OnOpen;
            // The Fill list is added before the Bottom button so that the list takes only the
            // space the button leaves.
            Controls.Add(_list);
            Controls.Add(remove);
        }

        public virtual List<AttachmentItem> Files
        {
            get { return _files; }
            set
            {
                _files = value ?? new List<AttachmentItem>();
                _list.Items.Clear();
                _list.Items.AddRange(_files.ToArray());
            }
        }

        private void OnOpen(object sender, EventArgs e)
        {
            if (!(_list.SelectedItem is AttachmentItem item))
                return;
            try
            {
                Process.Start(item.FullName);
            }
            catch (Exception ex)
            {
                // A failed start, such as a missing file, is logged with its path, or dropped when
                // no logger was given.
                _logger?.LogError(ex, item.FullName);
            }
        }
    }
}
