/*
 * Bindable holder for one page image; assigning a new Image, as rotation does, raises
 * PropertyChanged so bound views redraw.
 */
using System.Windows.Media.Imaging;
using Images = System.Windows.Media.Imaging;

namespace DocumentScanner
{
    internal class ImageData : Prism.Mvvm.BindableBase
    {
        Images.BitmapSource image;

        public Images.BitmapSource Image
        {
            get { return image; }
            set
            {
                SetProperty(ref image, value);
            }
        }
    }
}
