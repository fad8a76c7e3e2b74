/*
 * Owner-draws a details-view list with single selection, custom header and cell text, and an
 * underline under the sort column. Clicking a header updates the ColumnSorter set up by the
 * constructor and re-sorts; the sorter compares keys built from each item's Tag. WndProc always
 * drops one range of messages and rewrites 0x0203 as 0x0201. While this control's own Enabled flag
 * is false it also drops navigation keys and those two messages. Every column must be an
 * AlignedColumnHeader, since both draw handlers cast to it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace App.Controls
{
    public sealed partial class SortableListView : ListView
    {
        private bool __enabled = true;

        public SortableListView()
        {
            this.BorderStyle = BorderStyle.None;
            this.DoubleBuffered = true;
            this.FullRowSelect = true;
            this.HideSelection = false;
            // Starts sorted on column 1, ascending. OnColumnClick changes this sorter in place.
            this.ListViewItemSorter = new ColumnSorter(1, SortOrder.Ascending);
            this.MultiSelect = false;
            // OwnerDraw routes header and cell painting to the overrides below.
            this.OwnerDraw = true;
            this.ShowGroups = false;
            this.UseCompatibleStateImageBehavior = false;
            this.View = View.Details;
        }

        /// <summary>
        /// Hides Control.Enabled without changing the base control's enabled state. WndProc is the
        /// only code here that reads this flag.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.__enabled;
            }
            set
            {
                this.__enabled = value;
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Swallowed with a zero result.
                case 0x0008:
                    m.Result = IntPtr.Zero;
                    return;
                case 0x0100: // WM_KEYDOWN
                case 0x0104: // WM_SYSKEYDOWN
                    // Modifier bits in Keys sit above 0xFFFF, so masking down to the key code lets
                    // an arrow pressed with Shift or Ctrl match the same cases.
                    switch ((Keys)(((int)m.WParam | (int)Control.ModifierKeys) & 0xFFFF))
                    {
                        case Keys.PageUp:
                        case Keys.PageDown:
                        case Keys.End:
                        case Keys.Home:
                        case Keys.Left:
                        case Keys.Up:
                        case Keys.Right:
                        case Keys.Down:
                            // Navigation keys are dropped only while Enabled is false; other keys
                            // always reach the base.
                            if (!this.Enabled)
                            {
                                m.Result = IntPtr.Zero;
                                return;
                            }
                            break;
                    }
                    break;
                case 0x0201:
                case 0x0203:
                    // 0x0203 is rewritten to 0x0201 before any further handling, so the base
                    // treats both the same way.
                    m.Msg = 0x0201;
                    if (!this.Enabled)
                    {
                        m.Result = IntPtr.Zero;
                        return;
                    }
                    break;
                // This whole range is always dropped, whatever Enabled says.
                case 0x0204:
                case 0x0205:
                case 0x0206:
                case 0x0207:
                case 0x0208:
                case 0x0209:
                    m.Result = IntPtr.Zero;
                    return;
            }

            base.WndProc(ref m);
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            var g = e.Graphics;
            // Throws InvalidCastException for a column added as a plain ColumnHeader.
            var header = (AlignedColumnHeader)e.Header;
            var sorter = this.ListViewItemSorter as ColumnSorter;

            e.DrawBackground();

            // Header cells in the Selected state get the shared fill on top of the default
            // background.
            if ((e.State & ListViewItemStates.Selected) != 0)
            {
                g.FillRectangle(ProgramConstants.FillBrush, e.Bounds);
            }

            var flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

            // Left alignment needs no flag because TextFormatFlags.Left is zero.
            switch (header.TextAlign)
            {
                case HorizontalAlignment.Right:
                    flags |= TextFormatFlags.Right;
                    break;
                case HorizontalAlignment.Center:
                    flags |= TextFormatFlags.HorizontalCenter;
                    break;
            }

            // Text is inset 3 pixels on the left and 2 on the right. One looked-up string is
            // replaced by another in the text before drawing.
            TextRenderer.DrawText(g, e.Header.Text.Replace(Strings.mf(10944), Strings.mf(10947)), this.Font, new Rectangle(e.Bounds.X + 3, e.Bounds.Y, e.Bounds.Width - 5, e.Bounds.Height), this.ForeColor, flags);

            if (sorter != null)
            {
                // Only the current sort column gets a 3-pixel light gray line near its bottom
                // edge. The Refresh in OnColumnClick makes this line follow the column.
                if (e.ColumnIndex == sorter.Column)
                {
                    using (Pen pen = new Pen(Color.FromArgb(0xCD, 0xCD, 0xCD), 3))
                    {
                        g.DrawLine(pen, new Point(e.Bounds.X - 1, e.Bounds.Y + e.Bounds.Height - 3), new Point(e.Bounds.X + e.Bounds.Width, e.Bounds.Y + e.Bounds.Height - 3));
                    }
                }
            }

            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            var g = e.Graphics;
            var header = (AlignedColumnHeader)e.Header;

            // Selected items use the same fill as headers; other items get the default background.
            if (e.Item.Selected)
            {
                g.FillRectangle(ProgramConstants.FillBrush, e.Bounds);
            }
            else
            {
                e.DrawBackground();
            }

            var flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

            // Cell alignment comes from ItemTextAlign, kept separate from the header's TextAlign.
            switch (header.ItemTextAlign)
            {
                case HorizontalAlignment.Right:
                    flags |= TextFormatFlags.Right;
                    break;
                case HorizontalAlignment.Center:
                    flags |= TextFormatFlags.HorizontalCenter;
                    break;
            }

            TextRenderer.DrawText(g, e.SubItem.Text.Replace(Strings.mf(10944), Strings.mf(10947)), this.Font, new Rectangle(e.Bounds.X + 3, e.Bounds.Y, e.Bounds.Width - 5, e.Bounds.Height), this.ForeColor, flags);

            base.OnDrawSubItem(e);
        }

        /// <summary>
        /// Clicking the sort column flips the order; clicking another column sorts it ascending.
        /// From the initial state, a click on column 1 gives descending, and a following click on
        /// column 2 gives column 2 ascending.
        /// </summary>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            if (this.ListViewItemSorter is ColumnSorter sorter)
            {
                if (e.Column == sorter.Column)
                {
                    sorter.Order = sorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                }
                else
                {
                    sorter.Column = e.Column;
                    sorter.Order = SortOrder.Ascending;
                }

                // Sort reorders the items with the updated sorter, and Refresh repaints so the
                // header underline moves to the new column.
                this.Sort();
                this.Refresh();
            }

            base.OnColumnClick(e);
        }

        /// <summary>
        /// The header type both draw handlers require. TextAlign hides the base property and steers
        /// only the owner-drawn header text; ItemTextAlign steers the cells in its column.
        /// </summary>
        public sealed class AlignedColumnHeader : ColumnHeader
        {
            private HorizontalAlignment __textAlign;

            private HorizontalAlignment __itemTextAlign;

            public AlignedColumnHeader()
            {
            }

            public new HorizontalAlignment TextAlign
            {
                get
                {
                    return this.__textAlign;
                }
                set
                {
                    this.__textAlign = value;
                }
            }

            public HorizontalAlignment ItemTextAlign
            {
                get
                {
                    return this.__itemTextAlign;
                }
                set
                {
                    this.__itemTextAlign = value;
                }
            }
        }

        private sealed partial class ColumnSorter : IComparer
        {
            /// <summary>
            /// OnColumnClick changes Column and Order in place, and OnDrawColumnHeader reads Column
            /// to place the underline.
            /// </summary>
            private int __column;

            private SortOrder __order;

            public ColumnSorter(int column, SortOrder order)
            {
                this.__column = column;
                this.__order = order;
            }

            public int Column
            {
                get
                {
                    return this.__column;
                }
                set
                {
                    this.__column = value;
                }
            }

            public SortOrder Order
            {
                get
                {
                    return this.__order;
                }
                set
                {
                    this.__order = value;
                }
            }

            /// <summary>
            /// Both arguments must be ListViewItem instances. The result comes entirely from
            /// CompareKeys, applied to keys that SortKeys.FromTag builds from each item's Tag.
            /// </summary>
            public int Compare(object x, object y)
            {
                return CompareKeys(SortKeys.FromTag(((ListViewItem)x).Tag), SortKeys.FromTag(((ListViewItem)y).Tag));
            }
        }
    }
}
