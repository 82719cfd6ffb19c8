/*
 * A form for defining age bands: the user types starting ages into a grid, and each band's end age
 * and label are worked out from the next row. On load it sets the server operation codes, runs the
 * shared input setup, and fills the grid from a server query. Each committed row edit and each row
 * deletion passes the grid through GetGridData, which checks the ages and derives the bands, then
 * rebinds the grid to the new table. Saving builds the same table without the Age column, sends it
 * through the web service, and re-queries on success. The print and save buttons and the F6 key
 * all go through the same methods.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Rs
{
    /// <summary>
    /// Extends FrmBaseInput, which provides CommonlyInputInitialize, the print methods and
    /// StateExplain; the string properties below are the settings those shared members and this
    /// form's own methods use.
    /// </summary>
    public class Rs_AgePeriodSet : FrmBaseInput
    {
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.ToolBar toolBarBase;
        private System.Windows.Forms.ToolBarButton PrintSetButton;
        private System.Windows.Forms.ToolBarButton PrintButton;
        private System.Windows.Forms.ToolBarButton PrintViewButton;
        private System.Windows.Forms.ToolBarButton toolBarButton;
        public System.Windows.Forms.ImageList imageListBase;
        private System.Windows.Forms.ToolBarButton DelButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton ExitButton;
        private ZENLEREX.Win.UserControl.GridInput gridInputAddRow;
        private System.Windows.Forms.ToolBarButton SaveButton;
        private System.Windows.Forms.ToolBarButton toolBarButton2;

        /// <summary>
        /// Container that owns imageListBase; it is disposed together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Rs_AgePeriodSet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit dispose, not when called from a
            // finalizer; the base class is disposed in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }



        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rs_AgePeriodSet));
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolBarBase = new System.Windows.Forms.ToolBar();
            this.PrintSetButton = new System.Windows.Forms.ToolBarButton();
            this.PrintButton = new System.Windows.Forms.ToolBarButton();
            this.PrintViewButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton = new System.Windows.Forms.ToolBarButton();
            this.DelButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.SaveButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.imageListBase = new System.Windows.Forms.ImageList(this.components);
            this.gridInputAddRow = new ZENLEREX.Win.UserControl.GridInput();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridInputAddRow)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Controls.Add(this.toolBarBase);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(656, 42);
            this.panel1.TabIndex = 13;
            // 
            // toolBarBase
            // 
            this.toolBarBase.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.toolBarBase.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                            this.PrintSetButton,
                                                                                            this.PrintButton,
                                                                                            this.PrintViewButton,
                                                                                            this.toolBarButton,
                                                                                            this.DelButton,
                                                                                            this.toolBarButton2,
                                                                                            this.SaveButton,
                                                                                            this.toolBarButton1,
                                                                                            this.SysHelpButton,
                                                                                            this.ExitButton});
            this.toolBarBase.ButtonSize = new System.Drawing.Size(37, 39);
            this.toolBarBase.Divider = false;
            this.toolBarBase.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBarBase.DropDownArrows = true;
            this.toolBarBase.ImageList = this.imageListBase;
            this.toolBarBase.Location = new System.Drawing.Point(10, 1);
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.ShowToolTips = true;
            this.toolBarBase.Size = new System.Drawing.Size(657, 43);
            this.toolBarBase.TabIndex = 13;
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            // 
            // PrintSetButton
            // 
            this.PrintSetButton.ImageIndex = 1;
            this.PrintSetButton.Tag = "PrintSetButton";
            this.PrintSetButton.Text = "设置";
            this.PrintSetButton.ToolTipText = "打印设置";
            // 
            // PrintButton
            // 
            this.PrintButton.ImageIndex = 0;
            this.PrintButton.Tag = "PrintButton";
            this.PrintButton.Text = "打印";
            this.PrintButton.ToolTipText = "打印当前表格内容(Ctrl+P)";
            // 
            // PrintViewButton
            // 
            this.PrintViewButton.ImageIndex = 2;
            this.PrintViewButton.Tag = "PrintViewButton";
            this.PrintViewButton.Text = "预览";
            this.PrintViewButton.ToolTipText = "打印预览";
            // 
            // toolBarButton
            // 
            this.toolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // DelButton
            // 
            this.DelButton.ImageIndex = 5;
            this.DelButton.Tag = "DelButton";
            this.DelButton.Text = "删行";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // SaveButton
            // 
            this.SaveButton.ImageIndex = 12;
            this.SaveButton.Tag = "SaveButton";
            this.SaveButton.Text = "保存";
            this.SaveButton.ToolTipText = "保存分析年龄段定义(F6)";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // SysHelpButton
            // 
            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // 
            // imageListBase
            // 
            this.imageListBase.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListBase.ImageSize = new System.Drawing.Size(20, 20);
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            this.imageListBase.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(221)), ((System.Byte)(231)));
            // 
            // gridInputAddRow
            // 
            this.gridInputAddRow.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Spill;
            this.gridInputAddRow.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.gridInputAddRow.BackColor = System.Drawing.SystemColors.Window;
            this.gridInputAddRow.CellButtonImage = ((System.Drawing.Image)(resources.GetObject("gridInputAddRow.CellButtonImage")));
            this.gridInputAddRow.Colmns = null;
            this.gridInputAddRow.ColumnInfo = "5,1,0,0,0,75,Columns:";
            this.gridInputAddRow.CopyOperation = false;
            this.gridInputAddRow.DataRows = 8;
            this.gridInputAddRow.DataTableName = "";
            this.gridInputAddRow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridInputAddRow.FixedRowHeigth = 21;
            this.gridInputAddRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.gridInputAddRow.GridDataSource = null;
            this.gridInputAddRow.GridStylesCode = "";
            this.gridInputAddRow.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.gridInputAddRow.Location = new System.Drawing.Point(0, 42);
            this.gridInputAddRow.Name = "gridInputAddRow";
            this.gridInputAddRow.OperationState = 0;
            this.gridInputAddRow.Print = false;
            this.gridInputAddRow.ReferenceDataOperation = false;
            this.gridInputAddRow.Resume = true;
            this.gridInputAddRow.ReturnData = true;
            this.gridInputAddRow.RowHeigth = 21;
            this.gridInputAddRow.Rows.Count = 9;
            this.gridInputAddRow.SelectColumnName = "";
            this.gridInputAddRow.ShowDelete = false;
            this.gridInputAddRow.ShowErrMessage = false;
            this.gridInputAddRow.ShowFixedRowInput = false;
            this.gridInputAddRow.ShowInsert = false;
            this.gridInputAddRow.ShowSelectColumn = false;
            this.gridInputAddRow.ShowSumGrid = false;
            this.gridInputAddRow.Size = new System.Drawing.Size(656, 387);
            this.gridInputAddRow.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Fixed{BackColor:Control;ForeColor:ControlText;Border:Flat,1,ControlDark,Both" +
                ";}\tHighlight{BackColor:Highlight;ForeColor:HighlightText;}\tSearch{BackColor:High" +
                "light;ForeColor:HighlightText;}\tFrozen{BackColor:Beige;}\tEmptyArea{BackColor:Ap" +
                "pWorkspace;Border:Flat,1,ControlDarkDark,Both;}\tGrandTotal{BackColor:Black;Fore" +
                "Color:White;}\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal1{" +
                "BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDarkDark" +
                ";ForeColor:White;}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tSubtot" +
                "al4{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal5{BackColor:ControlDarkD" +
                "ark;ForeColor:White;}\t");
            this.gridInputAddRow.StylesData = null;
            this.gridInputAddRow.StylesDataColmns = null;
            this.gridInputAddRow.StylesDatas = null;
            this.gridInputAddRow.SumGridBackColor = System.Drawing.Color.Empty;
            this.gridInputAddRow.SumLabel = "";
            this.gridInputAddRow.TabIndex = 16;
            this.gridInputAddRow.RowEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.gridInputAddRow_RowEditChange);
            // 
            // Rs_AgePeriodSet
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(234)), ((System.Byte)(236)), ((System.Byte)(243)));
            this.ClientSize = new System.Drawing.Size(656, 429);
            this.Controls.Add(this.gridInputAddRow);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Rs_AgePeriodSet";
            this.StateExplain = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rs_AgePeriodSet_KeyDown);
            this.Load += new System.EventHandler(this.Rs_AgePeriodSet_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridInputAddRow)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region 变量

        /// <summary>
        /// Key passed to CommonlyInputInitialize and to every print call, so setup and printing use
        /// the same style definition.
        /// </summary>
        private string _InputControlsStylesCode = string.Empty;

        /// <summary>
        /// 控件组外观编码
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("控件组外观编码")]
        public string InputControlsStylesCode
        {
            get { return _InputControlsStylesCode; }
            set { _InputControlsStylesCode = value; }
        }

        /// <summary>
        /// Column name that GetGridData looks up in the grid to decide whether any row already
        /// carries an ID; Load sets it to AgePeriodID.
        /// </summary>
        private string _OperationColumnID = string.Empty;

        /// <summary>
        /// 操作表唯一ID标识,要求网格列ID与表中ID名称相同
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("操作表唯一ID标识,要求网格列ID与表中ID名称相同")]
        public string OperationColumnID
        {
            get { return _OperationColumnID; }
            set { _OperationColumnID = value; }
        }


        private string _QueryConditionCode = string.Empty;

        /// <summary>
        /// 查询条件代码
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("查询条件代码")]
        public string QueryConditionCode
        {
            get { return _QueryConditionCode; }
            set { _QueryConditionCode = value; }
        }

        private string _QueryConditionName = string.Empty;

        /// <summary>
        /// 查询条件名称
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("查询条件名称")]
        public string QueryConditionName
        {
            get { return _QueryConditionName; }
            set { _QueryConditionName = value; }
        }

        private string _QueryConditionCodeText = string.Empty;

        /// <summary>
        /// 查询条件代码内容
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("查询条件代码内容")]
        public string QueryConditionCodeText
        {
            get { return _QueryConditionCodeText; }

            set { _QueryConditionCodeText = value; }
        }

        private string _QueryConditionNameText = string.Empty;

        /// <summary>
        /// 查询条件名称内容
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("查询条件名称内容")]
        public string QueryConditionNameText
        {
            get { return _QueryConditionNameText; }
            set { _QueryConditionNameText = value; }
        }


        /// <summary>
        /// Code handed to CreatInDataSet by QueryOperation; it names the server-side query.
        /// </summary>
        private string _ServerQueryOperationObjectCode = string.Empty;

        /// <summary>
        /// Server端进行查询操作的对象代码
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("Server端进行查询操作的对象代码")]
        public string ServerQueryOperationObjectCode
        {
            get { return _ServerQueryOperationObjectCode; }
            set { _ServerQueryOperationObjectCode = value; }
        }

        /// <summary>
        /// Code handed to CreatInDataSet by SaveButtonOperation, so every save goes through this
        /// insert operation.
        /// </summary>
        private string _ServerInsertOperationObjectCode = string.Empty;

        /// <summary>
        /// Server端进行插入操作的对象代码
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("Server端进行插入操作的对象代码")]
        public string ServerInsertOperationObjectCode
        {
            get { return _ServerInsertOperationObjectCode; }
            set { _ServerInsertOperationObjectCode = value; }
        }

        private string _ServerUpdateOperationObjectCode = string.Empty;

        /// <summary>
        /// Server端进行修改操作的对象代码
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("Server端进行修改操作的对象代码")]
        public string ServerUpdateOperationObjectCode
        {
            get { return _ServerUpdateOperationObjectCode; }
            set { _ServerUpdateOperationObjectCode = value; }
        }

        private string _ServerDelOperationObjectCode = string.Empty;

        /// <summary>
        /// Server端进行删除操作的对象代码
        /// </summary>
        [CategoryAttribute("新增"), DescriptionAttribute("Server端进行删除操作的对象代码")]
        public string ServerDelOperationObjectCode
        {
            get { return _ServerDelOperationObjectCode; }
            set { _ServerDelOperationObjectCode = value; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// The order matters: the codes must be set before CommonlyInputInitialize and
        /// QueryOperation read them.
        /// </summary>
        private void Rs_AgePeriodSet_Load(object sender, System.EventArgs e)
        {
            // 初始化变量
            QueryConditionCode = "";
            QueryConditionName = "";
            OperationColumnID = "AgePeriodID";
            ServerQueryOperationObjectCode = "Rs_AgePeriodSet_QueryAll";
            ServerInsertOperationObjectCode = "Rs_AgePeriodSet_Insert";
            // The update and delete codes are left empty because saving always sends the whole
            // band list through the insert code.
            ServerUpdateOperationObjectCode = "";
            ServerDelOperationObjectCode = "";
            // 调用基类中控件的自动化处理
            InputControlsStylesCode = "Rs_AgePeriodSet";
            // Runs the base-class setup for this form's style code before any data is loaded.
            CommonlyInputInitialize(InputControlsStylesCode, 0);
            QueryOperation();
        }

        #region 查询

        /// <summary>
        /// Sends the query code to the web service and binds the returned GridDataTable to the
        /// grid. If the call fails, it shows the Message from the first row of the returned
        /// Exception table.
        /// </summary>
        public void QueryOperation()
        {
            DataSet dsSend = new ZENLEREX.Win.Common.AccessDataSet().CreatInDataSet(ServerQueryOperationObjectCode);
            DataSet dsRet = new DataSet();
            if (StaticVariable.sZENLEREXWebService.Execute(dsSend, ref dsRet))
                gridInputAddRow.GridDataSource = dsRet.Tables["GridDataTable"];
            else
            {
                MessageWindow.Show(dsRet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region 按钮事件

        /// <summary>
        /// 工具栏按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Separator buttons have no Tag, so clicks on them end here.
            if (e.Button.Tag == null)
                return;
            // Dispatch uses each button's Tag string, not the button field, so a Tag must match
            // its case label exactly.
            switch (e.Button.Tag.ToString())
            {
                case "PrintSetButton":
                    PrintSetButtonOperation();
                    break;
                case "PrintButton":
                    PrintButtonOperation();
                    break;
                case "PrintViewButton":
                    PrintViewButtonOperation();
                    break;
                case "DelButton":
                    DeleteRowOperation();
                    break;
                case "SaveButton":
                    SaveButtonOperation();
                    break;
                case "SysHelpButton":
                    // Help is handled by sending an F1 keystroke to the form.
                    System.Windows.Forms.SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    // Sets the grid cursor to row 0 before closing the form.
                    gridInputAddRow.Row = 0;
                    this.Close();
                    break;
                default:
                    break;
            }
        }


        private void PrintSetButtonOperation()
        {
            this.PrintSetupOperation(InputControlsStylesCode);
        }

        /// <summary>
        /// Finds the grid by its control name, so renaming gridInputAddRow would break printing.
        /// </summary>
        private void PrintViewButtonOperation()
        {
            // The print target is looked up by its control name, "gridInputAddRow".
            Control ctrl = CommonFunction.FindControl(this, "gridInputAddRow");
            this.PrintViewOperation(InputControlsStylesCode, ctrl);
        }

        private void PrintButtonOperation()
        {
            Control ctrl = CommonFunction.FindControl(this, "gridInputAddRow");
            this.PrintOperation(InputControlsStylesCode, ctrl);
        }

        #endregion

        #region 行编辑事件

        /// <summary>
        /// Called when a row edit is committed. It rebuilds the grid from the validated data and
        /// moves the cursor down one row, keeping the same column.
        /// </summary>
        private void gridInputAddRow_RowEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
        {
            //记住当前列
            int col = gridInputAddRow.Col;
            //更新数据源
            if (!ChangeRowOperation(e.Row))
            {
                // When validation fails, the edit is cancelled and the cursor stays on the bad
                // row; GetGridData has already shown the message.
                e.Cancel = true;
                gridInputAddRow.Row = e.Row;
                return;
            }
            //定义行列
            gridInputAddRow.Row = e.Row + 1;
            // Restores the column noted before the rebind, because rebinding the data source would
            // otherwise leave the column position unknown.
            gridInputAddRow.Col = col;
        }

        #endregion

        #region 删除一行

        /// <summary>
        /// Removes the current row and rebinds the rest, so later rows get new IDs and new end
        /// ages.
        /// </summary>
        private void DeleteRowOperation()
        {
            // Does nothing when there are no data rows or when the cursor is on the last fixed
            // row.
            if (gridInputAddRow.Rows.Count == gridInputAddRow.Rows.Fixed || gridInputAddRow.Row == gridInputAddRow.Rows.Fixed - 1)
                return;
            int row = gridInputAddRow.Row;
            int col = gridInputAddRow.Col;
            // Moves the column to -1 and back before the grid is read; SaveButtonOperation does
            // the same.
            gridInputAddRow.Col = -1;
            gridInputAddRow.Col = col;
            // A cursor in the header area is clamped to the first data row; this clamped value is
            // used for the rebind and the cursor reset.
            if (row < gridInputAddRow.Rows.Fixed)
                row = gridInputAddRow.Rows.Fixed;
            // Deletes the row under the live cursor, not the clamped value.
            gridInputAddRow.DelRow(gridInputAddRow.Row);
            // The result is ignored. If the remaining ages fail validation, a message is shown and
            // the grid keeps its data minus the deleted row.
            ChangeRowOperation(row);
            //定义行列
            gridInputAddRow.Col = col;
            gridInputAddRow.Row = row;
        }

        #endregion

        private void Rs_AgePeriodSet_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F6:
                    // F6 saves only while the Save button is enabled, so disabling the button also
                    // blocks the shortcut.
                    if (SaveButton.Enabled == true) SaveButtonOperation();
                    break;
            }
        }

        #region 保存

        /// <summary>
        /// Validates the whole grid with IsSave true, so the table sent has no Age column. On
        /// success it re-queries so the grid shows the server's stored data.
        /// </summary>
        private void SaveButtonOperation()
        {
            DataSet dsSend = new ZENLEREX.Win.Common.AccessDataSet().CreatInDataSet(ServerInsertOperationObjectCode);
            int row = gridInputAddRow.Row;
            int col = gridInputAddRow.Col;
            gridInputAddRow.Col = -1;
            gridInputAddRow.Col = col;

            DataTable dtTable;
            // If validation fails, nothing is sent; GetGridData has already reported the error.
            if (GetGridData(gridInputAddRow.Row, true, out dtTable))
                dsSend.Tables.Add(dtTable);
            else
                return;
            DataSet dsRet = new DataSet();

            if (StaticVariable.sZENLEREXWebService.Execute(dsSend, ref dsRet))
            {
                // The grid is refreshed before the confirmation message is shown.
                this.QueryOperation();
                MessageWindow.Show("保存完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // On failure the grid keeps the user's unsaved values.
                MessageWindow.Show(dsRet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #endregion

        /// <summary>
        /// 改变一行数据源
        /// </summary>
        /// <param name="CurrentRow"></param>
        /// <returns></returns>
        private bool ChangeRowOperation(int CurrentRow)
        {
            // Returns false and leaves the grid unchanged when the data fails validation. On
            // success the data rows are cleared before binding, so old rows do not stay below the
            // new data.
            DataTable dtTable;
            if (this.GetGridData(CurrentRow, false, out dtTable))
            {
                gridInputAddRow.Rows.Count = gridInputAddRow.Rows.Fixed;
                gridInputAddRow.GridDataSource = dtTable;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 获取表格项
        /// </summary>
        /// <returns></returns>
        private bool GetGridData(int CurrentRow, bool IsSave, out DataTable dtDataTable)
        {
            // A grid with no rows at all, not even fixed rows, gives a null table and false.
            if (gridInputAddRow.Rows.Count == 0)
            {
                dtDataTable = null;
                return false;
            }
            // The table is named GridDataTable, the same name QueryOperation reads from the server
            // reply.
            DataTable dtTable = new DataTable("GridDataTable");

            dtTable.Columns.Add("AgePeriodID");
            dtTable.Columns.Add("StartAge");
            dtTable.Columns.Add("EndAge");
            dtTable.Columns.Add("SEAges");
            dtTable.Columns.Add("Age");
            // When the cursor is in the header area and no data row has an ID value, the empty
            // table is returned at once as a success.
            if (CurrentRow < gridInputAddRow.Rows.Fixed)
            {
                int i;
                for (i = gridInputAddRow.Rows.Fixed; i < gridInputAddRow.Rows.Count; i++)
                    if (gridInputAddRow[i, OperationColumnID] != null)
                    {
                        break;
                    }
                if (i == gridInputAddRow.Rows.Count)
                {
                    dtDataTable = dtTable;
                    return true;
                }
            }
            // Rows with a blank Age are skipped, so empty grid lines never become bands.
            for (int i = gridInputAddRow.Rows.Fixed; i < gridInputAddRow.Rows.Count; i++)
            {
                if (gridInputAddRow[i, "Age"] == null)
                {
                    continue;
                }
                int age;
                // One age that is not a whole number rejects the whole grid.
                if (!int.TryParse(gridInputAddRow[i, "Age"].ToString(), out age))
                {
                    MessageWindow.Show("年龄应为整数！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    dtDataTable = null;
                    return false;
                }
                DataRow newRow = dtTable.NewRow();
                // The ID is the grid row index. For example, with one fixed row the first data row
                // gets ID 1, and rows skipped for a blank Age leave gaps in the numbering.
                newRow["AgePeriodID"] = i;
                // StartAge and Age hold the same typed value, refused above when it is not a whole number.
                newRow["StartAge"] = age;
                newRow["Age"] = age;
                newRow["EndAge"] = 0;
                newRow["SEAges"] = "";
                dtTable.Rows.Add(newRow);
            }
            // A grid whose Age cells are all blank is accepted and gives an empty band list.
            if (dtTable.Rows.Count == 0)
            {
                dtDataTable = dtTable;
                return true;
            }
            // Works from the last band back. Each band's end age is one less than the next band's
            // start age.
            for (int i = dtTable.Rows.Count - 1; i >= 0; i--)
                if (i == (dtTable.Rows.Count - 1))
                {
                    // The last band has no upper limit, so its end age is int.MaxValue and its
                    // label is the start age followed by the open-ended suffix.
                    dtTable.Rows[i]["EndAge"] = int.MaxValue;
                    dtTable.Rows[i]["SEAges"] = dtTable.Rows[i]["StartAge"].ToString() + "岁以上";
                }
                else
                {
                    // Start ages must rise strictly down the grid; a repeated age is rejected too.
                    // For example, 18 followed by 18 fails.
                    if (int.Parse(dtTable.Rows[i + 1]["StartAge"].ToString()) <= int.Parse(dtTable.Rows[i]["StartAge"].ToString()))
                    {
                        MessageWindow.Show("年龄应从小到大！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        dtDataTable = null;
                        return false;
                    }
                    // Example: start ages 0, 18 and 60 give ranges 0-17, 18-59, and 60 with no
                    // upper limit.
                    dtTable.Rows[i]["EndAge"] = int.Parse(dtTable.Rows[i + 1]["StartAge"].ToString()) - 1;
                    dtTable.Rows[i]["SEAges"] = dtTable.Rows[i]["StartAge"].ToString() + "-" + dtTable.Rows[i]["EndAge"].ToString() + "岁";
                }
            // The edit path keeps Age so that the rebound grid still shows the typed ages; the
            // saved table drops that column.
            if (IsSave)
                dtTable.Columns.Remove("Age");
            dtDataTable = dtTable;
            return true;
        }

        #endregion
    }
}
