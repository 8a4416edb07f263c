namespace PADeviceClient
{
    /// <summary>The direction of a card record, as the device sends it.</summary>
    public enum EntryType : byte
    {
        IN = 0,
    }

    /// <summary>The reader of a card record, as the device sends it.</summary>
    public enum ReaderType : byte
    {
        MAIN_READER = 0,
    }
}
