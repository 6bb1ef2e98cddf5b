namespace evdaro.Communication.Timing.Usb
{
    /// <summary>
    /// Tests the Timy on USB: shows how many are attached and the lines received, and sends a
    /// typed command.
    /// </summary>
    public class TestUi : LineTestDialog
    {
        readonly AlgeTimy timy;

        public TestUi(AlgeTimy timy) : base("Timy USB", timy.SendCommand)
        {
            this.timy = timy;
            timy.LineReceived += Timy_LineReceived;
            timy.DeviceConnectionStateChanged += Timy_DeviceConnectionStateChanged;
            FormClosed += (sender, e) =>
            {
                timy.LineReceived -= Timy_LineReceived;
                timy.DeviceConnectionStateChanged -= Timy_DeviceConnectionStateChanged;
            };
            Timy_DeviceConnectionStateChanged(null, null);
        }

        void Timy_LineReceived(object sender, LineReceivedEventArgs e)
        {
            AddLine(e.Line);
        }

        void Timy_DeviceConnectionStateChanged(object sender, DeviceChangedEventArgs e)
        {
            ShowState((timy.UsbEnabled ? "USB on" : "USB off") + ", " + timy.CountConnectedDevices + " Timy");
        }
    }
}
