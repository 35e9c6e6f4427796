using System.Text;
using System.Windows.Media.Imaging;

namespace DocumentScanner
{
    /// <summary>
    /// Holds information about an image encoding.
    /// </summary>
    internal class ImageEncodingItem
    {
        /// <summary>
        /// Gets or sets the <see cref="BitmapEncoder"/>.
        /// </summary>
        /// <value>
        /// The encoder.
        /// </value>
        public BitmapEncoder Encoder { get; set; }

        /// <summary>
        /// Gets or sets the name to show to the user.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [supports quality level].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports quality level]; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsQualityLevel { get; set; }
    }
}
