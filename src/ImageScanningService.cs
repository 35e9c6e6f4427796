/*
 * Moves images into and out of a ManagedMMD record. ScanImage passes the record's stored type, the
 * quality and the showOptions flag to WIAScanner.DoScan through the UI dispatcher. ImageBrowse
 * loads one image file and hands it to ShowOptions, which opens the properties dialog, encodes
 * every page with the chosen encoder and writes the result through FillData. GetThumbnailImage
 * reads the type, length and bytes that FillData wrote back out to turn PDF records into PNG.
 */
using DocumentScanner.Pdf;
using DocumentScanner.Wia;
using Belrelor;
using Belrelor.WPFCalls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

using Winforms = System.Windows.Forms;

namespace DocumentScanner
{
    /// <summary>
    /// Provides Windows Image Acquisition APIs to allow scanning images from scanner devices.
    /// </summary>
    public static class ImageScanningService
    {
        /// <summary>
        /// Field indices into the record: the positive ones go to PutField, GetFieldString and the
        /// blob calls, and the negative ones to the fixed-field calls.
        /// </summary>
        static int numberIndex { get; } = 1;
        internal static int nameIndex { get; } = 2;
        internal static int descriptionIndex { get; } = 3;
        static int typeIndex { get; } = 4;
        static int whereUsedIndex { get; } = 5;
        static int imageFileNameIndex { get; } = 6;
        static int bytesIndex { get; } = 7;
        static int dateIndex { get; } = -2;
        static int timeIndex { get; } = -4;
        static int imageSizeIndex { get; } = -8;

        // drel codes
        static int docRel { get; } = 1;

