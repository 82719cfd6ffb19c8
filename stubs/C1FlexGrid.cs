// Stand-in for the commercial grid library C1.Win.C1FlexGrid, which no package registry here serves.
// A small working grid with only what the screens and their framework call: fixed (caption) rows and
// columns, columns by name, a current cell, named cell styles, and typing into a cell with an editor.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowMergingEnum { None, Spill }

    public enum AllowSortingEnum { None }

    public enum KeyActionEnum { None, MoveDown }

    /// <summary>Named cell styles written as "Name{Property:Value;...}", separated by tabs.</summary>
    public class CellStyleCollection
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public CellStyleCollection(string definition)
        {
            foreach (Match style in Regex.Matches(definition, @"(\w+)\{([^}]*)\}"))
                foreach (Match property in Regex.Matches(style.Groups[2].Value, @"(\w+):([^;]*)"))
                    properties[style.Groups[1].Value + "." + property.Groups[1].Value] = property.Groups[2].Value;
        }

        public Color GetColor(string style, string property, Color fallback)
        {
            string value;
            return properties.TryGetValue(style + "." + property, out value) ? Color.FromName(value) : fallback;
        }
    }

    public class Column
    {
        public string Name { get; set; } = "";
        public int Width { get; set; }
        public bool AllowEditing { get; set; } = true;
    }

    public class ColumnCollection
    {
        private readonly List<Column> columns = new List<Column>();

        public int Fixed { get; set; } = 1;

        public int Count
        {
            get { return columns.Count; }
            set
            {
                if (value < columns.Count) columns.RemoveRange(value, columns.Count - value);
                while (columns.Count < value) columns.Add(new Column { Width = columns.Count < Fixed ? 20 : 75 });
            }
        }

        public Column this[int index] { get { return columns[index]; } }

        public int IndexOf(string name) { return columns.FindIndex(column => column.Name == name); }
    }

    public class RowCollection
    {
        private readonly Control owner;
        internal readonly List<object[]> Cells = new List<object[]>();

        internal RowCollection(Control owner) { this.owner = owner; }

        public int Fixed { get; set; } = 1;

        public int DefaultSize { get; set; } = 21;

        public int Count
        {
            get { return Cells.Count; }
            set
            {
                if (value < Cells.Count) Cells.RemoveRange(value, Cells.Count - value);
                while (Cells.Count < value) Cells.Add(new object[0]);
                owner.Invalidate();
            }
        }

        public void Remove(int index)
        {
            Cells.RemoveAt(index);
            owner.Invalidate();
        }
    }

    public class C1FlexGrid : Control, ISupportInitialize
    {
        private readonly TextBox editor = new TextBox { BorderStyle = BorderStyle.None, Visible = false };
        private int row = 1, col = 1;

        public C1FlexGrid()
        {
            Rows = new RowCollection(this);
            Cols = new ColumnCollection();
            // A new grid here has one fixed row and no columns at all, unlike the library's grid,
            // which starts with 50 rows and 10 columns, one of each fixed.
            Rows.Count = Rows.Fixed;
            Styles = new CellStyleCollection("");
            KeyActionEnter = KeyActionEnum.MoveDown;
            BackColor = SystemColors.Window;
            DoubleBuffered = true;
            Controls.Add(editor);
        }

        public RowCollection Rows { get; private set; }
        public ColumnCollection Cols { get; private set; }
        public CellStyleCollection Styles { get; set; }
        public AllowMergingEnum AllowMerging { get; set; }
        public AllowSortingEnum AllowSorting { get; set; }
        public KeyActionEnum KeyActionEnter { get; set; }

        /// <summary>"columns,fixed columns,...": the count of columns and of fixed columns.</summary>
        public string ColumnInfo
        {
            get { return Cols.Count + "," + Cols.Fixed; }
            set
            {
                string[] parts = value.Split(',');
                Cols.Fixed = int.Parse(parts[1]);
                Cols.Count = int.Parse(parts[0]);
            }
        }

        /// <summary>The current row; changing it ends an open edit and keeps what was typed.</summary>
        public int Row
        {
            get { return row; }
            set { FinishEditing(); row = value; Invalidate(); }
        }

        /// <summary>The current column; changing it (to -1 too) ends an open edit and keeps what was typed.</summary>
        public int Col
        {
            get { return col; }
            set { FinishEditing(); col = value; Invalidate(); }
        }

        /// <summary>A cell's value; a blank cell is null.</summary>
        public object this[int row, int col]
        {
            get
            {
                object[] cells = Rows.Cells[row];
                return col < cells.Length ? cells[col] : null;
            }
            set
            {
                object[] cells = Rows.Cells[row];
                if (col >= cells.Length)
                {
                    Array.Resize(ref cells, Math.Max(Cols.Count, col + 1));
                    Rows.Cells[row] = cells;
                }
                cells[col] = value;
                Invalidate();
            }
        }

        public object this[int row, string columnName]
        {
            get { return this[row, Cols.IndexOf(columnName)]; }
            set { this[row, Cols.IndexOf(columnName)] = value; }
        }

        public void BeginInit() { SuspendLayout(); }

        public void EndInit() { ResumeLayout(); }

        /// <summary>Called after an edit is committed to a cell.</summary>
        protected virtual void OnAfterEdit(int row, int col) { }

        private Rectangle CellBounds(int row, int col)
        {
            int left = 0;
            for (int c = 0; c < col; c++) left += Cols[c].Width;
            return new Rectangle(left, row * Rows.DefaultSize, Cols[col].Width, Rows.DefaultSize);
        }

        private void StartEditing(string text)
        {
            if (row < Rows.Fixed || row >= Rows.Count || col < Cols.Fixed || col >= Cols.Count || !Cols[col].AllowEditing)
                return;
            editor.Bounds = CellBounds(row, col);
            editor.Text = text ?? Convert.ToString(this[row, col]);
            editor.Visible = true;
            editor.Focus();
            editor.Select(editor.Text.Length, 0);
        }

        private void FinishEditing()
        {
            if (!editor.Visible)
                return;
            editor.Visible = false;
            int editedRow = row, editedCol = col;
            this[editedRow, editedCol] = editor.Text.Length == 0 ? null : editor.Text;
            Focus();
            OnAfterEdit(editedRow, editedCol);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (editor.Visible && keyData == Keys.Escape)
            {
                editor.Visible = false;
                Focus();
                return true;
            }
            if (keyData == Keys.Enter)
            {
                if (!editor.Visible)
                    StartEditing(null);
                else
                {
                    FinishEditing();
                    if (KeyActionEnter == KeyActionEnum.MoveDown && row + 1 < Rows.Count)
                        Row = row + 1;
                }
                return true;
            }
            int down = keyData == Keys.Down ? 1 : keyData == Keys.Up ? -1 : 0;
            int right = keyData == Keys.Right ? 1 : keyData == Keys.Left ? -1 : 0;
            if (editor.Visible || down == 0 && right == 0)
                return base.ProcessCmdKey(ref msg, keyData);
            Row = Math.Max(Rows.Fixed, Math.Min(Rows.Count - 1, row + down));
            Col = Math.Max(Cols.Fixed, Math.Min(Cols.Count - 1, col + right));
            return true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!editor.Visible && !char.IsControl(e.KeyChar))
            {
                StartEditing(e.KeyChar.ToString());
                e.Handled = true;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int r = e.Y / Rows.DefaultSize, c = 0, right = 0;
            while (c < Cols.Count && e.X >= (right += Cols[c].Width)) c++;
            if (r < Rows.Fixed || r >= Rows.Count || c < Cols.Fixed || c >= Cols.Count)
                return;
            Row = r;
            Col = c;
            StartEditing(null);
        }

        /// <summary>
        /// Paints every cell from the top-left corner with no scrolling, so rows and columns past
        /// the control's edge cannot be reached, unlike the library, which scrolls the grid with
        /// scroll bars.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int r = 0; r < Rows.Count; r++)
            {
                for (int c = 0; c < Cols.Count; c++)
                {
                    Rectangle cell = CellBounds(r, c);
                    bool isFixed = r < Rows.Fixed || c < Cols.Fixed, current = r == row && c == col;
                    Color back = isFixed ? Styles.GetColor("Fixed", "BackColor", SystemColors.Control)
                        : current ? Styles.GetColor("Highlight", "BackColor", SystemColors.Highlight) : BackColor;
                    using (Brush brush = new SolidBrush(back))
                        e.Graphics.FillRectangle(brush, cell);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
                }
                // Text goes over the row's backgrounds, so a long text can spill into empty cells on its right.
                for (int c = 0; c < Cols.Count; c++)
                {
                    Rectangle text = CellBounds(r, c);
                    if (text.Width == 0)
                        continue;
                    for (int n = c + 1; AllowMerging == AllowMergingEnum.Spill && n < Cols.Count && this[r, n] == null; n++)
                        text.Width += Cols[n].Width;
                    bool isFixed = r < Rows.Fixed || c < Cols.Fixed, current = r == row && c == col;
                    Color fore = isFixed ? Styles.GetColor("Fixed", "ForeColor", SystemColors.ControlText)
                        : current ? Styles.GetColor("Highlight", "ForeColor", SystemColors.HighlightText) : ForeColor;
                    TextRenderer.DrawText(e.Graphics, Convert.ToString(this[r, c]), Font, text, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }
    }
}
