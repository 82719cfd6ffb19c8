/*
 * Dialog for entering query conditions. On load, each Condition row of the appearance file for
 * InputControlsStylesCode becomes a grid row holding its caption and default value.
 * CreateGridQueryCondition reads the Value column back, checks dates, and stores the filled rows
 * as table QueryCondition. CreateQueryConditionString then turns that table into one filter string
 * and a description, replacing the table, so the two must be called in that order. Grid data row i
 * and condition i are matched only by position, so both must list the conditions in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// 查询条件录入窗体基类：条件是网格的行（取自控件组外观的查询条件），确定时生成查询条件，
    /// 取消时查询条件为 null。
    /// </summary>
    public class FrmQueryConditionInput : FrmBaseInput
    {
        public Button OkButton = new Button { Text = "确定" };
        public Button DefaultButton = new Button { Text = "默认" };
        /// <summary>
        /// Only this button has a DialogResult, so it alone closes the dialog; OK and Default have
        /// no handler or DialogResult in this class.
        /// </summary>
        private readonly Button QuitButton = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
        private readonly GridInput QcInputGrid = new GridInput { Dock = DockStyle.Fill };

        public FrmQueryConditionInput()
        {
            FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            // In right-to-left flow the first control added sits rightmost, so from left to right
            // the buttons read 确定, 默认, 取消.
            buttonPanel.Controls.AddRange(new Control[] { QuitButton, DefaultButton, OkButton });
            Controls.Add(QcInputGrid);
            Controls.Add(buttonPanel);
            AcceptButton = OkButton;
            CancelButton = QuitButton;
            Text = "查询条件";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
        }

        /// <summary>控件组外观编码，查询条件由它给出</summary>
        public string InputControlsStylesCode { get; set; }

        /// <summary>录入查询条件的网格名称</summary>
        public string QcInputGridName
        {
            get { return QcInputGrid.Name; }
            set { QcInputGrid.Name = value; }
        }

        /// <summary>查询条件：表 QueryCondition 为返回条件</summary>
        public DataSet QueryCondition { get; set; }

        /// <summary>查询条件的说明文字</summary>
        public string TitleCondition { get; set; }

        // 控件组外观中本窗体的查询条件，依次对应网格的数据行
        private List<DataRow> Conditions
        {
            // Rebuilt on every read, in file order, from the shared appearance DataSet; a code
            // with no conditions gives an empty list.
            get { return StaticVariable.InputControlsStyles.Tables["Condition"].Rows.Cast<DataRow>().Where(condition => condition["Code"].ToString() == InputControlsStylesCode).ToList(); }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Sets the grid's columns first. The grid needs columns named Caption and Value,
            // because data is matched to columns by name and Value is read back later.
            CommonlyInputInitialize(InputControlsStylesCode, 0);
            DataTable defaults = new DataTable();
            defaults.Columns.Add("Caption");
            defaults.Columns.Add("Value");
            foreach (DataRow condition in Conditions)
                defaults.Rows.Add(condition["Caption"], condition["Default"]);
            // As the grid's first data source, this table is also kept as its resume data, so
            // GridResume restores these defaults. Example: two conditions give data rows 1 and 2
            // plus a blank row 3.
            QcInputGrid.GridDataSource = defaults;
            base.OnLoad(e);
        }

        public Control FindControl(string name)
        {
            return CommonFunction.FindControl(this, name);
        }

        /// <summary>恢复录入状态：清除已生成的查询条件。</summary>
        public void InputControlResume()
        {
            QueryCondition = null;
            TitleCondition = string.Empty;
        }

        /// <summary>
        /// 将填了值的条件行放入表 QueryCondition；值与数据类型不符时提示，返回假。
        /// </summary>
        public bool CreateGridQueryCondition()
        {
            // Moving the cursor off every column ends a cell edit that is still open, so the last
            // value typed is in the cell before it is read.
            QcInputGrid.Col = -1;
            DataTable table = new DataTable("QueryCondition");
            foreach (string column in new[] { "Column", "Caption", "Operator", "DataType", "Value" })
                table.Columns.Add(column);
            List<DataRow> conditions = Conditions;
            for (int i = 0; i < conditions.Count; i++)
            {
                object value = QcInputGrid[QcInputGrid.Rows.Fixed + i, "Value"];
                DateTime date;
                // A blank cell is null, and its condition is left out.
                if (value == null)
                    continue;
                // Date values must parse in the current culture; no other type is checked here.
                // Example: "abc" for a date condition shows an error, selects that row and returns
                // false, leaving any earlier QueryCondition as it was.
                if (conditions[i]["DataType"].ToString() == "date" && !DateTime.TryParse(value.ToString(), out date))
                {
                    MessageWindow.Show(conditions[i]["Caption"] + "：" + value + " 不是日期！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    QcInputGrid.Row = QcInputGrid.Rows.Fixed + i;
                    return false;
                }
                table.Rows.Add(conditions[i]["Column"], conditions[i]["Caption"], conditions[i]["Operator"], conditions[i]["DataType"], value);
            }
            // The new DataSet replaces the old one even when no value was filled; the table then
            // has no rows and the result is still true.
            QueryCondition = new DataSet();
            QueryCondition.Tables.Add(table);
            return true;
        }

        /// <summary>
        /// 将表 QueryCondition 的各条件换成服务端使用的返回条件（表 QueryCondition 的 Condition 列，
        /// 值经转义），并生成说明文字 TitleCondition。
        /// </summary>
        public bool CreateQueryConditionString()
        {
            // Only a missing DataSet or table gives false. After one conversion the table still
            // exists but holds only a Condition column, so a second call without a new
            // CreateGridQueryCondition throws on the Value column.
            if (QueryCondition == null || !QueryCondition.Tables.Contains("QueryCondition"))
                return false;
            List<string> filters = new List<string>(), titles = new List<string>();
            foreach (DataRow condition in QueryCondition.Tables["QueryCondition"].Rows)
            {
                string value = condition["Value"].ToString(), op = condition["Operator"].ToString();
                if (condition["DataType"].ToString() == "date")
                    value = "#" + DateTime.Parse(value).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
                else
                    value = "'" + (op == "like" ? "%" + Regex.Replace(value, @"[\[\]*%]", "[$0]") + "%" : value).Replace("'", "''") + "'";
                filters.Add(condition["Column"] + " " + op + " " + value);
                // The description uses the value as typed, before any quoting.
                titles.Add(condition["Caption"] + " " + condition["Value"]);
            }
            // The five-column table is replaced by a one-row, one-column table under the same
            // name, holding all filters joined by AND; with no conditions that row is an empty
            // string.
            QueryCondition.Tables.Remove("QueryCondition");
            DataTable returnCondition = QueryCondition.Tables.Add("QueryCondition");
            returnCondition.Columns.Add("Condition");
            returnCondition.Rows.Add(string.Join(" AND ", filters));
            TitleCondition = string.Join("，", titles);
            return true;
        }
    }
}
