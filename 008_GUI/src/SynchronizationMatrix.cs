/*
 * Draws and edits a grid of boolean links between row and column header objects as a scrollable
 * WinForms control, with a checkbox-like icon in each cell. RebuildLayout measures the labels and
 * stores each cell's icon rectangle in locs, UpdateMatrixSize places that block inside the client
 * area, and OnPaint draws highlights, icons and labels with the scroll and alignment offsets
 * added. Mouse moves and clicks go through TestPointCoordinates, which maps a point to a cell or
 * header. Clicks then change values through SetCellValue or the exclusive-mode path, which raise
 * ValueChanging (able to veto) and ValueChanged unless suspended. With IsDiagonal, changes are
 * mirrored across the diagonal and, with EnforceIndirectLinks, spread to indirectly linked cells.
 * The cell icons are copied from the screen while a child CheckBox paints itself in three states,
 * and are shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using ALSAZO.GUI;

[DefaultEvent("MatrixValueChanged"), DefaultProperty("Rows")]
public class SynchronizationMatrix : UserControl
{
    /// <summary>
    /// Header objects for the left column; their ToString() is the drawn label, and Array.IndexOf
    /// on them maps objects back to indices.
    /// </summary>
    private object[] rows;
    private object[] columns;
    /// <summary>
    /// Link states indexed [row][column]; read through Values, which rebuilds the list all-false
    /// when its shape no longer matches Rows and Columns.
    /// </summary>
    private List<List<Boolean>> values;
    /// <summary>
    /// Icon rectangle of each cell relative to the matrix origin, without alignment offset or
    /// scroll position; OffsetX and OffsetY are added when drawing and hit testing.
    /// </summary>
    private Rectangle[,] locs;
    /// <summary>
    /// Static, so the screen captures made by TryDrawHeaderSize are shared by every instance, and
    /// each is captured only while it is still null.
    /// </summary>
    private static Bitmap checkedIcon, filledIcon, showIcon;
    /// <summary>
    /// Set by the CheckBox's Paint handler and cleared by the first two capture steps, so each of
    /// those steps waits for a fresh paint of the CheckBox.
    /// </summary>
    private static Boolean gotIconSize;
    private Boolean toggleRowsCols = true;
    private Boolean exclusiveColumns;
    private Boolean exclusiveRows;
    /// <summary>
    /// Nesting depth of BeginSuspend calls; events are raised only while it is zero.
    /// </summary>
    private int suppressionCounter = 0;
    private Font captionFont;

    private ProgressHandler valueChanged;
    private ItemHandler valueChanging;
    private RangeHandler rowHeaderClicked;
    private RangeHandler columnHeaderClicked;

    private IContainer components;
    private CheckBox checkBox;
    private Boolean enforceDiagonal = true;
    private Boolean keepIndirect = true;
    /// <summary>
    /// Widest row label and widest column label in pixels, each plus 5, measured in RebuildLayout;
    /// -1 until then. Column labels are drawn rotated, so their width becomes the height of the
    /// header band.
    /// </summary>
    private int captionWidth = -1, captionHeight = -1;
    /// <summary>
    /// captionSizeInChar holds the Caption size with width and height swapped because the Caption
    /// is drawn rotated; headerSizeInChar holds the Header size as is; Size.Empty means no text.
    /// </summary>
    private Size captionSizeInChar = Size.Empty, headerSizeInChar = Size.Empty;
    /// <summary>
    /// Edge of a drawn icon in pixels; replaced by the measured size when the icons are captured.
    /// </summary>
    private int iconSize = 13;
    /// <summary>
    /// Hovered cell or header; -1 in both means nothing is hovered, and a single -1 means the other
    /// index names a header.
    /// </summary>
    private int hoverRow = -1, hoverCol = -1;
    private ContentAlignment alignment = ContentAlignment.MiddleCenter;
    /// <summary>
    /// Top-left corner of the matrix block inside the client area, computed from Alignment by
    /// UpdateMatrixSize.
    /// </summary>
    private Point offset = Point.Empty;
    private int border = 2, innerBorder = 3;
    private String headerCaption = "", currentCaption = "";
    private Int32 gap = 2;

    /// <summary>
    /// Double buffering and user painting keep the hover highlights from flickering. The CheckBox
    /// starts checked at the top-left corner because the first capture step copies the checked look
    /// from that screen position.
    /// </summary>
    public SynchronizationMatrix()
    {
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.UserPaint, true);

        InitializeComponent();

        this.AutoScroll = true;

        checkBox.Location = new Point(0, 0);
        checkBox.Checked = true;
        checkBox.Enabled = true;
    }

    /// <summary>
    /// Changing a caption changes the space reserved around the grid, so the layout is rebuilt
    /// before repainting.
    /// </summary>
    [Category("Matrix"), DefaultValue(""), Description("Caption above the column headers of the matrix.")]
    public string Header
    {
        get { return headerCaption; }
        set
        {
            if (headerCaption != value)
            {
                headerCaption = value;
                RebuildLayout();
                Invalidate();
            }
        }
    }
    /// <summary>
    /// Falls back to the control's Font while no caption font is set.
    /// </summary>
    [Description("Font for the Captions."), Category("Matrix")]
    public Font CaptionFont
    {
        get
        {
            if (captionFont != null)
                return captionFont;
            return Font;
        }
        set
        {
            if (captionFont != value)
            {
                captionFont = value;
                RebuildLayout();
                Invalidate();
            }
        }
    }
    /// <summary>
    /// Designer convention: the font is serialized only when set explicitly, and the reset makes it
    /// follow Font again.
    /// </summary>
    private bool ShouldSerializeCaptionFont()
    {
        return captionFont != null;
    }
    private void ResetCaptionFont()
    {
        CaptionFont = null;
    }

    [DefaultValue(""), Description("Caption left of the row headers of the matrix."), Category("Matrix")]
    public string Caption
    {
        get { return currentCaption; }
        set
        {
            if (currentCaption != value)
            {
                currentCaption = value;
                RebuildLayout();
                Invalidate();
            }
        }
    }

    /// <summary>
    /// Outer padding of each cell box; together with CellInnerBorder it sets the cell pitch
    /// iconSize + 2 * (CellInnerBorder + CellBorder), e.g. 13 + 2 * (3 + 2) = 23 pixels with the
    /// defaults.
    /// </summary>
    [Category("Matrix"), DefaultValue(2), Description("Gap between different cellsm, will not be marked.")]
    public int CellBorder
    {
        get { return border; }
        set
        {
            if (border != value)
            {
                border = value;
                RebuildLayout();
                Invalidate();
            }
        }
    }
    [Category("Matrix"), DefaultValue(3), Description("Gap between different cells, will be marked.")]
    public int CellInnerBorder
    {
        get { return innerBorder; }
        set
        {
            if (innerBorder != value)
            {
                innerBorder = value;
                RebuildLayout();
                Invalidate();
            }
        }
    }


    /// <summary>
    /// Replacing the array rebuilds the layout; Values is reshaped on its next read, which resets
    /// every link to false if the count changed.
    /// </summary>
    [DefaultValue(null), Category("Matrix"), Description("Entries for the top-row of the matrix.")]
    public object[] Columns
    {
        get
        {
            return columns;
        }
        set
        {
            if (columns != value)
            {
                columns = value;
                RebuildLayout();
            }
        }
    }


    /// <summary>
    /// Reads true only when IsDiagonal also holds; setting it runs EnforceIndirectness at once, so
    /// existing values are brought in line.
    /// </summary>
    [DefaultValue(true), Category("Matrix"), Description("If true and IsDiagonal is true too, indirect connections are enforced.")]
    public Boolean EnforceIndirectLinks
    {
        get { return IsDiagonal && keepIndirect; }
        set
        {
            if (keepIndirect != value)
            {
                keepIndirect = value;
                EnforceIndirectness();
            }
        }
    }
    [Category("Matrix"), DefaultValue(2), Description("Gap (pixels) between headers and captions.")]
    public int CaptionGap
    {
        get { return gap; }
        set
        {
            if (gap != value)
            {
                gap = value;
                RebuildLayout();
                Invalidate();
            }
        }
    }

    /// <summary>
    /// When both header arrays are non-empty it also needs them to be the same length, so a
    /// non-square matrix reports false whatever was set.
    /// </summary>
    [DefaultValue(true), Category("Matrix"), Description("If true, a diagonal matrix is enforced.")]
    public Boolean IsDiagonal
    {
        get
        {
            return (!KeepYourValidated || (rows.Length == columns.Length)) && enforceDiagonal;
        }
        set
        {
            if (enforceDiagonal != value)
            {
                enforceDiagonal = value;
                Invalidate();
            }
        }
    }

    /// <summary>
    /// Only the offset is recomputed, since label sizes and cell rectangles do not depend on
    /// alignment.
    /// </summary>
    [Category("Matrix"), Description("Location of the matrix within the Controls ClientRectangle."), DefaultValue(ContentAlignment.MiddleCenter)]
    public ContentAlignment Alignment
    {
        get
        {
            return alignment;
        }
        set
        {
            if (alignment != value)
            {
                alignment = value;
                SuspendLayout();
                UpdateMatrixSize();
                ResumeLayout();
                Invalidate();
            }
        }
    }


    /// <summary>
    /// The two exclusive modes cannot both be on: turning this one on clears ExclusiveRows, and the
    /// ExclusiveRows setter does the same in reverse.
    /// </summary>
    [Description("If true, exactly one checkbox per column must be checked."), Category("Matrix"), DefaultValue(false)]
    public Boolean ExclusiveColumns
    {
        get
        {
            return this.exclusiveColumns;
        }
        set
        {
            if (exclusiveColumns != value)
            {
                exclusiveColumns = value;
                exclusiveRows = exclusiveRows && !exclusiveColumns;
                Invalidate();
            }
        }
    }

    [Description("If true, exactly one checkbox per row must be checked."), Category("Matrix"), DefaultValue(false)]
    public Boolean ExclusiveRows
    {
        get
        {
            return exclusiveRows;
        }
        set
        {
            if (exclusiveRows != value)
            {
                exclusiveRows = value;
                exclusiveColumns = exclusiveColumns && !exclusiveRows;
                Invalidate();
            }
        }
    }

    /// <summary>
    /// Only later mouse handling and highlighting read this flag, so nothing is redrawn here.
    /// </summary>
    [Description("If true the user can toggle a complete row or column by clicking on the corresponding header."), DefaultValue(true), Category("Matrix")]
    public Boolean ToggleColumnsAndRows
    {
        get
        {
            return toggleRowsCols;
        }
        set
        {
            if (toggleRowsCols != value)
            {
                toggleRowsCols = value;
            }
        }
    }


    [Description("Entries for the left column of the matrix."), Category("Matrix"), DefaultValue(null)]
    public object[] Rows
    {
        get
        {
            return rows;
        }
        set
        {
            if (rows != value)
            {
                rows = value;
                RebuildLayout();
            }
        }
    }
    [Description("Describes link-status within the matrix.")]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<List<Boolean>> Values
    {
        get
        {
            // Whenever the stored list is missing, or its row count or first row's length differs
            // from Rows and Columns, a new all-false list is built and kept, so callers get a grid
            // that matches the headers.
            if ((values == null) || (values.Count != rows.Length) || (values[0].Count != columns.Length))
            {
                values = new List<List<bool>>();
                for (int i = 0; i < rows.Length; i++)
                {
                    values.Add(new List<Boolean>());
                    for (int j = 0; j < columns.Length; j++)
                        values[i].Add(false);
                }
            }

            return values;
        }
        set
        {
            if (values != value)
            {
                // Rejects any list whose shape differs from the headers, and any list while the
                // headers are unset, with ArgumentException.
                if (!KeepYourValidated || (value.Count != rows.Length) || (value[0].Count != columns.Length))
                    throw new ArgumentException("Values must be bool[Rows.Length,Columns.Length]!", "SynchronizationMatrix.Values");

                values = value;
                Invalidate();
            }
        }
    }
    [Description("Is raised, if the value of a cell was changed (by Mouse or by SetValue).")]
    [DefaultValue(null), Category("Matrix")]
    public event ProgressHandler ValueChanged
    {
        add
        {
            // Explicit delegate fields let the Raise methods test for subscribers before building
            // event arguments.
            valueChanged = (ProgressHandler)Delegate.Combine(valueChanged, value);
        }
        remove
        {
            valueChanged = (ProgressHandler)Delegate.Remove(valueChanged, value);
        }
    }

    /// <summary>
    /// A handler cancels the change by setting Selected on the ExtendedSliderState it receives; see
    /// RaiseValueChanging.
    /// </summary>
    [Description("Is raised, before the value of a cell is changed (by Mouse or by SetValue) and allows to cancel the change."), DefaultValue(null), Category("Matrix")]
    public event ItemHandler ValueChanging
    {
        add
        {
            valueChanging = (ItemHandler)Delegate.Combine(valueChanging, value);
        }
        remove
        {
            valueChanging = (ItemHandler)Delegate.Remove(valueChanging, value);
        }
    }

    [Description("Is raised, when the user clicks on a row header.")]
    [DefaultValue(null), Category("Matrix")]
    public event RangeHandler RowHeaderClicked
    {
        add
        {
            rowHeaderClicked = (RangeHandler)Delegate.Combine(rowHeaderClicked, value);
        }
        remove
        {
            rowHeaderClicked = (RangeHandler)Delegate.Remove(rowHeaderClicked, value);
        }
    }

    [Description("Is raised, when the user clicks on a column header."), Category("Matrix"), DefaultValue(null)]
    public event RangeHandler ColumnHeaderClicked
    {
        add
        {
            columnHeaderClicked = (RangeHandler)Delegate.Combine(columnHeaderClicked, value);
        }
        remove
        {
            columnHeaderClicked = (RangeHandler)Delegate.Remove(columnHeaderClicked, value);
        }
    }

    /// <summary>
    /// True when every cell equals b, skipping the diagonal while IsDiagonal holds; e.g.
    /// AllLinked(false) on a freshly shaped matrix is true.
    /// </summary>
    public bool AllLinked(bool b)
    {
        for (int i = 0; i < Rows.Length; i++)
            for (int j = 0; j < Columns.Length; j++)
                if (!IsDiagonal || (i != j))
                    if (Values[i][j] != b)
                        return false;

        return true;
    }

    /// <summary>
    /// Writes straight into Values, so no ValueChanging or ValueChanged events are raised and
    /// neither mirroring nor indirect links are applied.
    /// </summary>
    public void SetAllLinks(bool check)
    {
        for (int i = 0; i < Rows.Length; i++)
            for (int j = 0; j < Columns.Length; j++)
                if (!IsDiagonal || (i != j))
                    Values[i][j] = check;

        this.Invalidate();
    }

    /// <summary>
    /// Finds the headers with Array.IndexOf, i.e. by Equals; an unknown row or column is ignored.
    /// Writes directly, without events or repaint.
    /// </summary>
    public void SetLink(object row, object col, Boolean value)
    {
        int r = Array.IndexOf(Rows, row);
        int c = Array.IndexOf(Columns, col);
        if ((r >= 0) && (c >= 0))
            Values[r][c] = value;
    }

    /// <summary>
    /// Calls nest: events resume only after as many EndSuspend calls. While suspended,
    /// RaiseValueChanging returns false, so changes go through without a veto.
    /// </summary>
    public void BeginSuspend()
    {
        suppressionCounter++;
    }

    public void EndSuspend()
    {
        // Clamped so extra EndSuspend calls cannot drive the counter below zero, which would keep
        // events off.
        suppressionCounter = Math.Max(suppressionCounter - 1, 0);
    }

    Boolean NotSuppressed
    {
        get { return (suppressionCounter == 0); }
    }

    /// <summary>
    /// Inserts an all-false row at index row and shifts later headers down; e.g. inserting at 1
    /// into [A, B, C] gives [A, header, B, C]. The value list is changed in place, so its shape
    /// matches the new headers and Values keeps the existing links.
    /// </summary>
    public void InsertRow(int row, object header)
    {
        object[] o = new object[rows.Length + 1];
        o[row] = header;
        List<Boolean> b = new List<Boolean>();
        for (int i = 0; i < columns.Length; i++)
            b.Add(false);
        values.Insert(row, b);
        
        for (int i = 0; i < rows.Length; i++)
        {
            if (i < row)
                o[i] = Rows[i];
            else
                o[i + 1] = Rows[i];
        }

        rows = o;
        RebuildLayout();
    }

    /// <summary>
    /// Inserts a false entry at index col in every row and shifts later column headers right; as in
    /// InsertRow, the value list is edited in place so existing links survive.
    /// </summary>
    public void InsertColumn(int col, object header)
    {
        object[] o = new object[columns.Length + 1];
        o[col] = header;
        for (int i = 0; i < columns.Length; i++)
        {
            if (i < col)
                o[i] = Columns[i];
            else
                o[i + 1] = Columns[i];
        }

        for (int i = 0; i < rows.Length; i++)
            values[i].Insert(col, false);

        columns = o;
        RebuildLayout();
    }

    /// <summary>
    /// Each change happens only if the cell differs from b and no ValueChanging handler vetoes it,
    /// and raises its own ValueChanged. The order is the cell itself, then its mirror [c][r] when
    /// IsDiagonal, then indirectly linked cells when EnforceIndirectLinks holds, then one repaint.
    /// </summary>
    public void SetCellValue(int r, int c, Boolean b)
    {
        if ((Values[r][c] != b) &&
            !RaiseValueChanging(r, c, b))
        {
            values[r][c] = b;
            RaiseValueChanged(r, c, b);
        }

        if (IsDiagonal)
        {
            //symmetry
            if ((values[c][r] != b) && !RaiseValueChanging(r, c, b))
            {
                values[c][r] = b;
                RaiseValueChanged(c, r, b);
            }
        }

        // When setting, every returned cell is set; when clearing, only cells in row r and their
        // mirrors are cleared, which detaches r from its group without unlinking the other members
        // from each other.
        if (EnforceIndirectLinks)
        {
            List<CellPair> indirect = GetIndirectlyLinked(r, c, b);
            foreach (CellPair sc in indirect)
            {
                if (b)
                {
                    if ((values[sc.row][sc.col] != b) && !RaiseValueChanging(sc.row, sc.col, b))
                    {
                        values[sc.row][sc.col] = b;
                        RaiseValueChanged(sc.row, sc.col, b);
                    }
                }
                else if (sc.row == r)
                {
                    if ((values[sc.row][sc.col] != b) && !RaiseValueChanging(sc.row, sc.col, b))
                    {
                        values[sc.row][sc.col] = b;
                        RaiseValueChanged(sc.row, sc.col, b);
                    }

                    if ((values[sc.col][sc.row] != b) && !RaiseValueChanging(sc.col, sc.row, b))
                    {
                        values[sc.col][sc.row] = b;
                        RaiseValueChanged(sc.col, sc.row, b);
                    }
                }
            }
        }

        Invalidate();
    }

    public bool GetCellValue(int r, int c)
    {
        return Values[r][c];
    }

    public bool GetValue(object row, object col)
    {
        int r = Array.IndexOf(Rows, row);
        int c = Array.IndexOf(Columns, col);
        return (r >= 0) && (c >= 0) && Values[r][c];
    }

    /// <summary>
    /// Fills a box around a cell's icon, grown by CellInnerBorder on each side, and outlines it in
    /// black; locs is relative, so the scroll and alignment offsets are added.
    /// </summary>
    void DrawHighlightRectangle(Graphics g, int r, int c)
    {
        using (Brush b = new SolidBrush(SystemColors.Info))
        {
            Rectangle us = locs[r, c];
            Point p = us.Location;
            us.Location = new Point(p.X + OffsetX - CellInnerBorder, us.Location.Y + OffsetY - CellInnerBorder);
            us.Size = new Size(iconSize + 2 * CellInnerBorder - 1, iconSize + 2 * CellInnerBorder - 1);
            g.FillRectangle(b, us);
            g.DrawRectangle(Pens.Black, us);
        }
    }

    /// <summary>
    /// Walks each pair above the diagonal and copies its value into the cells GetIndirectlyLinked
    /// reports for it, writing directly without events or repaint. Does nothing unless
    /// EnforceIndirectLinks holds.
    /// </summary>
    void EnforceIndirectness()
    {
        if (EnforceIndirectLinks)
        {
            for (int i = 0; i < Rows.Length; i++)
                for (int j = i + 1; j < Columns.Length; j++)
                {
                    List<CellPair> n = GetIndirectlyLinked(i, j, values[i][j]);
                    for (int c = 0; c < n.Count; c++)
                        values[n[c].row][n[c].col] = values[i][j];
                }
        }
    }

    /// <summary>
    /// Builds a group of indices: r, c, each i linked in row r, and otherwise each i linked in
    /// column c. Returns each ordered pair of distinct members other than (r, c) whose value is not
    /// yet b; when clearing, only pairs with row or column r. Example: with [0][2] set, setting
    /// (0,1) gives group {0,1,2} and returns still-clear pairs such as (1,2) and (2,1), so 0, 1 and
    /// 2 end up all linked.
    /// </summary>
    List<CellPair> GetIndirectlyLinked(int r, int c, Boolean b)
    {
        List<CellPair> l = new List<CellPair>();
        if (EnforceIndirectLinks)
        {
            List<int> links = new List<int>();
            links.Add(r);
            links.Add(c);
            // i runs over the column count but also serves as a row index, which relies on the
            // square shape that EnforceIndirectLinks implies through IsDiagonal.
            for (int i = 0; i < Columns.Length; i++)
            {
                if ((i != r) && values[r][i])
                {
                    if (!links.Contains(i))
                        links.Add(i);
                }
                else if (i != c && values[i][c] && !links.Contains(i))
                    links.Add(i);
            }

            foreach (int row in links)
                foreach (int col in links)
                    if ((row != col) && ((row != r) || (col != c)) && (values[row][col] != b))
                        if (b || (row == r) || (col == r))
                            l.Add(new CellPair(row, col));
        }

        return l;
    }

    /// <summary>
    /// Draws the hover band: with row, a strip from the left edge to the cell; with col, a strip
    /// from the top edge to the cell; both together form an L shape outlined as one polygon. rs
    /// holds x positions and cs y positions: index 0 is the control edge, 1 and 2 the start and end
    /// of the cell's inner box.
    /// </summary>
    void DrawHighlightSurroundings(Graphics g, int r, int c, Boolean row, Boolean col)
    {
        using (Brush fb = new SolidBrush(SystemColors.Info))
        {
            int[] rs = new int[3];
            int[] cs = new int[3];
            rs[0] = 0;
            rs[1] = captionWidth + c * iconBoxSize + border;
            rs[2] = rs[1] + iconSize + 2 * CellInnerBorder - 1;
            cs[0] = 0;
            cs[1] = captionHeight + r * iconBoxSize + border;
            cs[2] = cs[1] + iconSize + 2 * CellInnerBorder - 1;
            // An index of -1 marks a highlight of a header only; its band is widened by 5 pixels.
            if (c == -1)
                rs[2] += 5;
            if (r == -1)
                cs[2] += 5;

            // Same label and caption allowances as in RebuildLayout, plus scroll and alignment
            // offsets, so the band lines up with the icons placed from locs.
            int capSize = captionSizeInChar.Width > 0 ? captionSizeInChar.Width + gap : 0;
            int headSize = headerSizeInChar.Height > 0 ? headerSizeInChar.Height + gap : 0;
            for (int i = 0; i < 3; ++i)
            {
                rs[i] += offset.X + this.AutoScrollPosition.X + capSize;
                cs[i] += offset.Y + this.AutoScrollPosition.Y + headSize;
            }

            if (row)
                g.FillRectangle(fb, rs[0], cs[1], rs[2] - rs[0], cs[2] - cs[1]);
            if (col)
                g.FillRectangle(fb, rs[1], cs[0], rs[2] - rs[1], cs[2] - cs[0]);

            if (row && col)
            {
                g.DrawLine(Pens.Black, rs[0], cs[1], rs[0], cs[2]);
                g.DrawLine(Pens.Black, rs[0], cs[2], rs[2], cs[2]);
                g.DrawLine(Pens.Black, rs[2], cs[2], rs[2], cs[0]);
                g.DrawLine(Pens.Black, rs[2], cs[0], rs[1], cs[0]);
                g.DrawLine(Pens.Black, rs[1], cs[0], rs[1], cs[1]);
                g.DrawLine(Pens.Black, rs[1], cs[1], rs[0], cs[1]);
            }
            else if (row)
            {
                g.DrawLine(Pens.Black, rs[0], cs[1], rs[2], cs[1]);
                g.DrawLine(Pens.Black, rs[2], cs[1], rs[2], cs[2]);
                g.DrawLine(Pens.Black, rs[2], cs[2], rs[0], cs[2]);
                g.DrawLine(Pens.Black, rs[0], cs[2], rs[0], cs[1]);
            }
            else if (col)
            {
                g.DrawLine(Pens.Black, rs[1], cs[0], rs[1], cs[2]);
                g.DrawLine(Pens.Black, rs[1], cs[2], rs[2], cs[2]);
                g.DrawLine(Pens.Black, rs[2], cs[2], rs[2], cs[0]);
                g.DrawLine(Pens.Black, rs[2], cs[0], rs[1], cs[0]);
            }
        }
    }

    /// <summary>
    /// True once all three captured icons exist; until then OnPaint keeps driving
    /// TryDrawHeaderSize.
    /// </summary>
    [Browsable(false)]
    private static Boolean DrawableOK { get { return (filledIcon != null) && (showIcon != null) && (checkedIcon != null); } }

    /// <summary>
    /// Captures the cell icons from the screen over three paint cycles. Each step changes the
    /// CheckBox to set up the next: checked gives filledIcon, then unchecked gives checkedIcon,
    /// then indeterminate and disabled gives showIcon, after which the CheckBox is hidden.
    /// </summary>
    void TryDrawHeaderSize()
    {
        if (Visible && gotIconSize)
        {
            Point p = PointToScreen(new Point(0, 0));
            if (filledIcon == null)
            {
                gotIconSize = false;
                // The icon size is measured along row y = 5 of a 40×40 capture, against the
                // bottom-right pixel taken as background; a brightness difference over 0.2 counts
                // as icon. Scanning inward from both sides gives the first and last icon columns,
                // e.g. st = 1 and en = 13 yield iconSize = 13.
                int testSize = 40;
                Bitmap tc = new Bitmap(testSize, testSize);
                Graphics tcg = Graphics.FromImage(tc);
                tcg.CopyFromScreen(p.X, p.Y, 0, 0, new Size(testSize, testSize));
                Color testCorner = tc.GetPixel(testSize - 1, testSize - 1);
                float back = testCorner.GetBrightness();
                iconSize = 10;
                int st = 0, en = 10;
                for (int i = testSize - 1; i >= 10; i--)
                {
                    Color around = tc.GetPixel(i, 5);
                    float c = around.GetBrightness();
                    if (Math.Abs(c - back) > 0.2f)
                    {
                        en = i;
                        break;
                    }
                }
                for (int i = 0; i < en; i++)
                {
                    float c = tc.GetPixel(i, 5).GetBrightness();
                    if (Math.Abs(c - back) > 0.2f)
                    {
                        st = i;
                        break;
                    }
                }

                iconSize = en - st + 1;

                filledIcon = new Bitmap(iconSize, iconSize);
                Graphics w = Graphics.FromImage(filledIcon);
                // Shifting the capture by -st crops the bitmap to start at the first differing
                // column; the same offset is used for the vertical axis.
                w.DrawImageUnscaled(tc, -st, -st, iconSize, iconSize);
                // Changing the check state repaints the CheckBox, which sets gotIconSize again and
                // lets the next OnPaint take the next capture.
                checkBox.Checked = false;
            }
            else if (checkedIcon == null)
            {
                gotIconSize = false;
                checkedIcon = new Bitmap(iconSize, iconSize);
                Graphics g = Graphics.FromImage(checkedIcon);
                g.CopyFromScreen(p.X, p.Y, 0, 0, new Size(iconSize, iconSize));
                checkBox.CheckState = CheckState.Indeterminate;
                checkBox.Enabled = false;
            }
            else if (showIcon == null)
            {
                showIcon = new Bitmap(iconSize, iconSize);
                Graphics g = Graphics.FromImage(showIcon);
                g.CopyFromScreen(p.X, p.Y, 0, 0, new Size(iconSize, iconSize));
                checkBox.Visible = false;
            }
        }
    }

    /// <summary>
    /// Does nothing until both header arrays are non-empty. Re-adds the CheckBox after clearing
    /// child controls, measures label and caption sizes, centers each cell's icon in its box, sets
    /// the scroll area to the full matrix size and recomputes the offset.
    /// </summary>
    public void RebuildLayout()
    {
        if ((rows != null) && (columns != null) && (rows.Length > 0) && (columns.Length > 0))
        {
            SuspendLayout();
            Controls.Clear();
            Controls.Add(checkBox);

            captionWidth = -1;
            for (int j = 0; j < rows.Length; j++)
                captionWidth = Math.Max(captionWidth, Static.MeasureWidth(rows[j].ToString(), this.Font));
            captionHeight = -1;
            for (int i = 0; i < columns.Length; i++)
                captionHeight = Math.Max(captionHeight, Static.MeasureWidth(columns[i].ToString(), this.Font));
            captionWidth += 5;
            captionHeight += 5;

            Size h = Caption == "" ? Size.Empty : Static.MeasureTextSize(Caption, CaptionFont);
            captionSizeInChar = new Size(h.Height, h.Width);
            headerSizeInChar = Header == "" ? Size.Empty : Static.MeasureTextSize(Header, CaptionFont);

            locs = new Rectangle[Rows.Length, Columns.Length];

            int offx = captionWidth;
            if (captionSizeInChar.Width > 0)
                offx += captionSizeInChar.Width + gap;
            int offy = captionHeight;
            if (headerSizeInChar.Height > 0)
                offy += headerSizeInChar.Height + gap;
            for (int r = 0; r < Rows.Length; r++)
                for (int c = 0; c < Columns.Length; c++)
                {
                    // With the defaults the box is 23 pixels and the icon 13, so each icon starts
                    // (23 - 13) / 2 = 5 pixels into its box; e.g. column 2 starts at offx + 46 +
                    // 5.
                    locs[r, c].Location = new Point(
                        offx + (c * iconBoxSize) + ((iconBoxSize - iconSize) / 2),
                        offy + (r * iconBoxSize) + ((iconBoxSize - iconSize) / 2));
                    locs[r, c].Size = new Size(iconSize, iconSize);
                }

            // The scroll area also covers a Header wider than the grid or a Caption taller than
            // it.
            AutoScrollMinSize = new Size(
                offx + Math.Max(columns.Length * iconBoxSize, headerSizeInChar.Width),
                offy + Math.Max(rows.Length * iconBoxSize, captionSizeInChar.Height));
            UpdateMatrixSize();
            ResumeLayout();
            Invalidate();
        }
    }

    /// <summary>
    /// Stores the hover position and shows the hand cursor where a click would act: a clear cell,
    /// any cell outside the exclusive modes, any header while toggling is on, or a header with a
    /// click subscriber. Repaints every time so the highlights follow the mouse.
    /// </summary>
    void UpdateHighlighting(int r, int c)
    {
        hoverRow = r;
        hoverCol = c;
        if ((hoverRow >= 0) && (hoverCol >= 0) &&
            (!GetCellValue(hoverRow, hoverCol) || (!exclusiveRows && !exclusiveColumns)))
        {
            Cursor = Cursors.Hand;
        }
        else if (ToggleColumnsAndRows && ((hoverRow >= 0) || (hoverCol >= 0)))
        {
            Cursor = Cursors.Hand;
        }
        else if ((rowHeaderClicked != null) && (hoverRow >= 0) && (hoverCol < 0))
        {
            Cursor = Cursors.Hand;
        }
        else if ((columnHeaderClicked != null) && (hoverCol >= 0) && (hoverRow < 0))
        {
            Cursor = Cursors.Hand;
        }
        else
            Cursor = Cursors.Default;

        Invalidate();
    }

    /// <summary>
    /// Maps a client point to {row, col} for a cell icon, {row, -1} for a row header, {-1, col} for
    /// a column header, or null. ptrow is the x distance and ptcol the y distance from the grid's
    /// top-left corner, after removing scroll, alignment offset and label bands.
    /// </summary>
    int[] TestPointCoordinates(int x, int y)
    {
        if (!KeepYourValidated)
            return null;

        int capTxtSize = captionSizeInChar.Width > 0 ? captionSizeInChar.Width + gap : 0;
        int headSize = headerSizeInChar.Height > 0 ? headerSizeInChar.Height + gap : 0;

        int ptrow = x - OffsetX - captionWidth - capTxtSize;
        int ptcol = y - OffsetY - captionHeight - headSize;
        if ((ptrow >= 0) && (ptrow < (columns.Length * iconBoxSize)) &&
            (ptcol >= 0) && (ptcol <= (rows.Length * iconBoxSize)))
        {
            // Example with 23-pixel boxes: ptrow = 50 gives column 2; the point then counts only
            // if it lies inside that cell's icon rectangle, not in its padding. Diagonal cells are
            // never hits while IsDiagonal holds.
            int c = (int)Math.Floor(ptrow / (double)iconBoxSize);
            int r = (int)Math.Floor(ptcol / (double)iconBoxSize);
            if (!IsDiagonal || (c != r))
            {
                if ((c >= 0) && (r >= 0) && (c < columns.Length) && (r < rows.Length) &&
                    locs[r, c].Contains(ptrow + captionWidth + capTxtSize, ptcol + captionHeight + headSize))
                    return new int[] { r, c };
            }
        }
        // Row headers: x must lie in the label band left of the grid, and y within iconSize +
        // CellInnerBorder of the row center; e.g. ptcol = 50 gives row 2, center round(2.5 * 23) =
        // 58, accepting 42 to 74.
        if (ToggleColumnsAndRows || (rowHeaderClicked != null))
        {
            if ((ptrow <= 0) && (ptrow >= -captionWidth - capTxtSize))
            {
                int r = (int)Math.Floor(ptcol / (double)iconBoxSize);
                int py = (int)Math.Round((r + 0.5) * iconBoxSize);
                if ((ptcol >= (py - iconSize - CellInnerBorder)) && (ptcol <= (py + iconSize + CellInnerBorder)) &&
                    (r >= 0) && (r < Rows.Length))
                    return new int[] { r, -1 };
            }
        }

        // The same test, turned by a right angle, for column headers above the grid.
        if (ToggleColumnsAndRows || (columnHeaderClicked != null))
        {
            if ((ptcol <= 0) && (ptcol >= -captionHeight - headSize))
            {
                int c = (int)Math.Floor((double)ptrow / (double)iconBoxSize);
                int px = (int)Math.Round((c + 0.5) * iconBoxSize);
                if ((ptrow >= (px - iconSize - CellInnerBorder)) && (ptrow <= (px + iconSize + CellInnerBorder)) &&
                    (c >= 0) && (c < Columns.Length))
                    return new int[] { -1, c };
            }
        }

        return null;
    }

    void RaiseValueChanged(int r, int c, Boolean b)
    {
        if (NotSuppressed && (valueChanged != null))
            valueChanged(this, new SliderState(r, c, b));
    }

    /// <summary>
    /// Returns true when a handler vetoes the change by setting Selected; with no subscribers or
    /// while suspended it returns false, so callers go ahead.
    /// </summary>
    Boolean RaiseValueChanging(int r, int c, Boolean b)
    {
        if (NotSuppressed && (valueChanging != null))
        {
            ExtendedSliderState e = new ExtendedSliderState(r, c, b);
            valueChanging(this, e);
            return e.Selected;
        }

        return false;
    }

    /// <summary>
    /// Header events carry the mouse arguments, the index and the header object itself.
    /// </summary>
    void RaiseRowHeaderClicked(System.Windows.Forms.MouseEventArgs mea, int row)
    {
        if (NotSuppressed && (rowHeaderClicked != null))
            rowHeaderClicked(this, new MouseEventInfo(mea, row, rows[row]));
    }

    void RaiseColumnHeaderClicked(System.Windows.Forms.MouseEventArgs mea, int col)
    {
        if (NotSuppressed && (columnHeaderClicked != null))
            columnHeaderClicked(this, new MouseEventInfo(mea, col, columns[col]));
    }

    private int OffsetX
    {
        // AutoScrollPosition is zero or negative when scrolled, so adding it moves the content up
        // and left.
        get { return offset.X + AutoScrollPosition.X; }
    }

    private int OffsetY
    {
        get { return offset.Y + AutoScrollPosition.Y; }
    }

    /// <summary>
    /// Diagonal cells of a diagonal matrix show showIcon; otherwise filledIcon for set cells and
    /// checkedIcon for clear ones. An exception while reading Values falls back to checkedIcon.
    /// Returns null while the icons are not captured yet.
    /// </summary>
    Bitmap GetIconFor(int r, int c)
    {
        if (IsDiagonal && (r == c))
            return showIcon;

        try
        {
            if (Values[r][c])
                return filledIcon;
            else
                return checkedIcon;
        }
        catch
        {
            return checkedIcon;
        }
    }

    /// <summary>
    /// True only when both header arrays are non-null and non-empty; guards layout, hit testing,
    /// painting and the Values setter.
    /// </summary>
    Boolean KeepYourValidated { get { return rows != null && columns != null && rows.Length > 0 && columns.Length > 0; } }

    /// <summary>
    /// Places the matrix block according to Alignment, then clamps to zero so an oversized matrix
    /// starts at the top-left and is reached by scrolling; e.g. Width 444 and a block 300 wide,
    /// centered, give X = 72.
    /// </summary>
    void UpdateMatrixSize()
    {
        if (KeepYourValidated)
        {
            int capSize = captionWidth;
            if (captionSizeInChar.Width > 0)
                capSize += captionSizeInChar.Width + gap;
            int headSize = captionHeight;
            if (headerSizeInChar.Height > 0)
                headSize += headerSizeInChar.Height + gap;

            int mWidth = capSize + Math.Max(columns.Length * iconBoxSize, headerSizeInChar.Width);
            int mHeight = headSize + Math.Max(rows.Length * iconBoxSize, captionSizeInChar.Height);

            switch (alignment)
            {
                case ContentAlignment.BottomCenter:
                    offset = new Point((this.Width - mWidth) / 2, this.Height - mHeight);
                    break;
                case ContentAlignment.BottomLeft:
                    offset = new Point(0, this.Height - mHeight);
                    break;
                case ContentAlignment.BottomRight:
                    offset = new Point(this.Width - mWidth, this.Height - mHeight);
                    break;
                case ContentAlignment.MiddleCenter:
                    offset = new Point((this.Width - mWidth) / 2, (this.Height - mHeight) / 2);
                    break;
                case ContentAlignment.MiddleLeft:
                    offset = new Point(0, (this.Height - mHeight) / 2);
                    break;
                case ContentAlignment.MiddleRight:
                    offset = new Point(this.Width - mWidth, (this.Height - mHeight) / 2);
                    break;
                case ContentAlignment.TopCenter:
                    offset = new Point((this.Width - mWidth) / 2, 0);
                    break;
                case ContentAlignment.TopLeft:
                    offset = new Point(0, 0);
                    break;
                case ContentAlignment.TopRight:
                    offset = new Point(this.Width - mWidth, 0);
                    break;
            }

            offset = new Point(Math.Max(0, offset.X), Math.Max(0, offset.Y));
        }
    }

    [Browsable(false)]
    private int iconBoxSize
    {
        // Pitch between neighboring cells, used for layout, hit testing and label placement.
        get { return iconSize + 2 * (innerBorder + border); }
    }

    /// <summary>
    /// Each paint of the CheckBox means its current look is on screen; the invalidate makes OnPaint
    /// run the next capture step.
    /// </summary>
    private void OnCheckBoxPaint(object sender, PaintEventArgs e)
    {
        gotIconSize = true;
        Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        // Clears the hover state so the highlights disappear.
        UpdateHighlighting(-1, -1);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        int[] rc = TestPointCoordinates(e.X, e.Y);
        if (rc != null)
            UpdateHighlighting(rc[0], rc[1]);
        else
            UpdateHighlighting(-1, -1);
    }

    /// <summary>
    /// Header hits first raise the header click event for any button. Then, for left or right
    /// buttons, exclusive modes react only to a left click on a clear cell, while the non-exclusive
    /// mode toggles a cell on left click and fills or clears whole rows and columns from their
    /// headers.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e)
    {
        base.OnMouseClick(e);
        int[] rc = TestPointCoordinates(e.X, e.Y);
        if ((rc != null) && ((rc[0] < 0) || (rc[1] < 0)))
        {
            if (rc[0] < 0)
                RaiseColumnHeaderClicked(e, rc[1]);
            else
                RaiseRowHeaderClicked(e, rc[0]);
        }
        if (rc != null && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
        {
            if (ExclusiveColumns || ExclusiveRows)
            {
                // Unless vetoed, clears the whole row (ExclusiveRows) or column and sets the
                // clicked cell, raising one ValueChanged for that cell only; the cleared cells
                // raise no events, and neither mirroring nor indirect links apply. Header clicks
                // change nothing in this mode.
                if ((rc[0] >= 0) && (rc[1] >= 0) && e.Button == MouseButtons.Left && !GetCellValue(rc[0], rc[1]) && !RaiseValueChanging(rc[0], rc[1], true))
                {
                    if (ExclusiveRows)
                    {
                        for (int col = 0; col < columns.Length; col++)
                            values[rc[0]][col] = false;
                    }
                    else
                    {
                        for (int row = 0; row < rows.Length; row++)
                            values[row][rc[1]] = false;
                    }

                    values[rc[0]][rc[1]] = true;
                    RaiseValueChanged(rc[0], rc[1], true);
                }
            }
            else
            {
                if ((rc[0] >= 0) && (rc[1] >= 0))
                {
                    if (e.Button == MouseButtons.Left){
                        SetCellValue(rc[0], rc[1], !GetCellValue(rc[0], rc[1]));
                    }
                }
                else
                {
                    if (rc[0] >= 0)
                    {
                        // Right click clears the row; left click sets every cell unless all are
                        // set already, in which case it clears them. Each cell goes through
                        // SetCellValue, so vetoes, mirroring and indirect links apply cell by
                        // cell.
                        Boolean next = true;
                        if (e.Button == MouseButtons.Right)
                            next = false;
                        else if (e.Button == MouseButtons.Left)
                        {
                            int sum = 0;
                            for (int c = 0; c < Columns.Length; c++)
                                if (values[rc[0]][c])
                                    sum++;
                            next = (sum != Columns.Length);
                        }

                        for (int c = 0; c < Columns.Length; c++)
                            SetCellValue(rc[0], c, next);
                    }
                    else if (rc[1] >= 0)
                    {
                        Boolean next = true;
                        if (e.Button == MouseButtons.Right)
                            next = false;
                        else if (e.Button == MouseButtons.Left)
                        {
                            // Counting +1 for set and -1 for clear reaches Rows.Length only when
                            // every cell is set; e.g. 3 rows all set give 3 and clear the column,
                            // while 2 of 3 set give 1 and set it.
                            int sum = 0;
                            for (int r = 0; r < Rows.Length; r++)
                                sum += (values[r][rc[1]] ? 1 : -1);
                            next = (sum != Rows.Length);
                        }

                        for (int r = 0; r < Rows.Length; r++)
                            SetCellValue(r, rc[1], next);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Until all icons exist, highlighting is skipped and each paint advances the capture sequence;
    /// missing icons are skipped and labels are still drawn. Afterwards it draws highlights first,
    /// then icons, then labels on top.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pea)
    {
        base.OnPaint(pea);
        if (DrawableOK)
            checkBox.Visible = false;
        if (!DrawableOK)
            TryDrawHeaderSize();
        else if (KeepYourValidated)
        {
            pea.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            using (Brush BackgroundHint = new SolidBrush(SystemColors.Info))
            {
                if (DesignMode)
                {
                    // In design mode a hover at row 3, column 2 is faked so the highlighting can
                    // be previewed.
                    if ((rows.Length > 3) && (columns.Length > 2)) { hoverRow = 3; hoverCol = 2; }
                }
                if ((hoverRow >= 0) && (hoverCol >= 0))
                {
                    DrawHighlightSurroundings(pea.Graphics, hoverRow, hoverCol, true, true);
                    if (EnforceIndirectLinks)
                    {
                        // Marks the cells a click would change by asking for links with the
                        // toggled value; cells already inside the hover band, in the same row left
                        // of the cell or the same column above it, are skipped.
                        List<CellPair> l = GetIndirectlyLinked(hoverRow, hoverCol, !GetCellValue(hoverRow, hoverCol));
                        for (int i = 0; i < l.Count; i++)
                        {
                            Boolean row = (l[i].row == hoverRow) && (l[i].col <= hoverCol);
                            Boolean col = (l[i].col == hoverCol) && (l[i].row <= hoverRow);
                            if (!row && !col)
                                DrawHighlightRectangle(pea.Graphics, l[i].row, l[i].col);
                        }
                    }
                    else if (IsDiagonal && (hoverRow != hoverCol))
                    {
                        // Without indirect links, a click also changes the mirror cell, so that
                        // cell is marked.
                        DrawHighlightRectangle(pea.Graphics, hoverCol, hoverRow);
                    }
                }
                else if (hoverRow >= 0)
                {
                    // With toggling, the band runs through the last column so the whole row is
                    // marked; otherwise only the header is marked.
                    if (ToggleColumnsAndRows)
                        DrawHighlightSurroundings(pea.Graphics, hoverRow, Columns.Length - 1, true, false);
                    else if (rowHeaderClicked != null)
                        DrawHighlightSurroundings(pea.Graphics, hoverRow, -1, true, false);
                    // On a diagonal matrix a row click also changes the mirrored cells in column
                    // hoverRow, so those are marked.
                    if (IsDiagonal)
                    {
                        for (int i = 0; i < Rows.Length; i++)
                            if (i != hoverRow)
                                DrawHighlightRectangle(pea.Graphics, i, hoverRow);
                    }
                }
                else if (hoverCol >= 0)
                {
                    if (ToggleColumnsAndRows)
                        DrawHighlightSurroundings(pea.Graphics, Rows.Length - 1, hoverCol, false, true);
                    else if (columnHeaderClicked != null)
                        DrawHighlightSurroundings(pea.Graphics, -1, hoverCol, false, true);
                    if (IsDiagonal)
                    {
                        for (int i = 0; i < Columns.Length; i++)
                            if (i != hoverCol)
                                DrawHighlightRectangle(pea.Graphics, hoverCol, i);
                    }
                }
            }
        }
        if ((rows != null) && (columns != null))
        {
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < columns.Length; c++)
                {
                    // Cells whose icon is not captured yet are skipped.
                    Bitmap icon = GetIconFor(r, c);
                    if (icon != null)
                        pea.Graphics.DrawImageUnscaled(icon, locs[r, c].X + OffsetX, locs[r, c].Y + OffsetY);
                }

            using (Brush b = new SolidBrush(ForeColor))
            {
                int capSize = captionSizeInChar.Width > 0 ? captionSizeInChar.Width + gap : 0;
                int headSize = headerSizeInChar.Height > 0 ? headerSizeInChar.Height + gap : 0;

                for (int row = 0; row < rows.Length; row++)
                {
                    pea.Graphics.ResetTransform();
                    // Each row label is drawn with its origin at the grid's left edge and the
                    // row's vertical center, using Static.FarCenterFormat.
                    pea.Graphics.TranslateTransform(captionWidth + capSize + OffsetX, (int)Math.Round(captionHeight + headSize + OffsetY + ((row + 0.5) * iconBoxSize)));
                    pea.Graphics.DrawString(rows[row].ToString(), this.Font, b, 0, 0, Static.FarCenterFormat);
                }
                for (int col = 0; col < columns.Length; col++)
                {
                    pea.Graphics.ResetTransform();
                    pea.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // Column labels are rotated by 270 degrees about the column's center at the
                    // grid's top edge, so they run upward.
                    pea.Graphics.TranslateTransform((int)Math.Round(captionWidth + capSize + OffsetX + (col + 0.5) * iconBoxSize), captionHeight + headSize + OffsetY);
                    pea.Graphics.RotateTransform(270);
                    pea.Graphics.DrawString(columns[col].ToString(), this.Font, b, 0, 0, Static.NearCenterFormat);
                }
                pea.Graphics.ResetTransform();
                pea.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // Header is drawn at the top of the block above the column labels; Caption is then
                // rotated and drawn along the left side with its origin at the grid's top edge.
                pea.Graphics.TranslateTransform((int)Math.Round((double)0+captionWidth + capSize + OffsetX), (int)OffsetY);
                pea.Graphics.DrawString(Header, CaptionFont, b, 0, 0, Static.NearNearFormat);
                pea.Graphics.ResetTransform();
                pea.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                pea.Graphics.TranslateTransform(OffsetX,
                    OffsetY + headSize + captionHeight);
                pea.Graphics.RotateTransform(270);
                pea.Graphics.DrawString(Caption, CaptionFont, b, 0, 0, Static.FarNearFormat);
            }
        }
    }

    protected override void OnResize(EventArgs e)
    {
        // Keeps the alignment offset in step with the new client size.
        base.OnResize(e);
        SuspendLayout();
        UpdateMatrixSize();
        ResumeLayout();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-style setup; the CheckBox's Paint event feeds the icon capture through
    /// OnCheckBoxPaint.
    /// </summary>
    private void InitializeComponent()
    {
        this.checkBox = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
        this.checkBox.Location = new System.Drawing.Point(0, 0);
        this.checkBox.Name = "checkBox";
        this.checkBox.Size = new System.Drawing.Size(14, 14);
        this.checkBox.TabIndex = 0;
        this.checkBox.UseVisualStyleBackColor = true;
        this.checkBox.Paint += new System.Windows.Forms.PaintEventHandler(this.OnCheckBoxPaint);
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.Controls.Add(this.checkBox);
        this.Name = "SynchronizationMatrix";
        this.Size = new System.Drawing.Size(444, 329);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Row and column index pair returned by GetIndirectlyLinked.
    /// </summary>
    private class CellPair
    {
        internal int row;
        internal int col;

        internal CellPair(int row, int col)
        {
            this.row = row;
            this.col = col;
        }
    }
}