        internal static bool ShowOptions(Belrelor.ManagedMMD mmd, IEnumerable<BitmapFrame> pages, int initialQuality, string imageType)
        {
            var vm = new ScanPropertiesDialogViewModel(pages);
            // The setter ignores values outside 1 to 100, which leaves the quality at its previous
            // value, 0 on a new view model.
            vm.QualityLevel = initialQuality;

            // The requested type is matched case-insensitively against the encoding names png,
            // bmp, jpg and tiff; a miss keeps png, the first entry. Example: an imported .JPG
            // selects jpg, but a .jpeg file passes jpeg, finds no match and stays png.
            if (!string.IsNullOrEmpty(imageType))
            {
                var encode = vm.Encodings.FirstOrDefault(en => 
                    en.Name.Equals(imageType, 
                    StringComparison.InvariantCultureIgnoreCase));
                if (encode != null) vm.SelectedEncoding = encode;
            }
            var dialog = new ScanPropertiesDialog();
            dialog.DataContext = vm;
            var dr = dialog.ShowDialog();
            if (dr == true)
            {
                // Each call builds a new view model and so new encoders, so the frames added below
                // start from an empty list and the Save below is this encoder's only one.
                var encoder = vm.SelectedEncoding.Encoder;
                if (encoder is JpegBitmapEncoder jpeg)
                {
                    jpeg.QualityLevel = vm.QualityLevel;
                }

                foreach (var im in vm.Images)
                {
                    encoder.Frames.Add(BitmapFrame.Create(im.Image));
                }
                using (var memoryStream = new MemoryStream())
                {
                    encoder.Save(memoryStream);
                    // The record receives the encoded bytes and the dialog's name and description,
                    // and the selected encoding's name becomes the stored type.
                    ImageScanningService.FillData(mmd, memoryStream.ToArray(), vm.Name, vm.Description, vm.SelectedEncoding.Name);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive map from a type name to a new encoder; jpg and jpeg both give JPEG, and
        /// any other name, such as tif or gif, returns null. A null imageType throws, since Equals
        /// is called on it.
        /// </summary>
        internal static BitmapEncoder GetEncoder(string imageType)
        {
            if (imageType.Equals("bmp", StringComparison.InvariantCultureIgnoreCase))
            {
                return new BmpBitmapEncoder();
            }
            else if (imageType.Equals("jpg", StringComparison.InvariantCultureIgnoreCase) || imageType.Equals("jpeg", StringComparison.InvariantCultureIgnoreCase))
            {
                return new JpegBitmapEncoder();
            }
            else if (imageType.Equals("tiff", StringComparison.InvariantCultureIgnoreCase))
            {
                return new TiffBitmapEncoder();
            }
            else if (imageType.Equals("png", StringComparison.InvariantCultureIgnoreCase))
            {
                return new PngBitmapEncoder();
            }
            
            return null;
        }

        /// <summary>
        /// "Fills in" data in portion of MMD structure treated as the image list.
        /// </summary>
        /// <param name="managedMMD"></param>
        /// <param name="bytes"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="type"></param>
        public static void FillData(Belrelor.ManagedMMD managedMMD, byte[] bytes, string name, string description, string type)
        {
            managedMMD.PutField(nameIndex, 0, name);
            managedMMD.PutField(descriptionIndex, 0, description);
            managedMMD.PutField(typeIndex, 0, type);
            DateTime time = DateTime.Now;
            // The date is stored as whole days since the base date in the code, rounded down, and
            // the time as whole seconds since midnight, both stored as 32-bit fields.
            TimeSpan fromStart = time - new DateTime(1900, 1, 1);
            managedMMD.PutFixedField32(dateIndex, (int)Math.Floor(fromStart.TotalDays));
            managedMMD.PutFixedField32(timeIndex, (int)time.TimeOfDay.TotalSeconds);
            managedMMD.PutFixedField32(imageSizeIndex, bytes.Length);
            managedMMD.PutBlob(bytesIndex, 0, bytes);
        }

        /// <summary>
        /// True when Environment.OSVersion reports version 6.2 or later: 6.1 gives false, while 6.2
        /// and 10.0 give true.
        /// </summary>
        public static bool CanCallUWP => Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2);
       
        public static byte[] GetThumbnailImage(Belrelor.ManagedMMD managedMMD)
        {
            var ft = managedMMD.GetFieldString(typeIndex, 0);
            // Only the exact lowercase type pdf is handled, unlike the case-insensitive matching
            // elsewhere, and every other type returns null. The blob is read into a buffer sized
            // from the stored length, and the Image that PdfImport.PdfToImage returns is saved as
            // PNG bytes.
            if (ft == "pdf") 
            {
                var pdfBytes = new byte[managedMMD.GetFixedField32(imageSizeIndex)];
                managedMMD.GetBlob(bytesIndex, pdfBytes);
                using (System.Drawing.Image image = PdfImport.PdfToImage(pdfBytes))
                {
                    var ms = new System.IO.MemoryStream();
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    return ms.ToArray();

                }
            }
            else 
            {
                return null;
            }
        }
        /// <summary>
        /// Shows a dialog for the user to select an attached scanner device, scan an image on the selected device and adds the newly scanned image to database.
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> ScanImage(ManagedMMD managedMMD, int qualityLevel, bool showOptions = true)
        {
            return await UIDispatcher.InvokeAsync(() =>
            {
                // A null or empty stored type falls back to png before the scan starts.
                string imageType = managedMMD.GetFieldString(typeIndex, 0) ?? "png";
                if (imageType == "") imageType = "png";
                return WIAScanner.DoScan(imageType, managedMMD, qualityLevel, showOptions);
            });
        }

        public static bool ImageBrowse(Belrelor.ManagedMMD managedMMD, int qualityLevel)
        {
            try
            {
                var openFileDialog = new Winforms.OpenFileDialog();
                openFileDialog.Filter = "All images (*.bmp;*.icon;*.gif;*.jpeg;*.jpg;*.exif;*.png;*.tiff;*.wmf;*.emf)|*.bmp;*.icon;*.gif;*.jpeg;*.jpg;*.png;*.tiff;*.wmf;*.emf|Jpeg image (*.jpeg;*.jpg)|*.jpeg;*.jpg|Png image (*.png)|*.png|Tiff image (*.tiff)|*.tiff|Bmp image (*.bmp)|*.bmp|Gif image (*.gif)|*.gif|Wmf image (*.wmf)|*.wmf|Emf image (*.emf)|*.emf";

                if (openFileDialog.ShowDialog() == Winforms.DialogResult.OK)
                {
                    // A name ending in lowercase pdf returns false without importing; the filter
                    // offers no PDF entry, but a typed file name can still reach here.
                    if (!openFileDialog.FileName.EndsWith("pdf"))
                    {
                        var img = WIAScanner.ToFrame(File.ReadAllBytes(openFileDialog.FileName));

                        var frames = new List<BitmapFrame>() { img };
                        // The extension without its dot becomes the preferred type. A file with no
                        // extension makes Substring throw, and the catch turns that into false, as
                        // it does for files that cannot be read or decoded.
                        return ImageScanningService.ShowOptions(managedMMD, frames, qualityLevel, Path.GetExtension(openFileDialog.FileName).Substring(1));
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
