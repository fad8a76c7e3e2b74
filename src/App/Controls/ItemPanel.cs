/*
 * Draws a vertical stack of equal-height rows, one per ListEntry in Items. It raises ItemClicked
 * when the left button is pressed and released on the same row. OnMouseDown records the pressed
 * row and OnPaint highlights it. OnMouseUp fires the event only if the release lands in that row,
 * then clears the mark; replacing Items also clears it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace App.Controls
{
    public sealed class ItemPanel : Control
    {
        private ListEntry[] __items;

        /// <summary>
        /// __pressedIndex is -1 when no row is pressed; otherwise it indexes __items.
        /// </summary>
        private int __rowHeight = 22, __pressedIndex = -1;

        private ItemClickHandler __itemClicked;

        public ItemPanel()
        {
            this.DoubleBuffered = true;
        }

        public ListEntry[] Items
        {
            get
            {
                return this.__items;
            }
            set
            {
                this.__items = value;
                // Clearing the mark stops OnMouseUp from indexing the new array with a row taken
                // from the old one.
                this.__pressedIndex = -1;
                this.Invalidate();
            }
        }

        public int RowHeight
        {
            get
            {
                return this.__rowHeight;
            }
            set
            {
                // Kept at 1 or more because both mouse handlers divide by it.
                this.__rowHeight = Math.Max(1, value);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Add and remove loop until CompareExchange installs the new list over an unchanged field.
        /// If another thread changed the field in the meantime, the loop retries with the value
        /// CompareExchange returned.
        /// </summary>
        public event ItemClickHandler ItemClicked
        {
            add
            {
                var current = this.__itemClicked;
                ItemClickHandler expected, updated;
                do
                {
                    expected = current;
                    updated = (ItemClickHandler)Delegate.Combine(expected, value);
                }
                while ((object)(current = Interlocked.CompareExchange(ref this.__itemClicked, updated, expected)) != expected);
            }
            remove
            {
                var current = this.__itemClicked;
                ItemClickHandler expected, updated;
                do
                {
                    expected = current;
                    updated = (ItemClickHandler)Delegate.Remove(expected, value);
                }
                while ((object)(current = Interlocked.CompareExchange(ref this.__itemClicked, updated, expected)) != expected);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (this.__items == null || this.__items.Length == 0)
            {
                return;
            }

            // Row from y: with RowHeight 22, y = 50 gives row 2.
            var row = e.Y / this.__rowHeight;
            // A press below the last row marks nothing.
            if (row < 0 || row >= this.__items.Length)
            {
                return;
            }

            this.__pressedIndex = row;
            this.Invalidate();

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || this.__pressedIndex < 0)
            {
                return;
            }

            // A release off the left or right side, or above the top, cancels the click; x equal
            // to Width still counts.
            if (e.X >= 0 && e.X <= this.Width && e.Y >= 0)
            {
                // Integer division truncates toward zero, so without the y >= 0 test a release at
                // y = -5 would map to row 0. A release below the last row gives a row that never
                // equals the pressed one.
                var row = e.Y / this.__rowHeight;

                if (row == this.__pressedIndex)
                {
                    // Handlers run synchronously, before the press mark is cleared.
                    this.__itemClicked?.Invoke(this, new ItemClickEventArgs(this.__items[row]));
                }
            }

            this.__pressedIndex = -1;
            this.Invalidate();

            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;

            g.Clear(this.BackColor);

            if (this.__items == null || this.__items.Length == 0)
            {
                return;
            }

            for (var i = 0; i < this.__items.Length; ++i)
            {
                var rc = new Rectangle(0, i * this.__rowHeight, this.Width, this.__rowHeight);

                if (i == this.__pressedIndex)
                {
                    // The pressed row gets the shared fill brush before its border and text are
                    // drawn.
                    g.FillRectangle(ProgramConstants.FillBrush, rc);
                }

                // Borders are drawn rowHeight tall, not one less. Each row's bottom edge lands on
                // the next row's top edge, so neighbouring rows share a line.
                g.DrawRectangle(Pens.Gray, rc.X, rc.Y, rc.Width - 1, rc.Height);

                // A null entry, or one with null text, draws only its border.
                var txt = this.Items[i]?.Text ?? string.Empty;
                if (!String.IsNullOrWhiteSpace(txt))
                {
                    TextRenderer.DrawText(g, txt, this.Font, rc, this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Rows span the full width, so a resize repaints them.
            this.Invalidate();
        }
    }
}
