/*
 * Base for list windows: a toolbar, a one-row bar showing the query description and a result grid
 * fill the form. On load the result grid takes its columns from InputControlsStylesCode.
 * QueryOperation then sends the object-code table plus copies of every table in QueryCondition to
 * the shared service, and shows either the table named QueryReturnTableName or the server's error
 * message. QueryCondition, the object code and the service must be set before it is called.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// 查询列表窗体基类：工具栏、显示查询条件的标题栏、查询结果网格，以查询条件向服务端查询。
    /// </summary>
    public class FrmList : FrmBaseInput
    {
        public ToolBar toolBarBase = new ToolBar { Appearance = ToolBarAppearance.Flat, ShowToolTips = true };
        public ImageList imageListBase = new ImageList();
        public Panel TitleBar = new Panel { Dock = DockStyle.Top, Height = 23 };
        /// <summary>
        /// "2,1" gives two columns, the first one fixed: column 0 holds the caption, and column 1,
        /// named QueryCondition, holds the description text, read-only and 2000 wide so long text
        /// is not cut.
        /// </summary>
        public C1FlexGrid BrowseRowQueryCondition = new C1FlexGrid { ColumnInfo = "2,1", Dock = DockStyle.Fill };
        public GridInput gridQuery1 = new GridInput { Dock = DockStyle.Fill };

        public FrmList()
        {
            toolBarBase.ImageList = imageListBase;
            // With no fixed rows, row 0 is the only row and a normal one; it is the last row,
            // which CommonProcess.BrowseRowData writes into.
            BrowseRowQueryCondition.Rows.Fixed = 0;
            BrowseRowQueryCondition.Rows.Count = 1;
            BrowseRowQueryCondition.Cols[0].Width = 80;
            BrowseRowQueryCondition[0, 0] = "查询条件";
            BrowseRowQueryCondition.Cols[1].Name = "QueryCondition";
            BrowseRowQueryCondition.Cols[1].Width = 2000;
            BrowseRowQueryCondition.Cols[1].AllowEditing = false;
            TitleBar.Controls.Add(BrowseRowQueryCondition);
            // Docked controls are laid out from the last added to the first, so the toolbar takes
            // the top edge, the title bar goes below it and the grid fills what is left; in
            // another order the grid would lie under them.
            Controls.Add(gridQuery1);
            Controls.Add(TitleBar);
            Controls.Add(toolBarBase);
        }

        /// <summary>控件组外观编码，查询结果网格的列由它给出</summary>
        public string InputControlsStylesCode { get; set; }

        /// <summary>服务端返回的查询结果表名</summary>
        public string QueryReturnTableName { get; set; }

        /// <summary>Server端进行查询操作的对象代码</summary>
        public string ServerQueryOperationObjectCode { get; set; }

        /// <summary>查询条件</summary>
        public DataSet QueryCondition { get; set; }

        /// <summary>为真时窗体按已有查询条件直接查询</summary>
        public bool ShowFormQuery { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            // Columns are set before base.OnLoad so Load handlers find them;
            // InputControlsStylesCode must not be null, since GridStylesCode reads its Length.
            CommonlyInputInitialize(InputControlsStylesCode, 0);
            base.OnLoad(e);
        }

        /// <summary>
        /// 以查询条件的各表向服务端查询，结果表显示在网格中；失败时显示服务端的消息。
        /// </summary>
        public void QueryOperation()
        {
            DataSet dsSend = new AccessDataSet().CreatInDataSet(ServerQueryOperationObjectCode);
            // Each table is copied because a DataTable can belong to only one DataSet; adding the
            // original would throw, and the copies leave QueryCondition intact for the next query.
            foreach (DataTable table in QueryCondition.Tables)
                dsSend.Tables.Add(table.Copy());
            DataSet dsRet = new DataSet();
            if (StaticVariable.sZENLEREXWebService.Execute(dsSend, ref dsRet))
                gridQuery1.GridDataSource = dsRet.Tables[QueryReturnTableName];
            else
                MessageWindow.Show(dsRet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
