/*
 * Tests ImageScanningService against an in-memory ManagedMMD record. FillData must put the name,
 * description, type, date, time, size and blob at the host's field indices. GetThumbnailImage must
 * give a PNG of a PDF record's first page, and null for a record of any other type. The PDF is
 * built by hand in memory, so no file is read.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Belrelor;
using DocumentScanner;
using Xunit;

public class ImageScanningServiceTests
{
    // The record's layout as the host reads it.
    const int name = 2, description = 3, type = 4, bytes = 7, date = -2, time = -4, size = -8;

    [Fact]
    public void FillDataStoresFieldsDateTimeSizeAndBlob()
    {
        var mmd = new ManagedMMD();
        var data = new byte[] { 1, 2, 3, 4, 5 };
        ImageScanningService.FillData(mmd, data, "invoice", "first page", "png");
        var now = DateTime.Now;

        Assert.Equal("invoice", mmd.GetFieldString(name, 0));
        Assert.Equal("first page", mmd.GetFieldString(description, 0));
        Assert.Equal("png", mmd.GetFieldString(type, 0));
        // The date is the whole number of days since 1 January 1900, rounded down: a moment at
        // noon on 2 January 1900 is 1.5 days, which is stored as 1.
        Assert.Equal((int)Math.Floor((now - new DateTime(1900, 1, 1)).TotalDays), mmd.GetFixedField32(date));
        // The time is seconds since midnight. The test reads now after FillData, so the difference
        // can't be negative, and 5 seconds allows for a slow run.
        Assert.InRange((int)now.TimeOfDay.TotalSeconds - mmd.GetFixedField32(time), 0, 5);
        Assert.Equal(5, mmd.GetFixedField32(size));
        var blob = new byte[5];
        // The buffer is sized to the stored length, 5, so GetBlob fills it exactly.
        mmd.GetBlob(bytes, blob);
        Assert.Equal(data, blob);
    }

    [Fact]
    public void ThumbnailOfPdfRecordIsPngOfFirstPage()
    {
        var mmd = new ManagedMMD();
        ImageScanningService.FillData(mmd, MakePdf(200, 100), "scan", "", "pdf");

        using (var png = new Bitmap(new MemoryStream(ImageScanningService.GetThumbnailImage(mmd))))
        {
            Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, png.RawFormat);
            // A 200 by 100 point page rendered at twice its size in points gives 400 by 200
            // pixels.
            Assert.Equal(new Size(400, 200), png.Size);
            // The empty page is laid on white, which Docnet's blend leaves at 254.
            Assert.InRange(png.GetPixel(10, 10).GetBrightness(), 0.99f, 1f);
        }
    }

    [Fact]
    public void ThumbnailOfOtherRecordIsNull()
    {
        var mmd = new ManagedMMD();
        ImageScanningService.FillData(mmd, MakePdf(200, 100), "scan", "", "png");
        // The blob holds a valid PDF, but the record's type is png, so the thumbnail depends on
        // the stored type and not on the content.
        Assert.Null(ImageScanningService.GetThumbnailImage(mmd));
    }

    /// <summary>A one-page PDF with an empty page of the given size in points.</summary>
    static byte[] MakePdf(int width, int height)
    {
        var objects = new[]
        {
            "<</Type/Catalog/Pages 2 0 R>>",
            "<</Type/Pages/Kids[3 0 R]/Count 1>>",
            $"<</Type/Page/Parent 2 0 R/MediaBox[0 0 {width} {height}]>>",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new StringBuilder();
        for (int i = 0; i < objects.Length; i++)
        {
            // Each cross-reference entry is exactly 20 bytes: a 10-digit byte offset, a 5-digit
            // generation, n, then space and newline. The offset is taken before the object is
            // appended, and it counts bytes because ASCII gives one byte per character.
            offsets.AppendFormat("{0:D10} 00000 n \n", pdf.Length);
            pdf.Append($"{i + 1} 0 obj {objects[i]} endobj\n");
        }
        // startxref must hold the byte offset of the xref keyword.
        int xref = pdf.Length;
        // Entry 0 is the head of the free list, with generation 65535. Size counts that entry too,
        // so it is 4 for three objects.
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n").Append(offsets);
        pdf.Append($"trailer <</Size {objects.Length + 1}/Root 1 0 R>>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
