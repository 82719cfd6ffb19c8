/*
 * Walks a control tree depth first. AllControls lazily yields each child and then, recursively,
 * that child's descendants, but never the starting control itself. FindControl takes the first
 * control in that order whose Name matches, so with duplicate names the outer or earlier one wins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 公用函数。
    /// </summary>
    public static class CommonFunction
    {
        /// <summary>按名称在控件及其各层子控件中查找，找不到时为 null。</summary>
        public static Control FindControl(Control parent, string name)
        {
            return AllControls(parent).FirstOrDefault(control => control.Name == name);
        }

        /// <summary>控件的各层子控件。</summary>
        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in AllControls(control))
                    yield return child;
            }
        }
    }
}
