namespace evdaro.Communication.Timing
{
    /// <summary>
    /// What kind of impulse a line carries, from its info character and its channel.
    /// </summary>
    public enum ChannelTypes
    {
        /// <summary>blank</summary>
        Regular,
        /// <summary>channel with M: triggered by the keypad</summary>
        Manually,
        /// <summary>m: sent again from the device's memory</summary>
        Duplicated,
        /// <summary>?: no valid start number</summary>
        InvalidBib,
        /// <summary>c or C</summary>
        Cleared,
        /// <summary>d</summary>
        Disqualified,
        /// <summary>i: typed in by hand</summary>
        TypedIn,
        /// <summary>n: a new start number</summary>
        NewBib
    }
}
