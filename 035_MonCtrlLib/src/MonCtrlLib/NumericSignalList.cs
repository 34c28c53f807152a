/*
 * Shows a form holding one owner-drawn ListView in details view, which callers reach through
 * ListViewSignals to add columns and rows. InitializeComponent attaches the two draw handlers.
 * Headers get an Arial 10 caption, left-aligned in the first column and centred elsewhere. Each
 * cell is filled white or light gray in bands of four rows, its text is aligned by the column's
 * TextAlign, and a dark-gray line is drawn at its right edge. Dispose releases the component
 * container before the base form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public class NumericSignalList : Form
    {
        private IContainer components = null;
        private ListView listViewSignals;

        #region コンストラクタ
        public NumericSignalList()
        {
            InitializeComponent();
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// Gives callers the list itself, so columns and items are filled from outside; the row
        /// index of each item then decides its shading.
        /// </summary>
        public ListView ListViewSignals { get { return listViewSignals; } }

        private void listViewSignals_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            StringFormat sf = new StringFormat();
            try
            {
                // Column 0 is drawn left-aligned and every other column centred, whatever its
                // TextAlign.
                if (e.Header.Index != 0)
                {
                    sf.Alignment = StringAlignment.Center;
                }
                else
                {
                    sf.Alignment = StringAlignment.Near;
                }
                e.DrawBackground();
                // A column with zero width gets only its background, with no caption drawn.
                if (e.Bounds.Width > 0)
                {
                    using (Font font = new Font("Arial", 10, FontStyle.Regular))
                    {
                        // The Rectangle bounds are cast to RectangleF so the caption is laid out
                        // within the header cell.
                        e.Graphics.DrawString(e.Header.Text, font, System.Drawing.Brushes.Black, (RectangleF)e.Bounds, sf);
                    }
                }
            }
            finally
            {
                // Runs in finally so the StringFormat is released even if drawing throws.
                if (sf != null) ((IDisposable)sf).Dispose();
            }
        }

        private void listViewSignals_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            TextFormatFlags flag = TextFormatFlags.Default;
            StringFormat sf = new StringFormat();
            try
            {
                // The chosen flag sets the text alignment passed to DrawText; Left, or any other
                // value, keeps TextFormatFlags.Default.
                switch (e.Header.TextAlign)
                {
                    case HorizontalAlignment.Left:
                        // デフォルト
                        break;
                    case HorizontalAlignment.Right:
                        // 右寄り
                        sf.Alignment = StringAlignment.Far;
                        flag = TextFormatFlags.Right;
                        break;
                    case HorizontalAlignment.Center:
                        // 中央
                        sf.Alignment = StringAlignment.Center;
                        flag = TextFormatFlags.HorizontalCenter;
                        break;
                }
                // バックカラー
                if ((e.Item.Index % 8) < 4)
                {
                    // Rows whose index mod 8 is 0 to 3 are white and 4 to 7 light gray, e.g. row 9
                    // gives 1 (white) and row 13 gives 5 (gray).
                    using (SolidBrush bkBrush = new System.Drawing.SolidBrush(Color.White))
                    {
                        e.Graphics.FillRectangle(bkBrush, e.Bounds);
                    }
                }
                else
                {
                    using (SolidBrush bkBrush = new System.Drawing.SolidBrush(Color.LightGray))
                    {
                        e.Graphics.FillRectangle(bkBrush, e.Bounds);
                    }
                }
                // 描画
                e.DrawText(flag);
                // Drawn after the text, at Right - 1 so the line stays inside the cell and forms a
                // column separator.
                using (Pen p = new Pen(Color.DarkGray, 1))
                {
                    e.Graphics.DrawLine(p, new Point(e.Bounds.Right - 1, e.Bounds.Top), new Point(e.Bounds.Right - 1, e.Bounds.Bottom));
                }
            }
            finally
            {
                if (sf != null) ((IDisposable)sf).Dispose();
            }
        }
        #endregion

        #region クリーンアップ
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        ///  デザイナ サポートに必要なメソッドです。
        ///  このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewSignals = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // listViewSignals
            // 
            this.listViewSignals.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewSignals.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewSignals.Location = new System.Drawing.Point(0, 0);
            this.listViewSignals.Name = "listViewSignals";
            this.listViewSignals.OwnerDraw = true;
            this.listViewSignals.Size = new System.Drawing.Size(595, 374);
            this.listViewSignals.TabIndex = 0;
            this.listViewSignals.UseCompatibleStateImageBehavior = false;
            this.listViewSignals.View = System.Windows.Forms.View.Details;
            this.listViewSignals.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewSignals_DrawColumnHeader);
            this.listViewSignals.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewSignals_DrawSubItem);
            // 
            // FormSignalList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 373);
            this.Controls.Add(this.listViewSignals);
            this.Name = "FormSignalList";
            this.ShowIcon = false;
            this.Text = "FormSignalList";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
