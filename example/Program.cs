/*
 * Example host: keeps one ManagedMMD record and calls DocumentScanner as a host would. An image
 * file is stored with FillData and checked for blankness; a PDF file is stored with type pdf and
 * its thumbnail written beside it as PNG. scan and browse call ScanImage and ImageBrowse, which
 * open WPF windows and so run on Windows only.
 */
using System;
using System.Drawing;
using System.IO;
using Belrelor;
using DocumentScanner;

static class Program
{
    // The record's layout, as the library writes it.
    const int name = 2, description = 3, type = 4, date = -2, time = -4, size = -8;

    static int Main(string[] args)
    {
        // Exit codes are 2 for wrong usage, 1 when scanning, browsing or storing fails, and 0
        // after the record is printed.
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: Example.exe IMAGE-OR-PDF-FILE | scan | browse");
            return 2;
        }
        var record = new ManagedMMD();
        if (args[0] == "scan" || args[0] == "browse")
        {
            try
            {
                // .Result blocks until the task ends and wraps any failure in an
                // AggregateException, which GetBaseException below unwraps. 80 is the quality
                // handed on to the service.
                bool stored = args[0] == "scan"
                    ? ImageScanningService.ScanImage(record, 80).Result
                    : ImageScanningService.ImageBrowse(record, 80);
                Console.WriteLine(stored ? "Stored:" : "Nothing stored.");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{args[0]} failed: {e.GetBaseException().Message} (it needs WPF, which runs on Windows only)");
                return 1;
            }
        }
        else if (!StoreFile(record, args[0]))
        {
            return 1;
        }
        // Reached after scan, browse or a stored file; the values printed are whatever the record
        // holds at the indices above.
        Console.WriteLine($"name: {record.GetFieldString(name, 0)}");
        Console.WriteLine($"description: {record.GetFieldString(description, 0)}");
        Console.WriteLine($"type: {record.GetFieldString(type, 0)}");
        Console.WriteLine($"date (days since 1900-01-01): {record.GetFixedField32(date)}");
        Console.WriteLine($"time (seconds since midnight): {record.GetFixedField32(time)}");
        Console.WriteLine($"size: {record.GetFixedField32(size)} bytes");
        return 0;
    }

    static bool StoreFile(ManagedMMD record, string path)
    {
        byte[] bytes;
        try
        {
            // Only the errors File.ReadAllBytes raises for a missing, locked, denied or malformed
            // path are caught here; any other exception propagates.
            bytes = File.ReadAllBytes(path);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
        {
            Console.Error.WriteLine($"Cannot read {path}: {e.Message}");
            return false;
        }
        string fileName = Path.GetFileNameWithoutExtension(path);
        // For example, Scan.PDF gives the name Scan and the extension pdf. A file with no
        // extension gives an empty string and is tried as an image.
        string extension = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
        if (extension == "pdf")
        {
            // FillData must come first, because GetThumbnailImage works from the record, not the
            // file, and gives null unless the record's type is pdf.
            ImageScanningService.FillData(record, bytes, fileName, "", "pdf");
            byte[] png;
            try
            {
                png = ImageScanningService.GetThumbnailImage(record);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Cannot read {path} as a PDF: {e.Message}");
                return false;
            }
            // dir/scan.pdf becomes dir/scan.png, and any file already at that path is overwritten.
            string thumbnail = Path.ChangeExtension(path, ".png");
            File.WriteAllBytes(thumbnail, png);
            Console.WriteLine($"Thumbnail written to {thumbnail}");
            return true;
        }

        bool blank;
        try
        {
            // Bitmap throws ArgumentException when GDI+ can't decode the bytes, so a non-image
            // file ends here before anything is stored in the record.
            using (var bitmap = new Bitmap(new MemoryStream(bytes)))
            {
                // With no level given, IsBlank gives the same answer as Medium, as the tests
                // check.
                blank = bitmap.IsBlank();
            }
        }
        catch (ArgumentException)
        {
            Console.Error.WriteLine($"Cannot read {path} as an image.");
            return false;
        }
        // The stored type is the lowercased extension, such as jpg or png.
        ImageScanningService.FillData(record, bytes, fileName, "", extension);
        Console.WriteLine($"Blank: {blank}");
        return true;
    }
}
