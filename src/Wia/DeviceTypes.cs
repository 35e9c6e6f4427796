namespace DocumentScanner.Wia
{
    /// <summary>
    /// The WIA device type: the upper 16 bits of the device's type property (5).
    /// </summary>
    public enum DeviceTypes
    {
        Default = 0,
        Scanner = 1,
        Camera = 2,
        Video = 3,
    }
}
