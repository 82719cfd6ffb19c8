/*
 * Extends the grid with columns and data driven by the shared appearance file. GridStylesCode
 * rebuilds the non-fixed columns from the Column rows carrying that code, and GridDataSource fills
 * rows by matching column names. The first non-null data source is copied and kept, and GridResume
 * reloads a fresh copy of it. Edits stay in the grid cells only; the assigned DataTable is not
 * updated. After a committed cell edit, RowEditChange handlers may set Cancel to put the cursor
 * back on the edited row.
 */
using System;
using System.Data;
using System.Drawing;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.UserControl
{
    /// <summary>
    /// 录入网格：列（名称、标题、宽度、可否编辑）按外观编码取自控件组外观，数据按列名取自 GridDataSource，
    /// 数据之后留一空行供录入新行；单元格编辑提交时引发 RowEditChange。
    /// </summary>
    public class GridInput : C1FlexGrid
    {
        public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

        public class RowChangeEventArgs : EventArgs
        {
            public RowChangeEventArgs(int row) { Row = row; }

            /// <summary>编辑提交的行</summary>
            public int Row { get; private set; }

            /// <summary>置为真时光标留在该行</summary>
            public bool Cancel { get; set; }
        }

        /// <summary>单元格编辑提交后引发</summary>
        public event RowChangeEventHandler RowEditChange;

        /// <summary>
        /// gridDataSource is the table last assigned; resumeDataSource is a private copy of the
        /// first non-null one and is never replaced.
        /// </summary>
        private DataTable gridDataSource, resumeDataSource;
        private string gridStylesCode = string.Empty;

        public Image CellButtonImage { get; set; }
        public string[] Colmns { get; set; }
        public bool CopyOperation { get; set; }
        /// <summary>无数据源时的空数据行数</summary>
        public int DataRows { get; set; }
        public string DataTableName { get; set; }
        public int FixedRowHeigth { get; set; }
        public int OperationState { get; set; }
        public bool Print { get; set; }
        public bool ReferenceDataOperation { get; set; }
        public bool Resume { get; set; }
        public bool ReturnData { get; set; }
        public string SelectColumnName { get; set; }
        public bool ShowDelete { get; set; }
        public bool ShowErrMessage { get; set; }
        public bool ShowFixedRowInput { get; set; }
        public bool ShowInsert { get; set; }
        public bool ShowSelectColumn { get; set; }
        public bool ShowSumGrid { get; set; }
        public DataTable StylesData { get; set; }
        public string[] StylesDataColmns { get; set; }
        public DataSet StylesDatas { get; set; }
        public Color SumGridBackColor { get; set; }
        public string SumLabel { get; set; }

        public int RowHeigth
        {
            get { return Rows.DefaultSize; }
            set { Rows.DefaultSize = value; }
        }

        /// <summary>
        /// 网格外观编码：取控件组外观中该编码的列，标题写入标题行。
        /// </summary>
        public string GridStylesCode
        {
            get { return gridStylesCode; }
            set
            {
                gridStylesCode = value;
                // An empty code is stored but leaves the columns as they are; a null code is
                // stored and then throws here.
                if (value.Length == 0)
                    return;
                // Drops every non-fixed column before adding the ones for this code, so a code
                // with no rows leaves only the fixed columns.
                Cols.Count = Cols.Fixed;
                foreach (DataRow style in StaticVariable.InputControlsStyles.Tables["Column"].Rows)
                {
                    if (style["Code"].ToString() != value)
                        continue;
                    Cols.Count++;
                    Column column = Cols[Cols.Count - 1];
                    column.Name = style["Name"].ToString();
                    // Width must be an integer string, or int.Parse throws FormatException; only
                    // the exact text "true" makes a column editable, so "True" or "1" do not.
                    column.Width = int.Parse(style["Width"].ToString());
                    column.AllowEditing = style["Editable"].ToString() == "true";
                    // The caption goes into row 0, the first fixed row.
                    this[0, Cols.Count - 1] = style["Caption"];
                }
            }
        }

        /// <summary>
        /// 数据源：按列名填入数据行，之后留一空行；为空时给出 DataRows 个空行。
        /// 第一次给出的数据源留作缺省数据，供 GridResume 恢复。
        /// </summary>
        public DataTable GridDataSource
        {
            get { return gridDataSource; }
            set
            {
                gridDataSource = value;
                // The copy keeps later changes to the caller's table from altering the defaults.
                if (resumeDataSource == null && value != null)
                    resumeDataSource = value.Copy();
                // Cutting back to the fixed rows first clears every old data row, so cells the new
                // table leaves empty do not keep earlier values.
                Rows.Count = Rows.Fixed;
                // Example: with one fixed row and a table of 3 rows, Count becomes 5, with rows 1
                // to 3 holding data and row 4 blank for a new entry; a null table gives DataRows
                // blank rows and no extra one.
                Rows.Count = Rows.Fixed + (value == null ? DataRows : value.Rows.Count + 1);
                for (int r = 0; value != null && r < value.Rows.Count; r++)
                    for (int c = Cols.Fixed; c < Cols.Count; c++)
                        if (value.Columns.Contains(Cols[c].Name) && !value.Rows[r].IsNull(Cols[c].Name))
                            this[Rows.Fixed + r, c] = value.Rows[r][Cols[c].Name];
            }
        }

        /// <summary>删除一行</summary>
        public void DelRow(int row)
        {
            // Only the grid row is removed; GridDataSource is not changed.
            Rows.Remove(row);
        }

        /// <summary>恢复到缺省设置：结束编辑，重新填入缺省数据。</summary>
        public void GridResume()
        {
            // Moving the cursor ends any open edit before the rows are rebuilt.
            Row = Rows.Fixed;
            Col = Cols.Fixed;
            // A fresh copy is given each time, so the stored defaults stay untouched for the next
            // resume.
            GridDataSource = resumeDataSource == null ? null : resumeDataSource.Copy();
        }

        protected override void OnAfterEdit(int row, int col)
        {
            RowChangeEventArgs e = new RowChangeEventArgs(row);
            if (RowEditChange != null)
                RowEditChange(this, e);
            // Checked after every handler has run, so one handler setting Cancel is enough to move
            // the cursor back to the edited row.
            if (e.Cancel)
                Row = row;
        }
    }
}
