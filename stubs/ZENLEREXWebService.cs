// Stand-in for the application server that the client reaches through StaticVariable.sZENLEREXWebService,
// which is not here. It keeps its data (age brackets and receivables) in an XML data file and answers the
// object codes of the receivables age-period screens; any other code answers false with its reason.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ZENLEREX.Win.Common
{
    public class ZENLEREXWebService
    {
        private readonly string dataFile;
        private readonly DataSet data = new DataSet("ServerData");

        public ZENLEREXWebService(string dataFile)
        {
            this.dataFile = dataFile;
            DataTable brackets = data.Tables.Add("AgePeriod");
            brackets.Columns.Add("AgePeriodID", typeof(int));
            brackets.Columns.Add("StartAge", typeof(int));
            brackets.Columns.Add("EndAge", typeof(int));
            brackets.Columns.Add("SEAges", typeof(string));
            DataTable receivables = data.Tables.Add("Receivable");
            receivables.Columns.Add("CustomerName", typeof(string));
            receivables.Columns.Add("Age", typeof(int));
            receivables.Columns.Add("BillDate", typeof(DateTime));
            receivables.Columns.Add("Amount", typeof(decimal));
            data.ReadXml(dataFile, XmlReadMode.IgnoreSchema);
            data.AcceptChanges();
        }

        /// <summary>
        /// Runs the object named by the first table of dsSend. True with the result tables in dsRet, or false
        /// with table Exception whose first row's Message says why.
        /// </summary>
        public bool Execute(DataSet dsSend, ref DataSet dsRet)
        {
            dsRet = new DataSet();
            string objectCode = dsSend.Tables[0].TableName;
            try
            {
                switch (objectCode)
                {
                    case "Rs_AgePeriodSet_QueryAll":
                        DataTable grid = new DataView(data.Tables["AgePeriod"], "", "StartAge", DataViewRowState.CurrentRows).ToTable("GridDataTable");
                        grid.Columns.Add("Age", typeof(int), "StartAge");
                        dsRet.Tables.Add(grid);
                        return true;
                    case "Rs_AgePeriodSet_Insert":
                        ReplaceBrackets(dsSend.Tables["GridDataTable"]);
                        return true;
                    case "Rs_AgePeriodAnalyList_Query":
                        DataTable condition = dsSend.Tables["QueryCondition"];
                        dsRet.Tables.Add(Analyse(condition == null ? "" : condition.Rows[0]["Condition"].ToString()));
                        return true;
                    default:
                        throw new NotSupportedException("服务端没有对象 " + objectCode + "。");
                }
            }
            catch (Exception e)
            {
                data.RejectChanges();
                dsRet = new DataSet();
                DataTable exception = dsRet.Tables.Add("Exception");
                exception.Columns.Add("Message");
                exception.Rows.Add(objectCode + "：" + e.Message);
                return false;
            }
        }

        private void ReplaceBrackets(DataTable sent)
        {
            DataTable brackets = data.Tables["AgePeriod"];
            brackets.Clear();
            foreach (DataRow sentRow in sent.Rows)
            {
                DataRow bracket = brackets.NewRow();
                foreach (DataColumn column in brackets.Columns)
                    bracket[column] = sentRow[column.ColumnName];
                brackets.Rows.Add(bracket);
            }
            data.WriteXml(dataFile);
            data.AcceptChanges();
        }

        /// <summary>Count and amount, per bracket, of the receivables that meet the condition.</summary>
        private DataTable Analyse(string filter)
        {
            DataRow[] receivables = data.Tables["Receivable"].Select(filter);
            DataTable result = new DataTable("ReturnTable");
            result.Columns.Add("SEAges", typeof(string));
            result.Columns.Add("BillCount", typeof(int));
            result.Columns.Add("Amount", typeof(decimal));
            foreach (DataRow bracket in data.Tables["AgePeriod"].Select("", "StartAge"))
            {
                List<DataRow> inBracket = receivables.Where(r => (int)r["Age"] >= (int)bracket["StartAge"] && (int)r["Age"] <= (int)bracket["EndAge"]).ToList();
                result.Rows.Add(bracket["SEAges"], inBracket.Count, inBracket.Sum(r => (decimal)r["Amount"]));
            }
            return result;
        }
    }
}
