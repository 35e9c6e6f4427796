namespace DocumentScanner
{
    /// <summary>
    /// The formats that a captured image can be saved as.
    /// </summary>
    public enum Format
    {
        Jpeg,
        Png,
        Bmp,
        Tiff,
        Pdf,
    }
}
