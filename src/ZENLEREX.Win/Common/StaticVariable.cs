/*
 * Holds process-wide client state: the service object, which stays null until Program sets it at
 * startup; the message title; and the appearance DataSet, which is read from XML on first use and
 * then cached.
 */
using System;
using System.Data;
using System.IO;

namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 客户端全局变量。
    /// </summary>
    public static class StaticVariable
    {
        /// <summary>应用服务端，由程序启动时给出</summary>
        public static ZENLEREXWebService sZENLEREXWebService;

        /// <summary>消息窗口标题</summary>
        public static string MessageBoxTitle = "系统提示";

        private static DataSet inputControlsStyles;

        /// <summary>
        /// 控件组外观：程序目录下的 InputControlsStyles.xml，按外观编码给出网格的列（表 Column）
        /// 与查询条件（表 Condition）。
        /// </summary>
        public static DataSet InputControlsStyles
        {
            get
            {
                // Loaded once on the first read and shared by every grid and condition dialog for
                // the rest of the process, so changes to the file take effect only after a
                // restart; a missing file makes ReadXml throw.
                if (inputControlsStyles == null)
                {
                    inputControlsStyles = new DataSet();
                    inputControlsStyles.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputControlsStyles.xml"));
                }
                return inputControlsStyles;
            }
        }
    }
}
