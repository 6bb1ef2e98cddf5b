using System;
using System.Drawing;
using System.Windows.Forms;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// The window of the device tests: the state of the connection, the lines received, and a
    /// line to send.
    /// </summary>
    public class LineTestDialog : Form
    {
        internal Label stateLabel;
        internal ListBox linesList;
        internal TextBox sendBox;
        internal Button sendButton;

        public LineTestDialog(string title, Action<string> send)
        {
            stateLabel = new Label() { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
            linesList = new ListBox() { Dock = DockStyle.Fill, IntegralHeight = false };
            sendBox = new TextBox() { Dock = DockStyle.Fill };
            sendButton = new Button() { Dock = DockStyle.Right, Text = "Send" };
            sendButton.Click += (sender, e) => send(sendBox.Text);

            var sendPanel = new Panel() { Dock = DockStyle.Bottom, Height = 26 };
            sendPanel.Controls.Add(sendBox);
            sendPanel.Controls.Add(sendButton);
            Controls.Add(linesList);
            Controls.Add(sendPanel);
            Controls.Add(stateLabel);

            Text = title;
            Size = new Size(480, 360);
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = sendButton;
        }

        /// <summary>
        /// Shows a line received; from any thread.
        /// </summary>
        protected void AddLine(string line)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(AddLine), line);
                return;
            }
            linesList.Items.Add(line);
            linesList.TopIndex = linesList.Items.Count - 1;
        }

        /// <summary>
        /// Shows the state of the connection; from any thread.
        /// </summary>
        protected void ShowState(string state)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(ShowState), state);
                return;
            }
            stateLabel.Text = state;
        }
    }
}
