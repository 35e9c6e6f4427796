/*
 * Dialog whose Accept and Cancel buttons set DialogResult to true or false before closing;
 * ShowDialog returns that value, and ImageScanningService.ShowOptions saves the pages only on
 * true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DocumentScanner
{
    /// <summary>
    /// <see cref="Window"/> used to get additional properties to save the image with.
    /// </summary>
    public partial class ScanPropertiesDialog : Window
    {
        public ScanPropertiesDialog()
        {
            InitializeComponent();
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
    }
}
