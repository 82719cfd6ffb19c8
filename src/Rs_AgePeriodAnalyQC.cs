/*
 * Dialog for entering the age-period analysis condition, which the list form reads through
 * QueryCondition and TitleCondition after ShowDialog returns. Ok builds the condition from the
 * grid and keeps a copy of it as "LimitQueryCondition". It then builds the condition string, adds
 * the copy to the dataset and closes. Default restores the inputs and the grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;

using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Rs
{
	/// <summary>
	/// Rs_AgePeriodAnalyQC 应收账期分析的查询条件录入窗体。
	/// </summary>
	public class Rs_AgePeriodAnalyQC : FrmQueryConditionInput
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Rs_AgePeriodAnalyQC()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// Rs_AgePeriodAnalyQC
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Rs_AgePeriodAnalyQC";
			this.Name = "Rs_AgePeriodAnalyQC";
			this.QcInputGridName = "QcInputGrid";
			this.StateExplain = false;

		}
		#endregion

		/// <summary>
		/// 响应恢复缺省设置按钮，恢复按钮的处理由FrmQueryConditionInput类提供的
		/// 恢复到缺省设置为InputControlResume()方法实现，并同时恢复网格到缺省设置。
		/// </summary>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			// Both the input controls and the grid are reset, so neither keeps the user's edits.
			this.InputControlResume();
			GridInput QueryConditionGrid = FindControl(this.QcInputGridName) as GridInput;
			QueryConditionGrid.GridResume();
		}
		
		/// <summary>
		/// 响应确定按钮：通过CreateGridQueryCondition()(创建网格录入查询条件)生成查询条件，
		/// 将查询条件表复制为LimitQueryCondition表，再通过CreateQueryConditionString()
		/// (创建返回查询条件串)生成返回条件，最后将LimitQueryCondition表加入查询条件并关闭窗体。
		/// </summary>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// On failure the dialog stays open and no copy is made.
			if (this.CreateGridQueryCondition() == false )
				return ;
			DataTable LimitDataTable; 
			if ( this.QueryCondition != null )
			{
				// The copy is taken before CreateQueryConditionString runs, so it holds the grid
				// condition as built by CreateGridQueryCondition.
				LimitDataTable = this.QueryCondition.Tables["QueryCondition"].Copy();
				LimitDataTable.TableName = "LimitQueryCondition" ;
			}
			else
				LimitDataTable = new DataTable("LimitQueryCondition");
			
			if (this.CreateQueryConditionString() == false)
				return ;
			if ( this.QueryCondition != null )
			{
				// When QueryCondition is null, the empty table made above is dropped.
				this.QueryCondition.Tables.Add(LimitDataTable);
			}
			this.Close();
		}
	}
}
