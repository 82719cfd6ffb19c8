/*
 * Drives the receivables age-period screens through Ui.Run, each test on its own copy of
 * ServerData.xml served by the in-process ZENLEREXWebService. The list screen either asks for a
 * condition through its dialog or uses one handed to it, then shows count and amount per age
 * bracket. The bracket screen works out each bracket's label from the start ages typed in, deletes
 * rows, saves and previews. Each lambda passed to Ui.Run is one step, so a step that opens a modal
 * window is checked by the steps after it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Rs.Tests
{
    /// <summary>The screens as the program joins them, on a copy of the server's data file.</summary>
    public class ScreensTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test works on a fresh temporary
        /// copy, and a saved bracket change never reaches another test.
        /// </summary>
        private readonly string dataFile = Path.GetTempFileName();

        public ScreensTests()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"), dataFile, true);
            // The static service is replaced before any screen is built, so every screen's server
            // call reads and writes this test's copy.
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(dataFile);
        }

        /// <summary>
        /// The cast to GridInput lets a step set a condition cell by row and column name; row 1
        /// holds the name text, and rows 2 and 3 hold the bill dates.
        /// </summary>
        private static GridInput ConditionGrid(Rs_AgePeriodAnalyQC dialog)
        {
            return (GridInput)dialog.FindControl(dialog.QcInputGridName);
        }

        [Fact]
        public void StartOpensTheDialogAndOkShowsEachBracketsFigures()
        {
            Rs_AgePeriodAnalyList list = new Rs_AgePeriodAnalyList();
            Ui.Run(list,
                () =>
                {
                    Rs_AgePeriodAnalyQC dialog = Ui.Open<Rs_AgePeriodAnalyQC>();
                    ConditionGrid(dialog)[1, "Value"] = "张";
                    dialog.OkButton.PerformClick();
                },
                () =>
                {
                    Assert.Empty(Application.OpenForms.OfType<Rs_AgePeriodAnalyQC>());
                    // Rows are read as SEAges|BillCount|Amount, one per bracket in StartAge order;
                    // brackets with no bill still appear with 0 and 0.
                    Assert.Equal(new[] { "18-29岁|2|1650.00", "30-44岁|0|0", "45岁以上|0|0" }, Ui.Rows(list.gridQuery1, "SEAges", "BillCount", "Amount"));
                    // The condition text shown to the user includes the default date range even
                    // though only the name was typed.
                    Assert.Equal("客户名称包含 张，开票日期从 2026-01-01，开票日期至 2026-12-31", list.BrowseRowQueryCondition[0, "QueryCondition"]);
                    Ui.Click(list.toolBarBase, "QueryButton");
                },
                () =>
                {
                    // Wildcards and quotes in a value are taken as themselves.
                    Rs_AgePeriodAnalyQC dialog = Ui.Open<Rs_AgePeriodAnalyQC>();
                    // An unescaped quote would make DataTable.Select throw on the server, which
                    // would answer with an Exception table instead of three zero rows.
                    ConditionGrid(dialog)[1, "Value"] = "%'";
                    dialog.OkButton.PerformClick();
                },
                () => Assert.Equal(new[] { "18-29岁|0|0", "30-44岁|0|0", "45岁以上|0|0" }, Ui.Rows(list.gridQuery1, "SEAges", "BillCount", "Amount")));
        }

        [Fact]
        public void ABadDateIsRefusedDefaultsComeBackAndCancelLeavesTheList()
        {
            Rs_AgePeriodAnalyList list = new Rs_AgePeriodAnalyList();
            Ui.Run(list,
                () =>
                {
                    Rs_AgePeriodAnalyQC dialog = Ui.Open<Rs_AgePeriodAnalyQC>();
                    ConditionGrid(dialog)[1, "Value"] = "张";
                    // Month 13 is refused before any query runs, with the cell's caption in the
                    // message.
                    ConditionGrid(dialog)[2, "Value"] = "2026-13-45";
                    dialog.OkButton.PerformClick();
                },
                () => Assert.Equal("开票日期从：2026-13-45 不是日期！", Ui.CloseMessage()),
                () =>
                {
                    Rs_AgePeriodAnalyQC dialog = Ui.Open<Rs_AgePeriodAnalyQC>();
                    dialog.DefaultButton.PerformClick();
                    // Defaults clear the name and put back the whole-year date range.
                    Assert.Equal(new object[] { null, "2026-01-01", "2026-12-31" }, new[] { 1, 2, 3 }.Select(r => ConditionGrid(dialog)[r, "Value"]));
                    dialog.CancelButton.PerformClick();
                },
                () =>
                {
                    Assert.Empty(Application.OpenForms.OfType<Rs_AgePeriodAnalyQC>());
                    // After a refused OK and a Cancel, no condition was stored and the grid stays
                    // empty.
                    Assert.Null(list.QueryCondition);
                    Assert.Empty(Ui.Rows(list.gridQuery1, "SEAges"));
                });
        }

        [Fact]
        public void ACallersConditionQueriesWithoutTheDialogAndRefreshUsesSavedBrackets()
        {
            DataSet condition = new DataSet();
            condition.Tables.Add("QueryCondition").Columns.Add("Condition");
            condition.Tables[0].Rows.Add("BillDate >= #01/01/2026#");
            // With a condition already given, ShowFormQuery queries at once without opening the
            // dialog.
            Rs_AgePeriodAnalyList list = new Rs_AgePeriodAnalyList { QueryCondition = condition, ShowFormQuery = true };
            Ui.Run(list,
                () =>
                {
                    Assert.Empty(Application.OpenForms.OfType<Rs_AgePeriodAnalyQC>());
                    Assert.Equal(new[] { "18-29岁|3|1950.00", "30-44岁|2|2360.50", "45岁以上|1|2300.00" }, Ui.Rows(list.gridQuery1, "SEAges", "BillCount", "Amount"));
                    DataSet dsSend = new AccessDataSet().CreatInDataSet("Rs_AgePeriodSet_Insert"), dsRet = null;
                    DataTable brackets = dsSend.Tables.Add("GridDataTable");
                    // The columns are untyped, but ReplaceBrackets copies each value into the
                    // server's int columns.
                    foreach (string column in new[] { "AgePeriodID", "StartAge", "EndAge", "SEAges" })
                        brackets.Columns.Add(column);
                    brackets.Rows.Add(1, 0, 39, "0-39岁");
                    // int.MaxValue as EndAge leaves the last bracket open, because Analyse keeps
                    // ages up to and including EndAge.
                    brackets.Rows.Add(2, 40, int.MaxValue, "40岁以上");
                    Assert.True(StaticVariable.sZENLEREXWebService.Execute(dsSend, ref dsRet));
                    Ui.Click(list.toolBarBase, "RefreshButton");
                    // The new first bracket's 5 and 4310.50 are the old first two brackets' 3+2
                    // and 1950.00+2360.50, and the second bracket keeps the old last one's
                    // figures.
                    Assert.Equal(new[] { "0-39岁|5|4310.50", "40岁以上|1|2300.00" }, Ui.Rows(list.gridQuery1, "SEAges", "BillCount", "Amount"));
                });
        }

        [Fact]
        public void AServerFailureShowsItsMessage()
        {
            DataSet condition = new DataSet();
            condition.Tables.Add("QueryCondition").Columns.Add("Condition");
            condition.Tables[0].Rows.Add("");
            // The unknown code reaches the server's default case, whose exception text comes back
            // prefixed by the object code and a full-width colon.
            Rs_AgePeriodAnalyList list = new Rs_AgePeriodAnalyList { QueryCondition = condition, ShowFormQuery = true, ServerQueryOperationObjectCode = "Rs_Unknown" };
            Ui.Run(list, () => Assert.Equal("Rs_Unknown：服务端没有对象 Rs_Unknown。", Ui.CloseMessage()));
        }

        [Fact]
        public void BracketsAreWorkedOutRefusedDeletedAndSaved()
        {
            Rs_AgePeriodSet form = new Rs_AgePeriodSet();
            GridInput grid = (GridInput)CommonFunction.FindControl(form, "gridInputAddRow");
            Ui.Run(form,
                () =>
                {
                    Assert.Equal(new[] { "18|18-29岁", "30|30-44岁", "45|45岁以上" }, Ui.Rows(grid, "Age", "SEAges"));
                    Ui.Type(grid, 4, "Age", "60");
                    // Each label runs from a row's start age to one less than the next row's
                    // start, so typing 60 turns 45岁以上 into 45-59岁, and the last row is labelled
                    // 以上.
                    Assert.Equal(new[] { "18|18-29岁", "30|30-44岁", "45|45-59岁", "60|60岁以上" }, Ui.Rows(grid, "Age", "SEAges"));
                    // After the edit the cursor moves to the next, empty row.
                    Assert.Equal(5, grid.Row);
                    Ui.Type(grid, 5, "Age", "50");
                },
                () => Assert.Equal("年龄应从小到大！", Ui.CloseMessage()),
                () =>
                {
                    // The refused 50 stays in the cell, so the next step retypes it rather than
                    // starting from blank.
                    Assert.Equal("50", grid[5, "Age"]);
                    // A letter O in place of a zero is refused as not an integer.
                    Ui.Type(grid, 5, "Age", "5O");
                },
                () => Assert.Equal("年龄应为整数！", Ui.CloseMessage()),
                () =>
                {
                    Assert.Equal(5, grid.Row);
                    Ui.Click(form.toolBarBase, "DelButton");
                    // The first delete removes the refused row 5; moving to row 2 then deletes the
                    // 30 bracket, so 18 stretches to 44.
                    grid.Row = 2;
                    Ui.Click(form.toolBarBase, "DelButton");
                    Assert.Equal(new[] { "18|18-44岁", "45|45-59岁", "60|60岁以上" }, Ui.Rows(grid, "Age", "SEAges"));
                    Ui.Key(grid, Keys.F6);
                },
                () => Assert.Equal("保存完毕！", Ui.CloseMessage()),
                () =>
                {
                    string saved = File.ReadAllText(dataFile);
                    Assert.Contains("<SEAges>18-44岁</SEAges>", saved);
                    // The save rewrites the whole AgePeriod table, so the deleted bracket's label
                    // is gone from the file.
                    Assert.DoesNotContain("30-44岁", saved);
                    Assert.Equal(new[] { "18|18-44岁", "45|45-59岁", "60|60岁以上" }, Ui.Rows(grid, "Age", "SEAges"));
                });
        }

        [Fact]
        public void PreviewDrawsTheCaptionsAndEveryBracket()
        {
            Rs_AgePeriodSet form = new Rs_AgePeriodSet();
            Ui.Run(form,
                () => Ui.Click(form.toolBarBase, "PrintViewButton"),
                () =>
                {
                    PrintPreviewDialog preview = Ui.Open<PrintPreviewDialog>();
                    PreviewPrintController controller = new PreviewPrintController();
                    preview.Document.PrintController = controller;
                    // PreviewPrintController renders the page into an image instead of sending it
                    // to a printer.
                    preview.Document.Print();
                    Bitmap page = (Bitmap)controller.GetPreviewPageInfo().Single().Image;
                    // Each printed line is a band of inked pixel rows: the captions, then the three brackets.
                    int bands = 0;
                    bool inked = false;
                    // Only the top-left quarter of the page is scanned, and all four printed lines
                    // must begin inside it.
                    for (int y = 0; y < page.Height / 2; y++)
                    {
                        bool ink = Enumerable.Range(0, page.Width / 2).Any(x => page.GetPixel(x, y).GetBrightness() < 0.5f);
                        // A band is counted where a row with ink follows a row without, so a line
                        // many pixels tall counts once.
                        if (ink && !inked)
                            bands++;
                        inked = ink;
                    }
                    Assert.Equal(4, bands);
                });
        }

        [Fact]
        public void F1ShowsEachScreensHelpAndExitAndEscClose()
        {
            // Without a condition, this list opens the condition dialog only through its toolbar,
            // so F1 can be pressed on the grid at once.
            Rs_AgePeriodAnalyList list = new Rs_AgePeriodAnalyList { ShowFormQuery = true };
            Ui.Run(list,
                () => Ui.Key(list.gridQuery1, Keys.F1),
                () => Assert.Contains("查询  录入查询条件", Ui.CloseMessage()),
                () => Ui.Click(list.toolBarBase, "AgeSetButton"),
                () => Ui.Key(CommonFunction.FindControl(Ui.Open<Rs_AgePeriodSet>(), "gridInputAddRow"), Keys.F1),
                () => Assert.Contains("保存  保存分析年龄段定义(F6)", Ui.CloseMessage()),
                () => Ui.Click(Ui.Open<Rs_AgePeriodSet>().toolBarBase, "ExitButton"),
                () =>
                {
                    Assert.Empty(Application.OpenForms.OfType<Rs_AgePeriodSet>());
                    // Esc on the list's grid closes the list itself, which the Visible check
                    // confirms.
                    Ui.Key(list.gridQuery1, Keys.Escape);
                    Assert.False(list.Visible);
                });
        }
    }
}
