namespace evdaro.Communication
{
    /// <summary>
    /// None: the stream carries text lines. Binary and Json: it carries framed objects.
    /// </summary>
    public enum StreamSerializationModes
    {
        None,
        Binary,
        Json
    }
}
