/*
 * Starts the client: builds the shared service object from the data file named in the
 * ServerDataFile app setting, then runs Rs_AgePeriodAnalyList as the main window.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Rs
{
    /// <summary>
    /// 程序入口：连接服务端（数据文件由设置 ServerDataFile 给出，相对于程序目录），打开应收账期分析列表。
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // A relative setting is joined to the program folder, an absolute one is kept as
            // given, and a missing setting makes Path.Combine throw ArgumentNullException.
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["ServerDataFile"]);
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(dataFile);
            Application.Run(new Rs_AgePeriodAnalyList());
        }
    }
}
