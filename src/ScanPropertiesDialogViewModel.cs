/*
 * Backs the scan properties dialog. It wraps each incoming page in an ImageData, offers four
 * encoders with png selected first, and holds the name, description and quality that the caller
 * reads after the dialog closes. Rotation replaces the selected page's image with a turned copy,
 * made by converting it to a GDI+ Bitmap and back, and Scan next page adds a page from the scanner.
 */
using DocumentScanner.Wia;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Drawing = System.Drawing;
using Images = System.Windows.Media.Imaging;


namespace DocumentScanner
{
    internal class ScanPropertiesDialogViewModel : BindableBase
    {
        string _name;
        string _description;
        int _qualityLevel;

        /// <summary>
        /// Gets or sets the name of the image.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return _description; }
            set
            {
                SetProperty(ref _description, value);
            }
        }

        /// <summary>
        /// Gets or sets the quality level.
        /// </summary>
        /// <value>
        /// The quality level.
        /// </value>
        public int QualityLevel
        {
            get { return _qualityLevel; }
            set
            {
                // Only 1 to 100 is stored. A rejected value still raises PropertyChanged for this
                // property, so a bound control reads back the old value: entering 150 over 80
                // shows 80 again.
                if (value > 0 && value <= 100)
                {
                    SetProperty(ref _qualityLevel, value);
                }
                else
                {
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the available <see cref="ImageEncodingItem"/>.
        /// </summary>
        /// <value>
        /// The encodings.
        /// </value>
        public ImageEncodingItem[] Encodings
        {
            get;
        }

        ImageEncodingItem _selectedEncoding;

        /// <summary>
        /// Gets or sets the selected <see cref="ImageEncodingItem"/>.
        /// </summary>
        /// <value>
        /// The selected encoding.
        /// </value>
        public ImageEncodingItem SelectedEncoding
        {
            get { return _selectedEncoding; }
            set
            {
                SetProperty(ref _selectedEncoding, value);
            }
        }

        DelegateCommand<string> rotateCommand;

        /// <summary>
        /// Gets a command to rotate the selected image left or right.
        /// </summary>
        /// <value>
        /// The rotate command.
        /// </value>
        public ICommand RotateCommand
        {
            get { return rotateCommand; }
        }

        DelegateCommand scanNextPageCommand;

        public ICommand ScanNextPageCommand
        {
            get { return scanNextPageCommand; }
        }

        /// <summary>
        /// Gets a collection of <see cref="ImageData"/> that holds the original image and its state.
        /// </summary>
        /// <value>
        /// The images.
        /// </value>
        public ObservableCollection<ImageData> Images
        {
            get;
        }

        ImageData _selectedImage;

        /// <summary>
        /// Gets or sets the selected <see cref="ImageData"/>.
        /// </summary>
        /// <value>
        /// The selected image.
        /// </value>
        public ImageData SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                SetProperty(ref _selectedImage, value);
            }
        }

        public ScanPropertiesDialogViewModel(IEnumerable<BitmapFrame> images)
        {
            // Each page becomes its own ImageData; the collection is built once here, and Rotate
            // can later replace the images inside it.
            Images = new ObservableCollection<ImageData>(images.Select(i => new ImageData() { Image = i}));
            // Each view model gets fresh encoder objects; only the jpg entry sets
            // SupportsQualityLevel, which matches the JPEG-only quality setting in
            // ImageScanningService.ShowOptions.
            Encodings = new ImageEncodingItem[]
            {
                new ImageEncodingItem{ Encoder = new PngBitmapEncoder(), Name = "png"},
                new ImageEncodingItem{ Encoder = new BmpBitmapEncoder(), Name = "bmp"},
                new ImageEncodingItem{ Encoder = new JpegBitmapEncoder(), Name = "jpg", SupportsQualityLevel = true},
                new ImageEncodingItem{ Encoder = new TiffBitmapEncoder(), Name = "tiff"},
            };
            // png is selected by default, so a caller's type that matches no name leaves png.
            SelectedEncoding = Encodings[0];
            // The rotate command passes its string parameter straight to Rotate as the direction.
            rotateCommand = new DelegateCommand<string>(Rotate);
            scanNextPageCommand = new DelegateCommand(ScanNextPage);
        }

        public void Rotate(string direction) 
        {
            // With no page selected nothing changes. Left turns the page 90 degrees
            // counterclockwise through Rotate270FlipNone, and any other string, null included,
            // turns it 90 degrees clockwise. A 200 by 100 page comes back 100 by 200 either way.
            if (SelectedImage is null) return;
            if (direction == "Left")
            {
                // The copy goes through a BMP encoding into a GDI+ Bitmap, is turned there, and
                // comes back as a new frozen BitmapSource assigned to Image.
                using (var bitmap = SelectedImage.Image.ToBitmap())
                {
                    bitmap.RotateFlip(Drawing.RotateFlipType.Rotate270FlipNone);
                    SelectedImage.Image = bitmap.ToBitmapSource();
                }
            }
            else 
            {
                using (var bitmap = SelectedImage.Image.ToBitmap())
                {
                    bitmap.RotateFlip(Drawing.RotateFlipType.Rotate90FlipNone);
                    SelectedImage.Image = bitmap.ToBitmapSource();
                }
            }
        }

        public void ScanNextPage() 
        {
            // One more page from the scanner, added and selected; with no scanner, or an empty
            // feeder, nothing changes.
            var page = WIAScanner.ScanPages(1)?.FirstOrDefault();
            if (page == null) return;
            var image = new ImageData() { Image = WIAScanner.ToFrame(page) };
            Images.Add(image);
            SelectedImage = image;
        }
    }
}
