/*
 * Writes a text into the last row of every grid below a control that has a column of the given
 * name, for example the list form's one-row query-condition bar with its QueryCondition column;
 * grids without that column are left alone.
 */
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 公用处理。
    /// </summary>
    public class CommonProcess
    {
        /// <summary>在控件的浏览行（含名为 name 之列的网格）中该列显示 text。</summary>
        public void BrowseRowData(Control control, string name, string text)
        {
            foreach (C1FlexGrid browseRow in CommonFunction.AllControls(control).OfType<C1FlexGrid>())
                if (browseRow.Cols.IndexOf(name) >= 0)
                    browseRow[browseRow.Rows.Count - 1, name] = text;
        }
    }
}
