/*
 * Lists the timing devices and timer programs. Each member has an explicit number, so reordering
 * the list never changes a value. None is zero, which is the default of an unset field.
 */
namespace evdaro.Communication.Timing
{
    /// <summary>
    /// The timing devices and programs. None: no device chosen.
    /// </summary>
    public enum Devices
    {
        None = 0,
        Alge_Comet_Memotimer = 1,
        Alge_Comet_Stopwatch = 2,
        Alge_S3 = 3,
        Alge_S4_Channel = 4,
        Alge_S4_Sequential = 5,
        Alge_Tdc_4000 = 6,
        Alge_Tdc_8000 = 7,
        Alge_Tdc_8000_ShowJumping = 8,
        Alge_Timy_Speed = 9,
        Alge_Timy_TrackTimer = 10,
        Alge_Tdc_8000_Speed = 11,
        Alge_Timy_Backup = 12,
        Alge_Timy_PCTimer = 13,
        Alge_Timy_Stopwatch = 14,
        Alge_Timy_LapTimer = 15,
        Alge_Timy_ParallelDiff = 16,
        Alge_Tdc_8000_Parallel = 17,
        Alge_Mt1 = 18,
        Alge_Ted2 = 19,
        Alge_Asc3 = 20,
        Microgate_Rei2 = 21
    }
}
