/*
 * A modal replacement for MessageBox with Chinese button captions. The constructor builds a
 * self-sizing dialog from a MessageBoxButtons value and a MessageBoxIcon, and the static Show
 * creates it, shows it modally, disposes it and returns the DialogResult of the button pressed.
 * Buttons are chosen by indexing two tables with the enum values: ButtonResults by the buttons
 * value, and ButtonTexts by each result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
    /// <summary>
    /// 消息窗口：模态显示提示与按钮，返回所按的按钮。
    /// </summary>
    public class MessageWindow : Form
    {
        // 按 MessageBoxButtons 的取值排列
        private static readonly DialogResult[][] ButtonResults =
        {
            new[] { DialogResult.OK },
            new[] { DialogResult.OK, DialogResult.Cancel },
            new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore },
            new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel },
            new[] { DialogResult.Yes, DialogResult.No },
            new[] { DialogResult.Retry, DialogResult.Cancel },
        };

        /// <summary>
        /// Indexed by DialogResult value: None (0) has no text, and OK (1) to No (7) follow the
        /// enum order.
        /// </summary>
        private static readonly string[] ButtonTexts = { "", "确定", "取消", "中止", "重试", "忽略", "是", "否" };

        private MessageWindow(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Hand and Stop share Error's value, Exclamation shares Warning's and Asterisk shares
            // Information's, so they get the same picture; None shows no picture.
            Icon systemIcon = icon == MessageBoxIcon.Error ? SystemIcons.Error : icon == MessageBoxIcon.Warning ? SystemIcons.Warning
                : icon == MessageBoxIcon.Question ? SystemIcons.Question : icon == MessageBoxIcon.Information ? SystemIcons.Information : null;
            FlowLayoutPanel layout = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            FlowLayoutPanel message = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            if (systemIcon != null)
                message.Controls.Add(new PictureBox { Image = systemIcon.ToBitmap(), Size = systemIcon.Size });
            // Text wraps at 480 pixels wide; height 0 sets no limit, so a long message makes the
            // dialog taller.
            message.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(480, 0), Margin = new Padding(8) });
            FlowLayoutPanel buttonPanel = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
            // Example: YesNo is 4, giving Yes and No, which index ButtonTexts at 6 and 7 for 是 and
            // 否.
            foreach (DialogResult result in ButtonResults[(int)buttons])
                buttonPanel.Controls.Add(new Button { Text = ButtonTexts[(int)result], DialogResult = result });
            layout.Controls.Add(message);
            layout.Controls.Add(buttonPanel);
            Controls.Add(layout);
            // Enter presses the first button and Esc the last. For YesNo these are Yes and No;
            // with OK alone both are the same button.
            AcceptButton = (IButtonControl)buttonPanel.Controls[0];
            CancelButton = (IButtonControl)buttonPanel.Controls[buttonPanel.Controls.Count - 1];
        }

        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The window is disposed when the dialog closes, after its result has been read.
            using (MessageWindow window = new MessageWindow(text, title, buttons, icon))
                return window.ShowDialog();
        }
    }
}
