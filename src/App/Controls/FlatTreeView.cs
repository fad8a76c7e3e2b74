/*
 * Paints a borderless tree entirely in code. The constructor puts the base TreeView in
 * OwnerDrawAll mode and turns off its native lines and plus/minus glyphs, so OnDrawNode draws
 * every row: background, connector lines, icon, text and a smaller trailing caption taken from
 * Tag. FlatTreeNode holds the per-node colours, icon list and icon keys that OnDrawNode reads, and
 * its ExtendedBounds widens the row to fit them. WndProc and OnBeforeSelect together control mouse
 * selection: while Selectable is false presses are dropped and selection changes are cancelled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Controls
{
    public sealed class FlatTreeView : TreeView
    {
        private ImageList __imageList;

        private int __imageIndex;

        private string __imageKey;

        /// <summary>
        /// Defaults to true. Selectable changes it, and WndProc and OnBeforeSelect read it through
        /// that property.
        /// </summary>
        private bool __selectable = true;

        /// <summary>
        /// Node under the pointer at the last press. WndProc sets it on press and clears it on
        /// release, and does so only when FullRowSelect is off.
        /// </summary>
        private TreeNode __pressedNode;

        /// <summary>
        /// Backs the ShowLines property that hides the base one. The constructor leaves the base
        /// value false, so only OnDrawNode's own connector lines appear.
        /// </summary>
        private bool __showLines = true;

        /// <summary>
        /// Dash patterns for the selection outline and for the connector lines; both start as
        /// dotted.
        /// </summary>
        private DashStyle __selectionDashStyle = DashStyle.Dot, __lineStyle = DashStyle.Dot;

        public FlatTreeView()
        {
            this.BorderStyle = BorderStyle.None;
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            this.ItemHeight = 21;
            base.ShowLines = false;
            this.ShowPlusMinus = false;
        }

        /// <summary>
        /// Marked obsolete with the error flag, so any code compiled against this property fails.
        /// The value sits only in a private field and this class never passes it to the base
        /// TreeView; icons come from FlatTreeNode.IconList instead.
        /// </summary>
        [Bindable(false)]
        [Obsolete("This property has been deprecated and should no longer be used.", true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImageList ImageList
        {
            get
            {
                return this.__imageList;
            }

            set
            {
                this.__imageList = value;
            }
        }

        /// <summary>
        /// Hidden the same way as ImageList. OnDrawNode picks icons by FlatTreeNode.IconIndex and
        /// SelectedIconIndex instead.
        /// </summary>
        [Bindable(false)]
        [Obsolete("This property has been deprecated and should no longer be used.", true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new int ImageIndex
        {
            get
            {
                return this.__imageIndex;
            }

            set
            {
                this.__imageIndex = value;
            }
        }

        /// <summary>
        /// Hidden the same way as ImageList. OnDrawNode picks icons by FlatTreeNode.IconKey and
        /// SelectedIconKey instead.
        /// </summary>
        [Bindable(false)]
        [Obsolete("This property has been deprecated and should no longer be used.", true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new string ImageKey
        {
            get
            {
                return this.__imageKey;
            }

            set
            {
                this.__imageKey = value;
            }
        }

        /// <summary>
        /// Besides this control style, the value also gates the press handling in WndProc and the
        /// cancel in OnBeforeSelect. The setter only touches the style when the value actually
        /// changes.
        /// </summary>
        public bool Selectable
        {
            get
            {
                return this.__selectable;
            }
            set
            {
                if (this.__selectable != value)
                {
                    this.__selectable = value;
                    this.SetStyle(ControlStyles.Selectable, value);
                }
            }
        }

        /// <summary>
        /// OnDrawNode reads this together with ShowRootLines to decide which connector lines to
        /// paint.
        /// </summary>
        public bool ShowLines
        {
            get
            {
                return this.__showLines;
            }
            set
            {
                this.__showLines = value;
            }
        }

        /// <summary>
        /// Pen pattern for the outline around a selected row, which OnDrawNode draws only when
        /// ShowFocusCues is true.
        /// </summary>
        public DashStyle SelectionDashStyle
        {
            get
            {
                return this.__selectionDashStyle;
            }
            set
            {
                this.__selectionDashStyle = value;
            }
        }

        /// <summary>
        /// Pen pattern applied to every connector line that OnDrawNode draws.
        /// </summary>
        public DashStyle LineStyle
        {
            get
            {
                return this.__lineStyle;
            }
            set
            {
                this.__lineStyle = value;
            }
        }

        /// <summary>
        /// Always reports false. OnDrawNode checks it before outlining the selected row.
        /// </summary>
        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Starts from the base parameters so their styles are kept, then ORs in one extra
        /// extended-style bit.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var parameters = base.CreateParams;

                parameters.ExStyle |= 0x02000000;

                return parameters;
            }
        }

        /// <summary>
        /// Filters messages before the base TreeView sees them. A case that returns early never
        /// reaches base.WndProc, so the native control does not act on that message.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Swallowed with a zero result and not passed on.
                case 0x0014:
                    m.Result = IntPtr.Zero;
                    return;
                // When not Selectable, the message is dropped before any focusing, so nothing
                // changes. Otherwise the control takes focus first and, without FullRowSelect,
                // remembers the node under the point.
                case 0x0201:
                    if (!this.Selectable)
                    {
                        m.Result = IntPtr.Zero;
                        return;
                    }
                    if (!this.Focused)
                    {
                        this.Focus();
                    }
                    if (!this.FullRowSelect)
                    {
                        // LParam carries x in its low 16 bits and y above them. For example,
                        // 0x00320014 gives x = 20 and y = 50.
                        this.__pressedNode = this.GetNodeAt(m.LParam.ToInt32() & 0xFFFF, m.LParam.ToInt32() >> 16);
                    }
                    break;
                // The remembered node is selected only if the pointer is still over that node
                // here, so moving off it cancels. The remembered node is cleared either way, and
                // the message still goes on to the base.
                case 0x0202:
                    if (!this.FullRowSelect && this.__pressedNode != null)
                    {
                        if (this.__pressedNode == this.GetNodeAt(m.LParam.ToInt32() & 0xFFFF, m.LParam.ToInt32() >> 16))
                            this.SelectedNode = this.__pressedNode;
                        this.__pressedNode = null;
                    }
                    break;
                // Also swallowed, so the base never acts on it.
                case 0x0203:
                    m.Result = IntPtr.Zero;
                    return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Cancels every selection change raised through BeforeSelect while Selectable is false,
        /// including those that do not start from a press in WndProc.
        /// </summary>
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            e.Cancel = !this.Selectable;
            base.OnBeforeSelect(e);
        }

        /// <summary>
        /// Paints one row completely, because OwnerDrawAll leaves nothing to the native control. It
        /// clears the row, fills the background, draws connector lines, then the icon, text and Tag
        /// caption. It advances x from left to right so each part starts where the previous one
        /// ended.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            var g = e.Graphics;
            var flatNode = e.Node as FlatTreeNode;
            // FlatTreeNode rows use ExtendedBounds, which is wider than Bounds by the icon and
            // caption widths.
            var bounds = flatNode == null ? e.Node.Bounds : flatNode.ExtendedBounds;
            // A FlatTreeNode with Focusable false is never drawn as selected, even when it is the
            // tree's selected node.
            var selected = flatNode == null || flatNode.Focusable ? e.Node.IsSelected : false;
            // A plain TreeNode always gets the system highlight colours and gray tag text, whether
            // it is selected or not.
            var backColor = flatNode == null ? SystemColors.Highlight : selected ? flatNode.HighlightColor : flatNode.BackgroundColor;
            var textColor = flatNode == null ? SystemColors.HighlightText : selected ? flatNode.HighlightTextColor : flatNode.TextColor;
            var tagColor = flatNode == null ? SystemColors.GrayText : selected ? textColor : flatNode.TagColor;

            // -1 means no icon. It stays -1 for plain nodes and for nodes without an IconList.
            int iconIndex = -1;

            if (flatNode != null && flatNode.IconList != null)
            {
                // A selected node tries its selected icon first, and a non-blank key wins over the
                // index. IndexOfKey returns -1 for an unknown key, which then falls through to the
                // normal icon below.
                if (selected)
                {
                    if (!String.IsNullOrWhiteSpace(flatNode.SelectedIconKey))
                    {
                        iconIndex = flatNode.IconList.Images.IndexOfKey(flatNode.SelectedIconKey);
                    }
                    else if (flatNode.SelectedIconIndex >= 0 && flatNode.SelectedIconIndex < flatNode.IconList.Images.Count)
                    {
                        iconIndex = flatNode.SelectedIconIndex;
                    }
                }

                // The normal icon follows the same rule: key first, then an index that must lie
                // within the image count. An out-of-range index leaves the row without an icon.
                if (iconIndex == -1)
                {
                    if (!String.IsNullOrWhiteSpace(flatNode.IconKey))
                    {
                        iconIndex = flatNode.IconList.Images.IndexOfKey(flatNode.IconKey);
                    }
                    else if (flatNode.IconIndex >= 0 && flatNode.IconIndex < flatNode.IconList.Images.Count)
                    {
                        iconIndex = flatNode.IconIndex;
                    }
                }
            }

            // An empty bounds rectangle skips the whole row.
            if (!bounds.IsEmpty)
            {
                // Erases the row with the control's BackColor starting at x = 0. This covers the
                // indentation and line area before anything is drawn on top.
                using (Brush br = new SolidBrush(this.BackColor))
                {
                    g.FillRectangle(br, new Rectangle(0, bounds.Y, bounds.Width - 1, bounds.Height - 1));
                }
    
                // The icon width counts whenever the node has an IconList, even if no icon was
                // picked. This keeps the lines and the highlight at the same offsets.
                var iconWidth = flatNode == null || flatNode.IconList == null ? 0 : flatNode.IconList.ImageSize.Width;
                // This is the left edge of the icon, or of the text when there is no icon. With
                // Level 2, Indent 19 and a Margin of 3 on each side, x = 2 × 19 + 6 = 44.
                var x = e.Node.Level * this.Indent + this.Margin.Size.Width;
                // Highlight rectangle. Its height is one less than the row, so the last pixel row
                // stays unfilled.
                var rc = new Rectangle(0, bounds.Y, 0, bounds.Height - 1);

                // Full-row select fills the whole client width from 0. Otherwise the fill starts
                // after the icon when one is drawn and is always narrowed by the icon width. With
                // x = 44 and a 16-pixel icon, rc.X = 60.
                if (this.FullRowSelect)
                {
                    rc.Width = this.ClientSize.Width;
                }
                else
                {
                    rc.X = iconIndex == -1 ? x : x + iconWidth;
                    rc.Width = bounds.Width - iconWidth;
                }

                // While the label is being edited, no background is filled here.
                if (!e.Node.IsEditing)
                {
                    // A transparent colour skips the fill and leaves the BackColor erase showing.
                    if (backColor != Color.Transparent)
                    {
                        using (Brush br = new SolidBrush(backColor))
                        {
                            g.FillRectangle(br, rc);
                        }
                    }
                }

                if (selected)
                {
                    if (this.ShowFocusCues)
                    {
                        using (Pen pen = new Pen(Color.Black))
                        {
                            pen.DashStyle = this.SelectionDashStyle;

                            // Shrinks the rectangle by one so the outline, which DrawRectangle
                            // extends one pixel past Width and Height, stays inside the filled
                            // area.
                            rc.Width -= 1;
                            rc.Height -= 1;

                            g.DrawRectangle(pen, rc);
                        }
                    }
                }

                // Each connector column sits at 5 + level × Indent + half that level's icon width.
                // This lines it up with the icon centre of the node whose children hang below it.
                if (this.ShowLines || this.ShowRootLines)
                {
                    using (var p = new Pen(Color.Black))
                    {
                        // middleY is the vertical middle of the row, where each connector's elbow
                        // sits.
                        int lineX, middleY = (e.Bounds.Top + e.Bounds.Bottom) / 2;

                        p.DashStyle = this.LineStyle;

                        // Root rows follow ShowRootLines; deeper rows follow ShowLines.
                        var linesAtLevel = (e.Node.Level == 0 && this.ShowRootLines) || (e.Node.Level > 0 && this.ShowLines);

                        // An expanded node draws a stub from just below its middle to the row
                        // bottom, under its own icon centre, leading into its first child. For
                        // example, Level 1, Indent 19 and 16-pixel icons give lineX = 5 + 19 + 8 =
                        // 32.
                        if (linesAtLevel && e.Node.IsExpanded)
                        {
                            lineX = 5 + e.Node.Level * this.Indent + iconWidth / 2;
                            g.DrawLine(p, lineX, middleY + 1, lineX, e.Bounds.Bottom);
                        }

                        // Child rows draw pass-through lines for their ancestor columns and the
                        // elbow to their parent.
                        if (e.Node.Level > 0)
                        {
                            // Half the parent's icon width, or 0 when the parent is a plain
                            // TreeNode or has no IconList.
                            var parentIconCentre = 0;
                            var parentNode = e.Node.Parent as FlatTreeNode;
                            if (parentNode != null)
                            {
                                if (parentNode.IconList != null)
                                {
                                    parentIconCentre = parentNode.IconList.ImageSize.Width / 2;
                                }
                            }
    
                            // The elbow to a level-1 parent belongs to the root column, so it
                            // follows ShowRootLines; deeper elbows follow ShowLines.
                            var linesToParent = (e.Node.Level == 1 && this.ShowRootLines) || (e.Node.Level > 1 && this.ShowLines);
    
                            // Starts at column 0 only when root lines are on. Runs up to Level - 1
                            // when ShowLines is on, and stops after column 0 otherwise. With
                            // ShowRootLines off and ShowLines on, a level-3 node visits columns 1
                            // and 2.
                            for (int i = !this.ShowRootLines ? 1 : 0; i < (this.ShowLines ? e.Node.Level : 1); ++i)
                            {
                                var ancestor = e.Node;
                                var pathChild = e.Node;
                                // Climbs to the ancestor at level i. pathChild ends up as that
                                // ancestor's child on the way down to this node.
                                for (; ancestor.Level != i; ancestor = ancestor.Parent)
                                {
                                    pathChild = ancestor;
                                }
                                // A column continues through this row only when more siblings of
                                // pathChild follow below it. For column Level - 1 this draws the
                                // full-height line beside a child that is not its parent's last.
                                if (pathChild != ancestor.LastNode)
                                {
                                    if (ancestor == e.Node)
                                    {
                                        lineX = 5 + i * this.Indent + parentIconCentre;
                                    }
                                    else
                                    {
                                        // The column lines up with the ancestor's own icon centre,
                                        // matching the expanded-node stub drawn when that
                                        // ancestor's row was painted.
                                        var ancestorIconCentre = 0;
                                        var flatAncestor = ancestor as FlatTreeNode;
                                        if (flatAncestor != null)
                                        {
                                            if (flatAncestor.IconList != null)
                                            {
                                                ancestorIconCentre = flatAncestor.IconList.ImageSize.Width / 2;
                                            }
                                        }
                                        lineX = 5 + i * this.Indent + ancestorIconCentre;
                                    }
                                    g.DrawLine(p, lineX, e.Bounds.Top, lineX, e.Bounds.Top + e.Bounds.Height);
                                }
                            }
                            // The parent's column, where the elbow to this node starts.
                            lineX = 5 + (e.Node.Level - 1) * this.Indent + parentIconCentre;
                            if (linesToParent)
                            {
                                // For the last child the vertical line only reaches the middle,
                                // which closes the column. Other children already got a
                                // full-height line from the loop above.
                                if (e.Node.Parent.LastNode == e.Node)
                                {
                                    g.DrawLine(p, lineX, e.Bounds.Top, lineX, middleY);
                                }
                                // Horizontal arm from one pixel right of the parent column to the
                                // centre of this node's icon slot, or to x itself when the node
                                // has no IconList.
                                g.DrawLine(p, lineX + 1, middleY, x + iconWidth / 2, middleY);
                            }
                        }
                    }
                }

                // The icon is centred vertically: a 21-pixel row and a 16-pixel image give a top
                // of Y + 10 - 8 = Y + 2. x then moves past the icon so the text follows it.
                if (iconIndex >= 0)
                {
                    var img = flatNode.IconList.Images[iconIndex];
                    g.DrawImage(img, new Rectangle(x, e.Bounds.Y + e.Bounds.Height / 2 - img.Height / 2, img.Width, img.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                    x += img.Width;
                    img.Dispose();
                }

                if (!bounds.IsEmpty)
                {
                    if (!e.Node.IsEditing)
                    {
                        // NodeFont overrides the tree font when it is set.
                        var font = e.Node.NodeFont ?? this.Font;

                        // Text starts one pixel after the icon. The rectangle is sized to the
                        // measured text so the caption can be placed right after it.
                        bounds.X = x + 1;
                        bounds.Width = TextRenderer.MeasureText(e.Node.Text, font).Width;

                        TextRenderer.DrawText(g, e.Node.Text, font, bounds, textColor);

                        // Tag's string is drawn as a trailing caption. A null Tag, or a null
                        // ToString result, draws no caption.
                        var caption = e.Node.Tag?.ToString();
                        if (caption != null)
                        {
                            // The caption font is Size minus 1 of the text font. It is created
                            // here and disposed here; the node or control font is left alone.
                            font = new Font(font.FontFamily, font.Size - 1);
                            // The caption starts two pixels before the measured end of the text.
                            bounds.X = bounds.X + (bounds.Width - 2);
                            bounds.Width = TextRenderer.MeasureText(caption, font).Width;
                            TextRenderer.DrawText(g, caption, font, bounds, tagColor);
                            font.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Node type that OnDrawNode recognises. It carries colours, an icon list with normal and
        /// selected icons, and a Focusable flag, and reports ExtendedBounds so the drawn row covers
        /// the icon and caption.
        /// </summary>
        public sealed class FlatTreeNode : TreeNode
        {
            private bool __focusable = true;

            /// <summary>
            /// Defaults follow the system colours, so an untouched node looks like ordinary window
            /// text and uses the highlight colours when selected.
            /// </summary>
            private Color __backgroundColor = SystemColors.Window, __textColor = SystemColors.WindowText, __highlightColor = SystemColors.Highlight, __highlightTextColor = SystemColors.HighlightText, __tagColor = SystemColors.GrayText;

            private object __data;

            private ImageList __iconList;

            /// <summary>
            /// -1 means no index is set; OnDrawNode then falls back to another icon or draws none.
            /// </summary>
            private int __iconIndex = -1, __selectedIconIndex = -1;

            /// <summary>
            /// In OnDrawNode a key takes precedence over the matching index whenever the key is not
            /// blank.
            /// </summary>
            private string __iconKey, __selectedIconKey;

            public FlatTreeNode(string text) : base(text)
            {
            }

            /// <summary>
            /// Free slot for caller data. Tag is not free for this, because OnDrawNode and
            /// ExtendedBounds render Tag's string as a caption.
            /// </summary>
            public object Data
            {
                get
                {
                    return this.__data;
                }
                set
                {
                    this.__data = value;
                }
            }

            /// <summary>
            /// Widens the base Bounds to fit OnDrawNode's layout: 3 pixels of slack, the icon width
            /// plus 1 when an IconList is set, and the caption width in the smaller font minus 1.
            /// For example, Bounds 60 wide, 16-pixel icons and a 30-pixel caption give 60 + 3 + 17
            /// + 29 = 109.
            /// </summary>
            public Rectangle ExtendedBounds
            {
                get
                {
                    var rc = base.Bounds;

                    rc.Width += 3;

                    if (this.__iconList != null)
                    {
                        rc.Width += this.__iconList.ImageSize.Width + 1;
                    }

                    var caption = this.Tag?.ToString();
                    if (caption != null)
                    {
                        var font = this.NodeFont;

                        // Falls back to the tree font, and to Control.DefaultFont while the node is not
                        // in a tree.
                        if (font == null)
                        {
                            var tv = this.TreeView;

                            font = tv == null ? Control.DefaultFont : tv.Font;
                        }

                        if(font != null)
                        { 
                            // Uses the same Size-minus-1 font that OnDrawNode uses for the
                            // caption, so the measured width matches what is drawn. The font is
                            // disposed right after measuring.
                            font = new Font(font.FontFamily, font.Size - 1);
                            rc.Width += TextRenderer.MeasureText(caption, font).Width - 1;
                            font.Dispose();
                        }
                    }

                    return rc;
                }
            }

            /// <summary>
            /// When false, the node keeps its normal colours even while selected. Selection itself
            /// is not blocked.
            /// </summary>
            public bool Focusable
            {
                get
                {
                    return this.__focusable;
                }
                set
                {
                    this.__focusable = value;
                }
            }

            /// <summary>
            /// Setters that call Invalidate repaint the whole tree at once. While the node is in no
            /// tree, the value is just stored until it is drawn.
            /// </summary>
            public Color BackgroundColor
            {
                get
                {
                    return this.__backgroundColor;
                }
                set
                {
                    this.__backgroundColor = value;

                    var tv = this.TreeView;
                    if (tv != null)
                    {
                        tv.Invalidate();
                    }
                }
            }

            public Color TextColor
            {
                get
                {
                    return this.__textColor;
                }
                set
                {
                    this.__textColor = value;

                    var tv = this.TreeView;
                    if (tv != null)
                    {
                        tv.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Unlike BackgroundColor, this setter does not invalidate, so a change shows on the
            /// next repaint. The same holds for HighlightTextColor and TagColor.
            /// </summary>
            public Color HighlightColor
            {
                get
                {
                    return this.__highlightColor;
                }
                set
                {
                    this.__highlightColor = value;
                }
            }

            public Color HighlightTextColor
            {
                get
                {
                    return this.__highlightTextColor;
                }
                set
                {
                    this.__highlightTextColor = value;
                }
            }

            public Color TagColor
            {
                get
                {
                    return this.__tagColor;
                }
                set
                {
                    this.__tagColor = value;
                }
            }

            /// <summary>
            /// Setting an IconList also adds its image width to ExtendedBounds and to the line
            /// offsets in OnDrawNode, even when no icon index or key is set.
            /// </summary>
            public ImageList IconList
            {
                get
                {
                    return this.__iconList;
                }
                set
                {
                    this.__iconList = value;

                    var tv = this.TreeView;
                    if (tv != null)
                    {
                        tv.Invalidate();
                    }
                }
            }

            public int IconIndex
            {
                get
                {
                    return this.__iconIndex;
                }
                set
                {
                    this.__iconIndex = value;

                    var tv = this.TreeView;
                    if (tv != null)
                    {
                        tv.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Used only while the node is drawn as selected. A value outside the image range falls
            /// back to IconIndex.
            /// </summary>
            public int SelectedIconIndex
            {
                get
                {
                    return this.__selectedIconIndex;
                }
                set
                {
                    this.__selectedIconIndex = value;

                    var tv = this.TreeView;
                    if (tv != null)
                    {
                        tv.Invalidate();
                    }
                }
            }

            public string IconKey
            {
                get
                {
                    return this.__iconKey;
                }
                set
                {
                    this.__iconKey = value;

                    var tv = this.TreeView;
                    if (tv != null)
                    {
                        tv.Invalidate();
                    }
                }
            }

            /// <summary>
            /// Checked before SelectedIconIndex while the node is selected. An unknown key falls
            /// back to the normal icon.
            /// </summary>
            public string SelectedIconKey
            {
                get
                {
                    return this.__selectedIconKey;
                }
                set
                {
                    this.__selectedIconKey = value;

                    var tv = this.TreeView;
                    if (tv != null)
                    {
                        tv.Invalidate();
                    }
                }
            }
        }
    }
}
