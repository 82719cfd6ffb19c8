using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Rs.Tests
{
    /// <summary>
    /// Shows a form modally and plays steps against the open windows, one a timer tick. A step that opens a
    /// modal window blocks until a later step closes it; when the steps run out or one fails, what is still
    /// open is closed.
    /// </summary>
    internal static class Ui
    {
        public static void Run(Form form, params Action[] steps)
        {
            Queue<Action> queue = new Queue<Action>(steps);
            ExceptionDispatchInfo failure = null;
            ThreadExceptionEventHandler record = (sender, e) => failure = failure ?? ExceptionDispatchInfo.Capture(e.Exception);
            Application.ThreadException += record;
            // Each step has a timer of its own, started before the step runs, so the next step comes while
            // this one waits in a modal window.
            System.Windows.Forms.Timer pending = null;
            Action next = null;
            next = () =>
            {
                System.Windows.Forms.Timer timer = pending = new System.Windows.Forms.Timer { Interval = 150 };
                timer.Tick += (sender, e) =>
                {
                    timer.Dispose();
                    Action step = queue.Count == 0 || failure != null ? null : queue.Dequeue();
                    next();
                    try
                    {
                        if (step != null)
                            step();
                        else
                            foreach (Form open in Application.OpenForms.Cast<Form>().Reverse().ToList())
                                open.Close();
                    }
                    catch (Exception exception) { failure = failure ?? ExceptionDispatchInfo.Capture(exception); }
                };
                timer.Start();
            };
            next();
            form.ShowDialog();
            pending.Dispose();
            Application.ThreadException -= record;
            if (failure != null)
                failure.Throw();
        }

        public static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Last();
        }

        /// <summary>Closes the open message window and gives its text.</summary>
        public static string CloseMessage()
        {
            MessageWindow window = Open<MessageWindow>();
            window.Close();
            return CommonFunction.AllControls(window).OfType<Label>().Single().Text;
        }

        /// <summary>A key pressed on a control, as the form's key preview and the control receive it.</summary>
        public static void Key(Control control, Keys key)
        {
            object[] message = { Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero) };
            typeof(Control).GetMethod("ProcessKeyMessage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, message);
        }

        /// <summary>A command key (Enter, Esc) pressed on a control, before it is dispatched.</summary>
        public static void CommandKey(Control control, Keys key)
        {
            Message message = Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            control.PreProcessMessage(ref message);
        }

        public static void Click(ToolBar toolBar, string tag)
        {
            ToolBarButton button = toolBar.Buttons.Cast<ToolBarButton>().Single(b => tag.Equals(b.Tag));
            typeof(ToolBar).GetMethod("OnButtonClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(button) });
        }

        /// <summary>Types text into a cell: Enter opens the editor, Enter ends the edit.</summary>
        public static void Type(C1FlexGrid grid, int row, string column, string text)
        {
            grid.Row = row;
            grid.Col = grid.Cols.IndexOf(column);
            CommandKey(grid, Keys.Enter);
            TextBox editor = grid.Controls.OfType<TextBox>().Single(box => box.Visible);
            editor.Text = text;
            CommandKey(editor, Keys.Enter);
        }

        /// <summary>The data rows with a value in the first column, their cells joined by "|".</summary>
        public static string[] Rows(C1FlexGrid grid, params string[] columns)
        {
            return Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).Where(r => grid[r, columns[0]] != null)
                .Select(r => string.Join("|", columns.Select(c => grid[r, c]))).ToArray();
        }
    }
}
