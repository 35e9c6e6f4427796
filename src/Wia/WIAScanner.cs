/*
 * Scans through WIA. The device part finds the first scanner that WIA's DeviceManager lists and
 * transfers its pages as BMP bytes until the feeder is empty; it uses no WPF types. DoScan turns
 * the pages into BitmapFrames and either opens the properties dialog or encodes them straight
 * into the record.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using Belrelor;

namespace DocumentScanner.Wia
{
    public static class WIAScanner
    {
        const string wiaFormatBMP = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// Scans the pages into the record; false when there is no scanner or it gave no page.
        /// </summary>
        public static bool DoScan(string imageType, ManagedMMD mmd, int quality, bool showOptions)
        {
            var pages = ScanPages()?.Select(ToFrame).ToList();
            if (pages == null || pages.Count == 0) return false;
            if (showOptions)
            {
                return ImageScanningService.ShowOptions(mmd, pages, quality, imageType);
            }

            // As in ShowOptions, a type with no encoder falls back to png.
            var encoder = ImageScanningService.GetEncoder(imageType);
            if (encoder == null)
            {
                encoder = new PngBitmapEncoder();
                imageType = "png";
            }
            if (encoder is JpegBitmapEncoder jpeg)
            {
                jpeg.QualityLevel = quality;
            }
            foreach (var page in pages)
            {
                encoder.Frames.Add(page);
            }
            using (var memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                ImageScanningService.FillData(mmd, memoryStream.ToArray(),
                    mmd.GetFieldString(ImageScanningService.nameIndex, 0),
                    mmd.GetFieldString(ImageScanningService.descriptionIndex, 0), imageType);
            }
            return true;
        }

        internal static BitmapFrame ToFrame(byte[] page)
        {
            using (var memoryStream = new MemoryStream(page))
            {
                return BitmapFrame.Create(memoryStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// Transfers up to maxPages pages from the first scanner, stopping when its feeder is
        /// empty; null when no scanner is attached. Any other WIA error becomes a WiaException.
        /// </summary>
        internal static List<byte[]> ScanPages(int maxPages = int.MaxValue)
        {
            var manager = new WIA.DeviceManager();
            var devices = new List<WiaDevice>();
            int index = 1;
            foreach (WIA.DeviceInfo info in manager.DeviceInfos)
            {
                devices.Add(new WiaDevice(index++, info));
            }
            var scanner = devices.FirstOrDefault(d => d.Type == DeviceTypes.Scanner);
            if (scanner == null) return null;

            var pages = new List<byte[]>();
            try
            {
                var item = manager.DeviceInfos[scanner.ManagerIndex].Connect().Items[1];
                while (pages.Count < maxPages)
                {
                    var image = (WIA.ImageFile)item.Transfer(wiaFormatBMP);
                    pages.Add((byte[])image.FileData.get_BinaryData());
                }
            }
            catch (COMException e) when (e.ErrorCode == WiaHResults.PaperEmpty)
            {
            }
            catch (COMException e)
            {
                throw new WiaException(WiaHResults.GetDescription(e), e.ErrorCode, e);
            }
            return pages;
        }
    }
}
