using System.Drawing;
using System.Drawing.Imaging;
using DocumentScanner;
using Xunit;

public class BitmapExtensionsTests
{
    /// <summary>White on top, the given colour on the bottom half.</summary>
    static Bitmap Page(Color bottom)
    {
        var bitmap = new Bitmap(20, 20, PixelFormat.Format24bppRgb);
        using (var g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);
            using (var brush = new SolidBrush(bottom)) g.FillRectangle(brush, 0, 10, 20, 10);
        }
        return bitmap;
    }

    [Fact]
    public void WhitePageIsBlankAndDrawnPageIsNot()
    {
        using (var white = Page(Color.White))
        using (var drawn = Page(Color.Black))
        using (var drawnOneBit = new Bitmap(20, 20, PixelFormat.Format1bppIndexed))
        {
            Assert.True(white.IsBlank());
            Assert.False(drawn.IsBlank());
            Assert.False(drawn.IsBlank(BlankDetectionLevels.VeryHigh));
            // Each row of the scanned page is white on the left and black on the right.
            var bits = drawnOneBit.LockBits(new Rectangle(0, 0, 20, 20), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            for (int row = 0; row < 20; row++)
                System.Runtime.InteropServices.Marshal.Copy(new byte[] { 0xFF, 0xC0, 0 }, 0, bits.Scan0 + row * bits.Stride, 3);
            drawnOneBit.UnlockBits(bits);
            Assert.False(drawnOneBit.IsBlank());
        }
    }

    // A faint tint scores about 817665: blank from High up, and under a tolerance above it.
    [Theory]
    [InlineData(BlankDetectionLevels.VeryLow, false)]
    [InlineData(BlankDetectionLevels.Low, false)]
    [InlineData(BlankDetectionLevels.Medium, false)]
    [InlineData(BlankDetectionLevels.High, true)]
    [InlineData(BlankDetectionLevels.VeryHigh, true)]
    public void FaintPageIsBlankOnlyFromHighLevels(BlankDetectionLevels level, bool blank)
    {
        using (var faint = Page(Color.FromArgb(230, 255, 255)))
        {
            Assert.Equal(blank, faint.IsBlank(level));
            Assert.Equal(faint.IsBlank(BlankDetectionLevels.Medium), faint.IsBlank());
            Assert.True(faint.IsBlank(900));
        }
    }
}
