namespace DocumentScanner
{
    /// <summary>
    /// How readily BitmapExtensions.IsBlank counts a page as blank; a higher level counts more pages.
    /// </summary>
    public enum BlankDetectionLevels
    {
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh,
    }
}
