/*
 * Gives input forms shared behaviour. CommonlyInputInitialize passes one appearance code and
 * operation state to every GridInput inside the form, the print methods turn a C1FlexGrid into a
 * PrintDocument laid out row by row, and F1 lists the toolbar buttons. Page settings are kept per
 * appearance code in one static dictionary for the whole process, so a page setup made for a code
 * is reused by later previews and prints with that code on any form. While printing, the next row
 * to print lives in a variable shared by the begin-print and page handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// 录入窗体基类：按外观编码初始化网格，打印网格，F1 显示工具栏各按钮的帮助。
    /// </summary>
    public class FrmBaseInput : Form
    {
        // 各外观编码的页面设置
        private static readonly Dictionary<string, PageSettings> PageSettingsByCode = new Dictionary<string, PageSettings>();

        public FrmBaseInput()
        {
            // Lets the form's OnKeyDown see keys first even while a child such as a grid has
            // focus; the F1 help depends on this.
            KeyPreview = true;
        }

        /// <summary>是否显示操作状态说明</summary>
        public bool StateExplain { get; set; }

        /// <summary>
        /// 以外观编码设置窗体中各录入网格的列，并交给它们操作状态。
        /// </summary>
        public void CommonlyInputInitialize(string stylesCode, int operationState)
        {
            // Every GridInput below the form, at any depth, gets the same code, and setting
            // GridStylesCode rebuilds that grid's columns at once.
            foreach (GridInput grid in CommonFunction.AllControls(this).OfType<GridInput>())
            {
                grid.OperationState = operationState;
                grid.GridStylesCode = stylesCode;
            }
        }

        /// <summary>该外观编码的页面设置</summary>
        public void PrintSetupOperation(string stylesCode)
        {
            // The dialog edits the PageSettings object held in the dictionary, and
            // CreatePrintDocument hands that same object to each new document.
            using (PageSetupDialog dialog = new PageSetupDialog { PageSettings = PageSettingsOf(stylesCode) })
                dialog.ShowDialog(this);
        }

        /// <summary>预览网格的打印</summary>
        public void PrintViewOperation(string stylesCode, Control grid)
        {
            // The cast throws InvalidCastException if the control passed is not a C1FlexGrid;
            // PrintOperation does the same.
            using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = CreatePrintDocument(stylesCode, (C1FlexGrid)grid) })
                dialog.ShowDialog(this);
        }

        /// <summary>选择打印机后打印网格</summary>
        public void PrintOperation(string stylesCode, Control grid)
        {
            PrintDocument document = CreatePrintDocument(stylesCode, (C1FlexGrid)grid);
            using (PrintDialog dialog = new PrintDialog { Document = document })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    document.Print();
        }

        private static PageSettings PageSettingsOf(string stylesCode)
        {
            // A null code makes the dictionary throw ArgumentNullException.
            if (!PageSettingsByCode.ContainsKey(stylesCode))
                PageSettingsByCode[stylesCode] = new PageSettings();
            return PageSettingsByCode[stylesCode];
        }

        /// <summary>
        /// 网格的打印文档：每页先印标题行，再接着印数据行，印不下的留到下一页。
        /// </summary>
        private static PrintDocument CreatePrintDocument(string stylesCode, C1FlexGrid grid)
        {
            PrintDocument document = new PrintDocument { DefaultPageSettings = PageSettingsOf(stylesCode) };
            int next = grid.Rows.Fixed;
            // Both handlers capture next. BeginPrint resets it to the first data row, so printing
            // the same document again, as the preview window's print button does, starts from the
            // top.
            document.BeginPrint += (sender, e) => next = grid.Rows.Fixed;
            document.PrintPage += (sender, e) =>
            {
                // Each line is 1.5 times the font height, and the fixed caption rows are repeated
                // at the top of every page.
                float lineHeight = grid.Font.GetHeight(e.Graphics) * 1.5f, y = e.MarginBounds.Top;
                for (int r = 0; r < grid.Rows.Fixed; r++, y += lineHeight)
                    PrintRow(grid, r, e, y);
                // Data rows are added only while the whole line fits above the bottom margin.
                // Example: with line height 18, margins 100 to 1000 and one caption row at 100,
                // data rows go at 118 up to 982, which is 49 rows; the 50th would end at 1018.
                for (; next < grid.Rows.Count && y + lineHeight <= e.MarginBounds.Bottom; next++, y += lineHeight)
                    PrintRow(grid, next, e, y);
                // The page handler is called again while rows remain, and the next page continues
                // from next.
                e.HasMorePages = next < grid.Rows.Count;
            };
            return document;
        }

        private static void PrintRow(C1FlexGrid grid, int row, PrintPageEventArgs e, float y)
        {
            float x = e.MarginBounds.Left;
            // x advances by every column's width, so a hidden column of width 0 adds nothing and
            // prints nothing. Fixed columns are not printed, and a null cell prints as empty text.
            for (int c = grid.Cols.Fixed; c < grid.Cols.Count; x += grid.Cols[c].Width, c++)
                if (grid.Cols[c].Width > 0)
                    e.Graphics.DrawString(Convert.ToString(grid[row, c]), grid.Font, Brushes.Black, x, y);
        }

        /// <summary>F1：显示窗体工具栏各按钮的文字与提示。</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                StringBuilder help = new StringBuilder();
                // Buttons of every ToolBar in the form are listed in control order, one line per
                // button, with separators skipped.
                foreach (ToolBar toolBar in CommonFunction.AllControls(this).OfType<ToolBar>())
                    foreach (ToolBarButton button in toolBar.Buttons)
                        if (button.Style != ToolBarButtonStyle.Separator)
                            help.AppendLine(button.Text + "  " + button.ToolTipText);
                MessageWindow.Show(help.ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Runs for F1 too, so KeyDown handlers still receive the key.
            base.OnKeyDown(e);
        }
    }
}
