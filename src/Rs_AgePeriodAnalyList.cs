/*
 * Runs the receivable age-period analysis as a maximized list form. On load it either re-queries
 * with the condition it already holds or first asks for a new one. Each toolbar button is handled
 * by its Tag string: query asks for a new condition, refresh reruns the stored one, define edits
 * the periods, help sends F1 and exit closes. The Escape key also closes the form. A condition is
 * taken from the entry dialog and stored in QueryCondition before the inherited QueryOperation
 * runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using System.Drawing.Printing;

using ZENLEREX.Win.Frm;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Rs
{
	/// <summary>
	/// Rs_AgePeriodAnalyList 用于应收账期分析的查询信息列表。
	/// </summary>
	public class Rs_AgePeriodAnalyList : FrmList
	{
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.ToolBarButton QueryButton;
		private System.ComponentModel.IContainer components = null;
		System.Data.DataSet  dsQueryConditionForm = new System.Data.DataSet();
        private System.Windows.Forms.ToolBarButton AgeSetButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;		
		/// <summary>
		/// 构造函数
		/// </summary>
		public Rs_AgePeriodAnalyList()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}

		/// <summary>
		/// 释放所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rs_AgePeriodAnalyList));
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            this.AgeSetButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            // 
            // gridQuery1
            // 
            this.gridQuery1.Name = "gridQuery1";
            this.gridQuery1.Rows.Count = 2;
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton4,
            this.AgeSetButton,
            this.toolBarButton1,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(1152, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
            // 
            // imageListBase
            // 
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            // 
            // TitleBar
            // 
            this.TitleBar.Name = "TitleBar";
            this.TitleBar.Visible = true;
            // 
            // RefreshButton
            // 
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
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
            // QueryButton
            // 
            this.QueryButton.ImageIndex = 11;
            this.QueryButton.Tag = "QueryButton";
            this.QueryButton.Text = "查询";
            this.QueryButton.ToolTipText = "录入查询条件";
            // 
            // AgeSetButton
            // 
            this.AgeSetButton.ImageIndex = 13;
            this.AgeSetButton.Tag = "AgeSetButton";
            this.AgeSetButton.Text = "定义";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // Rs_AgePeriodAnalyList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Rs_AgePeriodAnalyList";
            this.Name = "Rs_AgePeriodAnalyList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Rs_AgePeriodAnalyList_Query";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rs_AgePeriodAnalyList_KeyDown);
            this.Load += new System.EventHandler(this.Rs_AgePeriodAnalyList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

		}
		#endregion

		/// <summary>
		/// 录入查询条件按钮响应操作。
		/// 录入查询条件由Rs_AgePeriodAnalyQC窗体进行处理，
		/// 存在查询条件时执行查询。
		/// </summary>
		private void QueryButtonOperation(bool bShowDialog)
		{
			// When false, which is refresh or the preset load path, no dialog is shown and the
			// stored QueryCondition is reused as it is.
			if (bShowDialog)
			{
				// Disposed when the condition has been read, so each query releases the dialog.
				using (Rs_AgePeriodAnalyQC QueryConditionInputForm = new Rs_AgePeriodAnalyQC())
				{
					QueryConditionInputForm.ShowDialog();

					// A null condition or one with no tables means the dialog produced no
					// condition, so returning here keeps the previous condition and results.
					if (QueryConditionInputForm.QueryCondition == null || QueryConditionInputForm.QueryCondition.Tables.Count == 0)
						return ;

				
					this.QueryCondition = QueryConditionInputForm.QueryCondition;

					CommonProcess commonProcess = new CommonProcess();
					// Passes the dialog's TitleCondition to the title bar under the
					// "QueryCondition" key, so the heading follows the new condition.
					commonProcess.BrowseRowData(this.TitleBar,"QueryCondition",QueryConditionInputForm.TitleCondition);
				}
			}
            // A refresh before any condition has been stored does nothing.
            if (this.QueryCondition != null) 
                this.QueryOperation();
		}

		/// <summary>
		/// 将工具栏上剩余的按钮，分类处理。
		/// </summary>
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button.Tag == null)
				return;

			// Dispatch matches the Tag strings set in InitializeComponent, so changing a Tag there
			// without changing it here leaves that button inert. Separators have no Tag and return
			// at the null check.
			switch (e.Button.Tag.ToString())
			{
				case "QueryButton": //录入查询条件
					QueryButtonOperation(true);
					break;
				case "RefreshButton"://刷新，从后台获取最新数据
					QueryButtonOperation(false);
					break;
				case "SysHelpButton"://调用系统帮助,系统帮助响应键F1,SendKeys将该消息发送接收页面
					SendKeys.Send("{F1}");
					break;
				case "ExitButton"://退出应收统计帐期列表页面
					this.Close();
					break;
                case "AgeSetButton": //应收账期定义
                    AgeSetButtonOperation();
                    break;
				default :break;
			}//end switch
			return ;
		}

		/// <summary>
		/// 响应"ESC"键。
		/// </summary>
		private void Rs_AgePeriodAnalyList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
                case System.Windows.Forms.Keys.Escape:
					this.Close();
					break;
                default:
                    break;
			}
			return ;
		}

		#region 页面加载
		/// <summary>
		/// Rs_AgePeriodAnalyList 页面装载操作，若显示查询标志为真则直接按现有查询条件查询，
		/// 否则进入录入查询条件窗体进行查询操作。
		/// </summary>
		private void Rs_AgePeriodAnalyList_Load(object sender, System.EventArgs e)
        {
            // With ShowFormQuery true the form queries with its preset condition and stops.
            // Otherwise it always prompts for a condition first.
            if (this.ShowFormQuery == true)
                QueryButtonOperation(false);

            if (this.ShowFormQuery == true)
                return;

            QueryButtonOperation(true);
		}
		#endregion

        private void AgeSetButtonOperation()
        {
            // Shown modally, so period definitions change before the user can refresh the list,
            // and disposed when it closes.
            using (Rs_AgePeriodSet oAgePeriodSet = new Rs_AgePeriodSet())
                oAgePeriodSet.ShowDialog();
        }
	}
}
