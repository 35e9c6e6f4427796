/*
 * Tests the WIA layer against a scanner fed from a temporary folder named by WIA_SCANNER_PAGES. It
 * covers HRESULT descriptions, the device type read from property 5, and ScanPages: its page loop,
 * its maxPages limit and its null result when no scanner is listed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using DocumentScanner.Wia;
using Xunit;

// One class, so that no two tests set the stand-in scanner's folder at once.
public class WiaTests
{
    [Fact]
    public void DescriptionOfKnownAndUnknownHResults()
    {
        Assert.Equal("Paper is jammed in the scanner's document feeder.", WiaHResults.GetDescription(new COMException("", WiaHResults.PaperJam)));
        // 0x80004005 is not a WIA code, so the lookup falls back to its default text.
        Assert.Equal("Unknown Error", WiaHResults.GetDescription(new COMException("", unchecked((int)0x80004005))));
    }

    [Fact]
    public void DeviceTypeIsUpperHalfOfProperty5()
    {
        WithScanner(folder =>
        {
            // DeviceInfos is one-based, so 1 is the first and only listed device.
            var device = new WiaDevice(1, new WIA.DeviceManager().DeviceInfos[1]);
            Assert.Equal(DeviceTypes.Scanner, device.Type);
        });
    }

    [Fact]
    public void ScannerTransfersPagesUntilFeederIsEmpty()
    {
        WithScanner(folder =>
        {
            AddPage(folder, "1.png", 30);
            AddPage(folder, "2.png", 40);

            // Pages come in ordinal name order, so 1.png comes before 2.png. Each file is fed once
            // per process, so a second scan finds the feeder empty and returns an empty list, not
            // null, because a scanner is still listed.
            var pages = WIAScanner.ScanPages();
            Assert.Equal(new[] { 30, 40 }, Array.ConvertAll(pages.ToArray(), Width));
            Assert.Empty(WIAScanner.ScanPages());

            AddPage(folder, "3.png", 50);
            AddPage(folder, "4.png", 60);
            // maxPages 1 ends the loop after the 50-wide page, and 4.png stays unfed.
            Assert.Equal(new[] { 50 }, Array.ConvertAll(WIAScanner.ScanPages(1).ToArray(), Width));
        });
    }

    [Fact]
    public void NoScannerGivesNoPages()
    {
        // With the variable unset, DeviceManager lists no device, so ScanPages returns null
        // instead of a list.
        Environment.SetEnvironmentVariable("WIA_SCANNER_PAGES", null);
        Assert.Null(WIAScanner.ScanPages());
    }

    static void WithScanner(Action<string> test)
    {
        // A fresh Guid folder keeps these paths apart from any earlier test's files already marked
        // as fed.
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("WIA_SCANNER_PAGES", folder);
        try
        {
            test(folder);
        }
        finally
        {
            Environment.SetEnvironmentVariable("WIA_SCANNER_PAGES", null);
            Directory.Delete(folder, true);
        }
    }

    static void AddPage(string folder, string name, int width)
    {
        using (var page = new Bitmap(width, 10)) page.Save(Path.Combine(folder, name), System.Drawing.Imaging.ImageFormat.Png);
    }

    static int Width(byte[] bmp)
    {
        // Transfers come back as BMP whatever format is asked for, and a BMP starts with the
        // letter B.
        Assert.Equal((byte)'B', bmp[0]);
        using (var image = new Bitmap(new MemoryStream(bmp))) return image.Width;
    }
}
