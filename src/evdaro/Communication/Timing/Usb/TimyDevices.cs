namespace evdaro.Communication.Timing.Usb
{
    /// <summary>
    /// The programs of the Timy, with the same numbers as in Devices.
    /// </summary>
    public enum TimyDevices
    {
        Alge_Timy_Speed = Devices.Alge_Timy_Speed,
        Alge_Timy_TrackTimer = Devices.Alge_Timy_TrackTimer,
        Alge_Timy_Backup = Devices.Alge_Timy_Backup,
        Alge_Timy_PCTimer = Devices.Alge_Timy_PCTimer,
        Alge_Timy_Stopwatch = Devices.Alge_Timy_Stopwatch,
        Alge_Timy_LapTimer = Devices.Alge_Timy_LapTimer,
        Alge_Timy_ParallelDiff = Devices.Alge_Timy_ParallelDiff
    }
}
