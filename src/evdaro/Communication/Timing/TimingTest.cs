/*
 * Connects a test window to a Timing. Its lines and connection state are shown in the window, and
 * Send goes to SendEncapsulated. The handlers are removed on FormClosed, so a closed window no
 * longer gets events.
 */
using System;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// Tests the connection to a timing device: shows its state and the lines received, and
    /// sends a typed line.
    /// </summary>
    public class TimingTest : LineTestDialog
    {
        readonly Timing timing;

        public TimingTest(Timing timing) : base(timing.Settings.ToString(), timing.SendEncapsulated)
        {
            this.timing = timing;
            timing.LineReceived += Timing_LineReceived;
            timing.PortConnectionStateChanged += Timing_PortConnectionStateChanged;
            FormClosed += (sender, e) =>
            {
                timing.LineReceived -= Timing_LineReceived;
                timing.PortConnectionStateChanged -= Timing_PortConnectionStateChanged;
            };
            // Called once directly, so the label shows the current state before any change is
            // reported.
            Timing_PortConnectionStateChanged(null, null);
        }

        void Timing_LineReceived(object sender, LineReceivedEventArgs e)
        {
            AddLine(e.Line);
        }

        void Timing_PortConnectionStateChanged(object sender, PortConnectionStateChangedEventArgs e)
        {
            // This may run on the connection's thread; ShowState marshals to the window's thread
            // itself.
            ShowState(timing.Settings + ": " + timing.ConnectionState);
        }
    }
}
