/*
 * Builds the request DataSet for the server: its first table is empty and carries the object code
 * only as its name, and callers append their own tables after it.
 */
using System.Data;

namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 发往服务端的数据集。
    /// </summary>
    public class AccessDataSet
    {
        /// <summary>
        /// 生成请求数据集：第一张表以服务端对象代码为名，调用者再加入自己的表。
        /// </summary>
        public DataSet CreatInDataSet(string objectCode)
        {
            DataSet dsSend = new DataSet();
            dsSend.Tables.Add(objectCode);
            return dsSend;
        }
    }
}
