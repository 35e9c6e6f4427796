/*
 * Renders the first page of a PDF through Docnet.Core (PDFium) at twice its size in points, with
 * transparent parts laid on white, into a 32-bit GDI+ Bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Converters;
using Docnet.Core.Models;

namespace DocumentScanner.Pdf
{
    public static class PdfImport
    {
        public static Image PdfToImage(byte[] pdf)
        {
            using (var docReader = DocLib.Instance.GetDocReader(pdf, new PageDimensions(2.0)))
            using (var pageReader = docReader.GetPageReader(0))
            {
                byte[] bgra = pageReader.GetImage(new NaiveTransparencyRemover(255, 255, 255));
                var bitmap = new Bitmap(pageReader.GetPageWidth(), pageReader.GetPageHeight(), PixelFormat.Format32bppArgb);
                var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                try
                {
                    // Docnet's rows are packed, width * 4 bytes each, while the bitmap's rows are Stride long.
                    for (int row = 0; row < bitmap.Height; row++)
                    {
                        Marshal.Copy(bgra, row * bitmap.Width * 4, data.Scan0 + row * data.Stride, bitmap.Width * 4);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                return bitmap;
            }
        }
    }
}
